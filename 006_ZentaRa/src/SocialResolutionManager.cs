/*
 * Loads the social screen's two dividers, following/followers buttons, Facebook share and invite
 * buttons and a mail invite button from assetsPath, and nulls them all on unload. Any exception is
 * caught and logged.
 */
using ZentaRa;
using UnityEngine;
using UnityEngine.UI;
using Debug = ZentaRa.Debug;


public class SocialResolutionManager : BaseResolutionManager
{
    private const string tracePrefix = "[SOCIAL RES.MANAGER] - ";

    public Image dividerPlayers;
    public Image dividerShare;
    public Image followingBtn;
    public Image followersBtn;
    public Image shareFacebookBtn;
    public Image inviteFacebookBtn;
    public Image inviteMailBtn;

    protected override void LoadSprites()
    {
        try
        {
            // Both dividers load the same "General/divider" path separately.
            dividerPlayers.sprite = Resources.Load<Sprite>(assetsPath + "General/divider");
            dividerShare.sprite = Resources.Load<Sprite>(assetsPath + "General/divider");
            followingBtn.sprite = Resources.Load<Sprite>(assetsPath + "SocialButtons/followingBtn");
            followersBtn.sprite = Resources.Load<Sprite>(assetsPath + "SocialButtons/followersBtn");
            shareFacebookBtn.sprite = Resources.Load<Sprite>(assetsPath + "SocialButtons/socialFacebook");
            // The invite button reuses the share button's sprite, so the socialFacebook asset is
            // loaded only once for both.
            inviteFacebookBtn.sprite = shareFacebookBtn.sprite;
            // The mail invite sprite comes from the "Purchase/" folder, not "SocialButtons/".
            inviteMailBtn.sprite = Resources.Load<Sprite>(assetsPath + "Purchase/inviteFriend");
        }
        catch (System.Exception e)
        {
            Debug.Log("Error while loading assets. " + e.ToString());
        }
    }

    protected override void UnloadSprites()
    {
        try
        {
            // Clears all seven images, including both holders of the shared sprite.
            dividerPlayers.sprite = null;
            dividerShare.sprite = null;
            followingBtn.sprite = null;
            followersBtn.sprite = null;
            shareFacebookBtn.sprite = null;
            inviteFacebookBtn.sprite = null;
            inviteMailBtn.sprite = null;
        }
        catch (System.Exception e)
        {
            Debug.Log("Error while loading assets. " + e.ToString());
        }
    }

}
