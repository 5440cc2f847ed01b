using System;
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using BridgeDebug = ZentaRa.Debug;
using ZentaRa.Client;
using ZentaRa.ConnectionManager;

/// \details Manages the information for the rank and the instantiation of the objects.
public class blitzRowRank : MonoBehaviour
{
    //path for the sprite
    private const string pathSprites = "Sprites/Common/BadgesSmall/";
    
    /// Row LayoutElement component.
    public LayoutElement rowLE;
    /// Single Badge image.
    public Image badge;
    /// Position for the player
    public TextMeshProUGUI position;
    /// Player name
    public TextMeshProUGUI name;
    /// Player score
    public TextMeshProUGUI score;
    /// Background for the row
    public Image bg;

    //Display
    private Color blueColor;
    private Color blackColor;

    //GameRank for the Row
    private BlitzRank br;

    private void Awake()
    {
        blueColor = new Color(0.4117647f, 0.7882353f, 0.9411765f);
        blackColor = new Color(0f, 0f, 0f);
    }

    /// \brief Display configuration.
    /// This is done every time the row is prepared for the screen. Mostly used to update dynamic things like
    ///  fonts, color, layout.
    /// \param _height
    public void Init(float _height)
    {
        //set the rows heigth from the parent configuration
        rowLE.minHeight = _height;
    }

    //onClick to the player's name
    public void showPopupProfile()
    {
        // br is only set in setData, so this must run after it.
        PopupManager.Instance.showPopupProfile(br.IDUser, null);
    }

    /// Updates the rank information to the objects.
    /// \param gr
    /// \param idRow
    public void setData(BlitzRank gr, int idRow)
    {
        //save the data
        br = gr;

        //Image
        int id = (gr.AvatarID == -1 || gr.AvatarID == 0) ? 1 : gr.AvatarID;
        // AvatarID -1 or 0 falls back to badge 1. Example: AvatarID 7 loads
        // "Sprites/Common/BadgesSmall/imgBadgeSmall7" from Resources.
        Sprite myImage = Resources.Load<Sprite>(pathSprites+"imgBadgeSmall"+id);
        // When the sprite is missing, the badge keeps whatever sprite it already had.
        if (myImage)
        {
            badge.sprite = myImage;
        }
        else
        {
            BridgeDebug.Log("Sprite not found: " + pathSprites+"imgBadgeSmall"+id,this);
        }
      
        //Position
        position.text = gr.Position.ToString();
      
        //UserName
        name.text = gr.UserName.ToString();
      
        //Score
        score.text = gr.Score.ToString();
      
        //bg color alternation
        if (idRow % 2 == 0)
        {
            // Both branches set the flag, so even rows stay plain and odd rows show the
            // background.
            bg.GetComponent<Image>().enabled = false;
        }
        else
        {
            bg.GetComponent<Image>().enabled = true;
        }
      
        //highlight the current user
        if (gr.IDUser == ConnectionHelper<UserHelper>.Instance.userInfo.UserID)
        {
            // The current user's text color is left to ColorManager. The other branch resets the
            // color, removes the component and clears bold, so a row first set for the current
            // user and then reused for someone else looks normal.
            position.gameObject.AddComponent<ColorManager>();
            name.gameObject.AddComponent<ColorManager>();
            score.gameObject.AddComponent<ColorManager>();
            //It's you!
            position.fontStyle = FontStyles.Bold;
            name.fontStyle = FontStyles.Bold;
            score.fontStyle = FontStyles.Bold;
        }
        else
        {
            position.color = blackColor;
            name.color = blackColor;
            score.color = blackColor;
            Destroy(position.gameObject.GetComponent<ColorManager>());
            Destroy(name.gameObject.GetComponent<ColorManager>());
            Destroy(score.gameObject.GetComponent<ColorManager>());
            position.fontStyle = FontStyles.Normal;
            name.fontStyle = FontStyles.Normal;
            score.fontStyle = FontStyles.Normal;
        }
      
        // Runs after the texts are set because the spacing depends on their character count.
        AlterRowLabelsSpacing();
    }

    // Fix the letter spacing according to the number of characters to avoid stretching or overlapping.
    private void AlterRowLabelsSpacing()
    {
        position.GetComponent<FontSize>().AlterCharSpacing();
        score.GetComponent<FontSize>().AlterCharSpacing();
    }
}
