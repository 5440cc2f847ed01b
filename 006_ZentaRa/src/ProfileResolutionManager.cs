/*
 * Loads the league and blitz user-icon sprites from "General/" under assetsPath and nulls them on
 * unload. Each call is logged, and any exception is caught.
 */
using UnityEngine;
using UnityEngine.UI;
using ZentaRa;
using Debug = ZentaRa.Debug;

public class ProfileResolutionManager : BaseResolutionManager
{
    private const string tracePrefix = "[PROFILE RES.MANAGER] - ";

    public Image leagueIcon;
    public Image blitzIcon;

    protected override void LoadSprites()
    {
        try
        {
            ZentaRa.Debug.Log("[PROFILE RES.MANAGER] - LoadSprites(). " + assetsPath);

            // If this first assignment throws, blitzIcon is not set; the catch logs the error and
            // the method returns.
            leagueIcon.sprite = Resources.Load<Sprite>(assetsPath + "General/userIconLeague");
            blitzIcon.sprite = Resources.Load<Sprite>(assetsPath + "General/userIconBlitz");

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
            ZentaRa.Debug.Log("[PROFILE RES.MANAGER] - UnloadSprites().");

            // Clearing both references stops the images from pointing at the loaded icons.
            leagueIcon.sprite = null;
            blitzIcon.sprite = null;

        }

        catch (System.Exception e)
        {
            Debug.Log("Error while loading assets. " + e.ToString());
        }
    }

}
