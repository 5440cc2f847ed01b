using static FenroTor.Tools;
using ZentaRa.Bidding.ExtendedModel;
using ZentaRa.Model;
using TMPro;
using UnityEngine;
using Resources = UnityEngine.Resources;
using UnityEngine.UI;

/// <summary>
/// The base card view shared by the bidbox, bid info and played cards. bidcardType tells subclasses
/// where the card is shown.
/// </summary>
public class Bidcard : MonoBehaviour
{
    protected BidcardType bidcardType;                  // Indicates where the bidcard is located
    
    #region UI elements
    
    public LayoutElement layoutElement;                 // Stores the layout properties of a bidbox card    
    public RectTransform rectTransform;                 // Bidcard element
    public Button button;                               // Bidbox card functionality               
    public TextMeshProUGUI value;                       // Bidcard value text 
    public Image background;                            // Bidcard background image
    
    #endregion

    #region ZentaRa elements
    
    protected BidCard card;                             // Bidcard of type BidCard
    public BidCard Card
    {
        get { return card; }
        private set { card = value; }
    }

    #endregion

    /// <summary>
    /// Sets the background sprite
    /// </summary>
    private void Start()
    {
        // Start runs after Init, so this sprite replaces the sliced sprite set in Init.
        // InitBidboxNormal sets the sliced sprite again on special cards.
        SetBackgroundSprite();
    }
    
    /// <summary>
    /// Sets value, value size and background color according to value and background type
    /// </summary>
    /// <param name="_value"></param>
    /// <param name="_bidSuit"></param>
    protected void SetValue(int _value, BidSuit _bidSuit)
    {
        // The suit is drawn as an inline TextMesh Pro sprite after the level number, using its
        // atlas id.
        value.text = _value.ToString() + "<sprite=" + Atlas.BidSuitToAtlasId(_bidSuit, false) + ">";

        AlterValueSize();

        SetValueColor(_bidSuit);
        SetBackgroundColor();

    }

    /// <summary>
    /// Sets value, value size and background color according to the special type
    /// </summary>
    /// <param name="_special"></param>
    protected void SetValue(Special _special)
    {
        switch (_special)
        {
            case Special.PASS:
                // The pass text is chosen by where the card is shown. Only Bidinfo and Played
                // cards get the white text colour. A Bidbox pass card keeps whatever colour it
                // already has.
                switch (bidcardType)
                {
                    case BidcardType.Bidinfo:
                    case BidcardType.Played:
                        value.text = "P";
                        SetValueColor();
                        break;
                    case BidcardType.Bidbox:
                        value.text = "PASS";
                        break;
                }
                break;
            case Special.X:
                value.text = "X";
                SetValueColor();
                break;
            case Special.XX:
                value.text = "XX";
                SetValueColor();
                break;
        }

        AlterValueSize();

        SetBackgroundColor(_special);
    }

    /// <summary>
    /// Sets value, value size and background color according to the BidType
    /// </summary>
    protected void SetValue(BidType _type)
    {
        switch (_type)
        {
            case BidType.stop:
                value.text = "S";
                break;

            case BidType.alert:
                value.text = "A";
                break;
        }

        AlterValueSize();

        SetBackgroundColor(_type);
    }

    /// <summary>
    /// Sets value, value size and background color for mini bidbox bidcards
    /// </summary>
    /// <param name="_value"></param>
    /// <param name="_bidSuit"></param>
    protected void SetValueMini(int _value, BidSuit _bidSuit)
    {
        // Level 1 and game cards use different atlas variants for the same suit.
        value.text = "<sprite=" + (_value == 1 ? Atlas.BidSuitMiniToAtlasId(_bidSuit) : Atlas.BidSuitMiniToAtlasId(_bidSuit, false)) + ">";

        // No trumps uses the small font size, and the other suits use the normal one.
        value.GetComponent<FontSize>().size = _bidSuit == BidSuit.NT ? FenroTor.Definitions.fontSize.small : FenroTor.Definitions.fontSize.normal;
        value.GetComponent<FontSize>().font = FenroTor.Definitions.fontType.bbRank;

        value.GetComponent<FontSize>().ResetFontSize();

        SetValueColor(_bidSuit);
    }

    /// <summary>
    /// Alters value size
    /// </summary>
    protected void AlterValueSize()
    {
        // Resets to the base size first, so repeated calls do not shrink the text again and again.
        // AlterFontSize(0.9f) then applies one 0.9 factor.
        value.GetComponent<FontSize>().ResetFontSize();
        value.GetComponent<FontSize>().AlterFontSize(0.9f);
    }

    /// <summary>
    /// Sets value color
    /// </summary>
    /// <param name="_color"></param>
    protected void SetValueColor(Color _color)
    {
        value.color = _color;
    }

    /// <summary>
    /// Sets value color, default white
    /// </summary>
    protected void SetValueColor()
    {
        SetValueColor(Color.white);
    }

    /// <summary>
    /// Sets value color according to the bid suit
    /// </summary>
    /// <param name="_bidsuit"></param>
    protected void SetValueColor(ZentaRa.Model.BidSuit _bidsuit)
    {
        SetValueColor(FenroTor.Values.Colors.bidSuitColors[_bidsuit]);
    }

    /// <summary>
    /// Gets the background sprite
    /// </summary>
    protected void SetBackgroundSprite()
    {
        background.sprite = Resources.Load<Sprite>(ResolutionManager.Instance.AssetsPath + "Bidding/bidcardBackground");
    }

    /// <summary>
    /// Sets background color, default white
    /// </summary>
    protected void SetBackgroundColor()
    {
        background.color = Color.white;
    }

    /// <summary>
    /// Sets background color
    /// </summary>
    /// <param name="_special"></param>
    protected void SetBackgroundColor(Special _special)
    {
        background.color = FenroTor.Values.Colors.bidcardSpecialBackgroundColors[_special];
    }

    /// <summary>
    /// Sets background color
    /// </summary>
    protected void SetBackgroundColor(BidType _type)
    {
        background.color = FenroTor.Values.Colors.bidcardAlertStopBackgroundColors[_type];
    }

    /// <summary>
    /// Gets each played card size according to the screen aspect ratio
    /// </summary>
    /// <param name="_size"></param>
    protected void SetSize(Vector2 _size)
    {
        // Set bidcard height
        layoutElement.preferredHeight = _size.y;
        // Set bidcard width
        layoutElement.preferredWidth = _size.x;
    }

    /// <summary>
    /// Enables/disables the accessibility of Bidcard button
    /// </summary>
    /// <param name="_enable"></param>
    protected void EnableButton(bool _enable = true)
    {
        button.interactable = _enable;
    }

    /// <summary>
    /// Disables the accessibility of Bidcard button
    /// </summary>
    protected void DisableButton()
    {
        EnableButton(false);
    }
}
