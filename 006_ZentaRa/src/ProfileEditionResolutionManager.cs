/*
 * Sets the profile editor's navigation, lock, divider and accept/cancel images from assetsPath and
 * clears them on unload. Each call is logged together with the path in use.
 */
using UnityEngine;
using UnityEngine.UI;
using ZentaRa;
using Debug = ZentaRa.Debug;

public class ProfileEditionResolutionManager : BaseResolutionManager
{
    private const string tracePrefix = "[PROFILE EDIT RES.MANAGER] - ";


    public Image prevBtn;
    public Image nextbtn;
    public Image locked;
    public Image divider;
    public Image acceptBtn;
    public Image cancelBtn;

    protected override void LoadSprites()
    {
        try
        {
            // Logging assetsPath first shows which density folder the following loads read from.
            ZentaRa.Debug.Log("[PROFILE EDIT RES.MANAGER] - LoadSprites(). " + assetsPath);

            prevBtn.sprite = Resources.Load<Sprite>(assetsPath + "General/prevBtn");
            // The next button shows the same sprite as the previous button, so one loaded asset
            // serves both.
            nextbtn.sprite = prevBtn.sprite;
            locked.sprite = Resources.Load<Sprite>(assetsPath + "General/lock");
            divider.sprite = Resources.Load<Sprite>(assetsPath + "General/divider");
            acceptBtn.sprite = Resources.Load<Sprite>(assetsPath + "General/acceptBtn");
            cancelBtn.sprite = Resources.Load<Sprite>(assetsPath + "General/cancelBtn");

        }

        catch (System.Exception e)
        {
            // Any exception, such as one from an Image left unassigned, is logged, and the
            // remaining assignments are skipped.
            Debug.Log("Error while loading assets. " + e.ToString());
        }
    }

    protected override void UnloadSprites()
    {
        try
        {
            ZentaRa.Debug.Log("[PROFILE EDIT RES.MANAGER] - UnloadSprites().");

            // Both navigation buttons are nulled separately, since each image holds its own
            // reference to the shared sprite.
            prevBtn.sprite = null;
            nextbtn.sprite = null;
            locked.sprite = null;
            divider.sprite = null;
            acceptBtn.sprite = null;
            cancelBtn.sprite = null;

        }

        catch (System.Exception e)
        {
            Debug.Log("Error while loading assets. " + e.ToString());
        }
    }

}
