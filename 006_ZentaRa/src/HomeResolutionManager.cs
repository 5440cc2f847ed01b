/*
 * Sets the sprites of the home screen's Images: a credits image, a logo, a divider and eight
 * buttons. All except the logo are loaded with Resources.Load from the General folder under the
 * base class's assetsPath. LoadSprites and UnloadSprites override BaseResolutionManager hooks and
 * log exceptions instead of throwing.
 */
using ZentaRa;
using TouchScript.Gestures;
using TouchScript.Gestures.Simple;
using UnityEngine;
using UnityEngine.UI;
using Debug = ZentaRa.Debug;
public class HomeResolutionManager : BaseResolutionManager
{
    private const string tracePrefix = "[HOME RES.MANAGER] - ";

    public Image credits;
    public Image logo;
    public Image divider;
    public Image playBtn;
    public Image practiseBtn;
    public Image topBanditsBtn;
    public Image lessonBtn;
    public Image masterBtn;
    public Image miniBtn;
    public Image leagueBtn;
    public Image blitzBtn;

    public HomeResolutionManager() : base() 
    {
    }

    protected override void LoadSprites()
    {

        // Resources.Load returns null for a missing asset, which leaves that Image blank. An
        // exception, such as one from an unassigned field, skips the remaining assignments and is
        // logged.
        try
        {
            //credit button
            credits.sprite = Resources.Load<Sprite>(assetsPath + "General/creditsBtn");

            //logo
            if (assetsPath.Contains("1Dp"))
            {
                // The logo comes from a fixed path outside assetsPath, and the first check that
                // matches wins. "1.5Dp" does not contain "1Dp", so it reaches its own branch.
                // "1.5Dp" and "2Dp" both use logo512, and a path with none of the three markers
                // leaves logo.sprite unchanged.
                logo.sprite = Resources.Load<Sprite>("Sprites/Common/Logo/logo256");
            }
            else if (assetsPath.Contains("1.5Dp"))
            {
                logo.sprite = Resources.Load<Sprite>("Sprites/Common/Logo/logo512");
            }
            else if (assetsPath.Contains("2Dp"))
            {
                logo.sprite = Resources.Load<Sprite>("Sprites/Common/Logo/logo512");
            }

            //divider
            divider.sprite = Resources.Load<Sprite>(assetsPath + "General/divider");

            //buttons
            playBtn.sprite = Resources.Load<Sprite>(assetsPath + "General/playBtn");
            practiseBtn.sprite = Resources.Load<Sprite>(assetsPath + "General/practiseBtn");
            topBanditsBtn.sprite = Resources.Load<Sprite>(assetsPath + "General/banditBtn");
            lessonBtn.sprite = Resources.Load<Sprite>(assetsPath + "General/lessonBtn");
            masterBtn.sprite = Resources.Load<Sprite>(assetsPath + "General/masterBtn");
            miniBtn.sprite = Resources.Load<Sprite>(assetsPath + "General/miniBtn");
            leagueBtn.sprite = Resources.Load<Sprite>(assetsPath + "General/leagueBtn");
            blitzBtn.sprite = Resources.Load<Sprite>(assetsPath + "General/blitzBtn");
        }
        catch (System.Exception e)
        {
            Debug.Log("Error while loading assets. " + e.ToString());
        }

    }
    /// <summary>
    /// Unloads the sprites from Image objects.
    /// </summary>
    protected override void UnloadSprites()
    {
        // This clears every Image that LoadSprites sets, in a slightly different order. The order
        // has no effect, because each line is independent of the others.
        try
        {
            //credit button
            credits.sprite = null;

            //logo
            logo.sprite = null;

            //divider
            divider.sprite = null;

            //buttons
            playBtn.sprite = null;
            practiseBtn.sprite = null;
            topBanditsBtn.sprite = null;
            lessonBtn.sprite = null;
            miniBtn.sprite = null;
            masterBtn.sprite = null;
            leagueBtn.sprite = null;
            blitzBtn.sprite = null;         
           
           
        }
        catch (System.Exception e)
        {
            Debug.Log("Error while loading assets. " + e.ToString());
        }
    }
}
