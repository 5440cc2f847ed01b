/*
 * Loads the lobby's play and cancel-search button sprites and a "Results/" percentage sprite from
 * assetsPath, and nulls all three on unload. Exceptions are caught and logged.
 */
using ZentaRa;
using UnityEngine;
using UnityEngine.UI;
using Debug = ZentaRa.Debug;


public class MasterLobbyResolutionManager : BaseResolutionManager
{
    private const string tracePrefix = "[MASTER LOBBY RES.MANAGER] - ";

    public Image playBtn;
    public Image cancelSearchBtn;
    public Image percentage;

    protected override void LoadSprites()
    {
        try
        {
            // One try block wraps all three assignments, so a throw here leaves the later images
            // with their old sprites.
            playBtn.sprite = Resources.Load<Sprite>(assetsPath + "General/playBtn");
            cancelSearchBtn.sprite = Resources.Load<Sprite>(assetsPath + "General/cancelBtn");
            percentage.sprite = Resources.Load<Sprite>(assetsPath + "Results/percentageMaster");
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
            playBtn.sprite = null;
            cancelSearchBtn.sprite = null;
            percentage.sprite = null;
        }
        catch (System.Exception e)
        {
            Debug.Log("Error while loading assets. " + e.ToString());
        }
    }

}
