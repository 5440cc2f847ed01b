using FenroTor.Sound;
using ZentaRa.Bidding.ExtendedModel;
using ZentaRa.Model;
using DG.Tweening;
using TMPro;
using UnityEngine;
using Resources = UnityEngine.Resources;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// A bidbox card. The first tap enlarges it, and a second tap on the enlarged card plays the bid. A
/// press longer than durationThreshold fires onLongPress instead of onClick.
/// </summary>
public class BidboxBidcard : Bidcard, IEventSystemHandler, IPointerDownHandler, IPointerUpHandler, IPointerExitHandler
{
    private const string tracePrefix = "[BIDBOX BIDCARD] ";

    private bool isMini;                                                        // Indicates if the bid card belongs to the bidbox mini

    /// <summary>
    /// Indicates press status
    /// </summary>
    private bool pressed;
    
    /// <summary>
    /// Stores press time
    /// </summary>
    private float pressTime;
    
    /// <summary>
    /// Indicates enlargement status
    /// </summary>
    private bool enlarged;    
    
    /// <summary>
    /// Indicates if the help was used for the particular opportunity knowing the available bid cards
    /// </summary>
    private bool helpUsed;

    /// <summary>
    /// Indicates if the bidbox buttons have been disabled by the opposite player which made a bid
    /// </summary>
    private bool disabled;

    /// <summary>
    /// Indicates if the button is readable / unreadable where an non-readable button can be pressed
    /// </summary>
    private bool readabilityAltered;
    public bool ReadabilityAltered { get { return readabilityAltered; } }

    /// <summary>
    /// Indicates if the button is being pressed
    /// </summary>
    private bool isPointerDown;
    
    /// <summary>
    /// Indicates if the button was hold for the amount of time determined upon which a longpress is triggered
    /// </summary>
    private bool longPressTriggered;
    
    /// <summary>
    /// Marks the time when the button press started
    /// </summary>
    private float timePressStarted;
    
    /// <summary>
    /// Determines after how many seconds a button triggers a longpress action
    /// </summary>
    public float durationThreshold = 0.35f;
        
    /// <summary>
    /// Unity event on long press
    /// </summary>
    public UnityEvent onLongPress = new UnityEvent();
    
    /// <summary>
    /// Unity event on click
    /// </summary>
    public UnityEvent onClick = new UnityEvent();    

    public void Awake()
    {
        // Must be set before Init runs, because SetValue(Special) picks "PASS" or "P" by
        // bidcardType.
        bidcardType = BidcardType.Bidbox;
    }

    public void Update()
    {
        // Detect a long press of a button
        if (!disabled && isPointerDown && !longPressTriggered)
        {
            // Fires once per press. longPressTriggered is cleared only in OnPointerDown, and it
            // stops the click on release.
            if (Time.time - timePressStarted > durationThreshold)
            {
                longPressTriggered = true;
                onLongPress.Invoke();
            }
        }
    }

    /// <summary>
    /// Initializes the bidcard with its value and suit
    /// </summary>
    /// <param name="_bidcard"></param>
    /// <param name="_isMini"></param>
    public void Init(BidCard _bidcard, bool _isMini = false)
    {            
        isMini = _isMini;
        card = _bidcard;

        // Re-initialising clears all press, enlargement, help and greying state.
        pressed = false;
        enlarged = false;
        helpUsed = false;
        readabilityAltered = false;

        // For normal bidbox and bidinfo
        if (!isMini)
        {
            name = card.ToString();

            if (card.IsSpecial)
            {
                SetSlicedBackgroundSprite();

                // The wider pass, double and redouble cards use a sliced background so the image
                // stretches without distortion.
                background.type = Image.Type.Sliced;

                SetValue(card.Special);
            }
            else
                SetValue(card.Value, card.BidSuit);
        }
        else // For bidbox mini
        {
            // Mini card names use "partial" for level 1 and "game" for anything else.
            // LoadBidinfoMini receives this name.
            name = (card.Value == 1 ? "partial" : "game") + card.BidSuit.ToString();
            SetValueMini(card.Value, card.BidSuit);
        }
    }

    /// <summary>
    /// Gets the background sprite of BidboxBidcards with double suit cards
    /// </summary>
    public void SetSlicedBackgroundSprite()
    {
        background.sprite = Resources.Load<Sprite>(ResolutionManager.Instance.AssetsPath + "Bidding/bidcardSlicedBackground");
    }

    /// <summary>
    /// Loads the bid information for a specific bidbox card
    /// (normal mode or mini mode)
    /// </summary>
    public void LoadBidinfo()
    {
        if (isMini)
            BidManagerRefs.bidInfoManager.LoadBidinfoMini(name.ToString());
        else
            BidManagerRefs.bidInfoManager.checkBidInfo(card.ToString(), ref helpUsed);
    }

    /// <summary>
    /// Selects or plays a bidbox mini/normal bid card
    /// </summary>
    public void SelectOrPlay()
    {
        // The first tap enlarges the card, and mini cards also show their help. A tap on a card
        // that is already enlarged plays it.
        if (!enlarged)
        {
            SoundManager.Instance.PlaySound(Sound.Tap);
            
            BidManagerRefs.bidboxManager.EnlargeBidBtn(this);
            
            if(isMini)
                LoadBidinfo();
        }
        else
        {
            if (isMini)
                BidManagerRefs.bidManager.HumanBidMini(card);
            else
            {
                if (card.IsSpecial)
                    BidManagerRefs.bidManager.humanBid(BidManagerRefs.bidManager.bidding.Active.BidBox.BoxCards.Find(x => x.IsSpecial == true && x.Special == card.Special), helpUsed);
                else
                    BidManagerRefs.bidManager.humanBid(BidManagerRefs.bidManager.bidding.Active.BidBox.BoxCards.Find(x => x.BidSuit == card.BidSuit && x.Value == card.Value), helpUsed);
            }

            BidManagerRefs.bidboxManager.ReduceBidBtn();            
        }
    }

    /// <summary>
    /// Enables/disables the bidbox card
    /// </summary>
    /// <param name="_enable"></param>
    public void EnableButton(bool _enable)
    {
        // This sets only the flag that stops click and long-press events. It does not change
        // Button.interactable.
        disabled = !_enable;
    }

    /// <summary>
    /// Enables the special card for the opening bidder
    /// </summary>
    /// <param name="_enable"></param>
    public void EnableSpecial(bool _enable = true)
    {
        EnableButton(_enable);

        // The double and redouble text is shown at half opacity when disabled.
        value.alpha = _enable ? 1 : 0.5f;
        if (_enable)
            SetBackgroundColor(card.Special);
        else
            background.color = FenroTor.Values.Colors.bidcardSpecialDisabledBackgroundColor;
    }

    /// <summary>
    /// Disables the special card for the opening bidder
    /// </summary>
    public void DisableSpecial()
    {
        EnableSpecial(false);
    }

    /// <summary>
    /// Alters card's readibility
    /// </summary>
    /// <param name="_makeReadable"></param>
    public void AlterReadability(bool _makeReadable)
    {
        // The flag means "greyed out". UpdateBidbox skips cards that have it set, so a card is
        // blocked only once.
        readabilityAltered = !_makeReadable;

        value.DOFade(_makeReadable ? 1f : 0.75f, 0.2f);
        background.DOFade(_makeReadable ? 1f : 0.75f, 0.2f);
    }

    /// <summary>
    /// Resets help received for the particular situation which does not permit help any further
    /// </summary>
    public void ResetHelp()
    {
        helpUsed = false;
    }

    /// <summary>
    /// Gets each bid card button size according to the screen aspect ratio
    /// </summary>
    /// <param name="_size"></param>
    public void SetSize(Vector2 _size)
    {
        // Enlarge the button's collider
        GetComponent<BoxCollider>().size = new Vector3(_size.x, _size.y, _size.x * 0.1f);

        // Save current data for usage
        base.SetSize(_size);
    }

    /// <summary>
    /// Enlarges a bid card
    /// </summary>
    /// <param name="_enlarge"></param>
    public void Enlarge(bool _enlarge)
    {
        enlarged = _enlarge;

        Vector3 scale = Vector3.one;
        // Special cards are already wider, so they grow less: 110% against 120% for level cards.
        scale = scale * (card.IsSpecial ? 1.1f : 1.2f);

        rectTransform.localScale = _enlarge ? scale : Vector3.one;
    }

    #region Bidbox card on press, on exit and on press event methods

    public void OnPointerDown(PointerEventData eventData)
    {
        timePressStarted = Time.time;
        isPointerDown = true;
        longPressTriggered = false;
    }

    public void OnPointerUp(PointerEventData eventData)
    {
        isPointerDown = false;

        // Invoke the normal button press if the long press was not triggered and the button is not being dragged
        if (!disabled && !longPressTriggered && !eventData.dragging)
            onClick.Invoke();
    }

    public void OnPointerExit(PointerEventData eventData)
    {
        // Leaving the card cancels a pending long press. It does not cancel a click on a later
        // release.
        isPointerDown = false;
    }

    #endregion

    /// <summary>
    /// Enables/disables the button's collider
    /// </summary>
    public void EnableCollider( bool _enabled )
    {
        GetComponent<BoxCollider>().enabled = _enabled;
    }

    /// <summary>
    /// Triggers pass sound on bidding enter with card bid Pass
    /// </summary>
    /// <param name="_collider"></param>
    private void OnTriggerEnter(Collider _collider)
    {
        // Checks if the active player is north
        if ((BidManagerRefs.bidManager.bidding.Active.Position == Position.N) && _collider.name == "audioCollider")
            SoundManager.Instance.PlaySound(Sound.CounterPass);
    }
}
