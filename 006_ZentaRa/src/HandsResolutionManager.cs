/*
 * Sets the hands icon's sprite from General/handsIcon under the base class's assetsPath and clears
 * it on unload; a missing asset gives a null sprite, and any exception is only logged.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using Debug = ZentaRa.Debug;

public class HandsResolutionManager : BaseResolutionManager
{
	
	private string tracePrefix = "[HANDS RES.MANAGER] - ";

    public Image handsIcon;

    protected override void LoadSprites()
    {
        try
        {
            handsIcon.sprite = Resources.Load<Sprite>(assetsPath + "General/handsIcon");

        }
        catch (Exception ex)
        {
            Debug.Log("Error while loading assets. " + ex.ToString());
        }
    }

    protected override void UnloadSprites()
    {
        try
        {
            handsIcon.sprite = null;
        }
        catch (Exception ex)
        {
            Debug.Log("Error while loading assets. " + ex.ToString());
        }
    }

}
