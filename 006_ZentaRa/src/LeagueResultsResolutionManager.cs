/*
 * Gives the top bar's button and divider images their sprites from a "Topbar/" folder under the
 * density-specific assetsPath, which comes from BaseResolutionManager, and clears them again on
 * unload. LoadSprites and UnloadSprites are overrides, so the base class decides when each one
 * runs. Both methods catch and log any exception rather than letting it propagate.
 */
using ZentaRa;
using UnityEngine;
using UnityEngine.UI;
using Debug = ZentaRa.Debug;

public class LeagueResultsResolutionManager : BaseResolutionManager
{
    private const string tracePrefix = "[TOPBAR RES.MANAGER] - ";

    /// <summary>
    /// Inspector-assigned Image components that receive sprites. Every one must be set, because
    /// LoadSprites dereferences each of them.
    /// </summary>
    public Image backBtn;
    public Image menuBtn;
    public Image colorBtn;
    public Image languageBtn;
    public Image musicBtn;
    public Image audioBtn;
    public Image homeBtn;
    public Image systemBtn;
    public Image helpBtn;
    public Image profileBtn;
    public Image handsBtn;
    public Image logoutBtn;
    public Image[] dividers;

    protected override void LoadSprites()
    {
        try
        {
            // Each path is assetsPath plus a subfolder name, e.g. "Sprites/2Dp/" +
            // "Topbar/backBtn". If one assignment throws, the remaining images keep their previous
            // sprites.
            backBtn.sprite = Resources.Load<Sprite>(assetsPath + "Topbar/backBtn");
            menuBtn.sprite = Resources.Load<Sprite>(assetsPath + "Topbar/menuBtn");
            colorBtn.sprite = Resources.Load<Sprite>(assetsPath + "Topbar/colorBtn");
            languageBtn.sprite = Resources.Load<Sprite>(assetsPath + "Topbar/colorBtn");
            musicBtn.sprite = Resources.Load<Sprite>(assetsPath + "Topbar/musicBtn");
            audioBtn.sprite = Resources.Load<Sprite>(assetsPath + "Topbar/soundBtn");
            homeBtn.sprite = Resources.Load<Sprite>(assetsPath + "Topbar/homeBtn");
            systemBtn.sprite = Resources.Load<Sprite>(assetsPath + "Topbar/systemBtn");
            helpBtn.sprite = Resources.Load<Sprite>(assetsPath + "Topbar/helpBtn");
            profileBtn.sprite = Resources.Load<Sprite>(assetsPath + "Topbar/profileBtn");
            handsBtn.sprite = Resources.Load<Sprite>(assetsPath + "Topbar/handsBtn");
            logoutBtn.sprite = Resources.Load<Sprite>(assetsPath + "Topbar/logoutBtn");

            // All dividers share the one "Topbar/divider" path. An empty array simply skips the
            // loop.
            for( int i = 0; i < dividers.Length; i++ )
            {
                dividers[i].sprite = Resources.Load<Sprite>(assetsPath + "Topbar/divider");
            }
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
            // Setting each sprite to null drops the image's reference to the loaded asset.
            backBtn.sprite = null;
            menuBtn.sprite = null;
            colorBtn.sprite = null;
            languageBtn.sprite = null;
            musicBtn.sprite = null;
            audioBtn.sprite = null;
            homeBtn.sprite = null;
            systemBtn.sprite = null;
            helpBtn.sprite = null;
            profileBtn.sprite = null;
            handsBtn.sprite = null;
            logoutBtn.sprite = null;

            for (int i = 0; i < dividers.Length; i++)
            {
                dividers[i].sprite = null;
            }
        }

        catch (System.Exception e)
        {
            Debug.Log("Error while unloading assets. " + e.ToString());
        }
    }
}
