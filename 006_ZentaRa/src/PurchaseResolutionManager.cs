/*
 * Loads four purchase-option icons from "Purchase/" and a bottom divider from "General/" under
 * assetsPath, and clears all five on unload. Exceptions are caught and logged.
 */
using UnityEngine;
using UnityEngine.UI;
using ZentaRa;
using Debug = ZentaRa.Debug;

public class PurchaseResolutionManager : BaseResolutionManager
{
    private const string tracePrefix = "[PURCHASE RES.MANAGER] - ";

    public Image buyMonthIcon;
    public Image buy3MonthIcon;
    public Image buy6MonthIcon;
    public Image buyYearIcon;
    public Image dividerBottom;

    protected override void LoadSprites()
    {
        try
        {
            // Field names and asset names differ: buyMonthIcon reads "50Hands", buy3MonthIcon
            // "100Hands", buy6MonthIcon "200Hands" and buyYearIcon "500Hands".
            buyMonthIcon.sprite = Resources.Load<Sprite>(assetsPath + "Purchase/50Hands");
            buy3MonthIcon.sprite = Resources.Load<Sprite>(assetsPath + "Purchase/100Hands");
            buy6MonthIcon.sprite = Resources.Load<Sprite>(assetsPath + "Purchase/200Hands");
            buyYearIcon.sprite = Resources.Load<Sprite>(assetsPath + "Purchase/500Hands");
            dividerBottom.sprite = Resources.Load<Sprite>(assetsPath + "General/divider");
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
            // Unload resets the same five images that LoadSprites sets.
            buyMonthIcon.sprite = null;
            buy3MonthIcon.sprite = null;
            buy6MonthIcon.sprite = null;
            buyYearIcon.sprite = null;
            dividerBottom.sprite = null;
        }

        catch (System.Exception e)
        {
            Debug.Log("Error while loading assets. " + e.ToString());
        }
    }
}
