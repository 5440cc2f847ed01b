/*
 * Fills the six bid-box sprite renderers with images from the Bidbox subfolder of the density path
 * chosen by the base class, and clears them all again on unload. Both methods log failures instead
 * of throwing.
 */
using System;
using UnityEngine;
using ZentaRa;

public class BidResolutionManager : BaseResolutionManager
{

    #region constants
    private const string tracePrefix = "[HOME RES.MANAGER] - ";
    #endregion

    #region layout properties
    public SpriteRenderer xBtn;
    public SpriteRenderer xxBtn;
    public SpriteRenderer passBtn;
    public SpriteRenderer bidboxBg;
    public SpriteRenderer bidboxDivider;
    public SpriteRenderer bidboxDividerHp;


    #endregion

    #region BaseResolutionManager overrides
    protected override void LoadSprites()
    {
        // Assignments run in order, so if a renderer field is unassigned the exception stops the
        // rest and leaves the earlier renderers already updated.
        try
        {
            ZentaRa.Debug.Log(tracePrefix + "LoadSprites(). " + assetsPath);
			// Resources.Load returns null for a missing path, which clears the sprite without
			// reaching the catch. With the edit-mode path this loads
			// Sprites/1Dp/Bidbox/bidDoubleInactiveBtn.
			xBtn.sprite = Resources.Load<Sprite>(assetsPath + "Bidbox/bidDoubleInactiveBtn");
			xxBtn.sprite = Resources.Load<Sprite>(assetsPath + "Bidbox/bidRedoubleInactiveBtn");
			passBtn.sprite = Resources.Load<Sprite>(assetsPath + "Bidbox/bidPassBtn");
			bidboxBg.sprite = Resources.Load<Sprite>(assetsPath + "Bidbox/bidboxBg");
			bidboxDivider.sprite = Resources.Load<Sprite>(assetsPath + "Bidbox/bidboxDivider");
			bidboxDividerHp.sprite = Resources.Load<Sprite>(assetsPath + "Bidbox/bidboxDividerHp");
        }
        catch (Exception e)
        {
            ZentaRa.Debug.Log("Error while loading assets. " + e.ToString());
        }
    }

    protected override void UnloadSprites()
    {
        try
        {
            ZentaRa.Debug.Log(tracePrefix + "UnloadSprites().");
            xBtn.sprite = null;
            xxBtn.sprite = null;
            passBtn.sprite = null;
            bidboxBg.sprite = null;
            bidboxDivider.sprite = null;
            bidboxDividerHp.sprite = null;
        }
        catch (Exception e)
        {
            ZentaRa.Debug.Log("Error while loading assets. " + e.ToString());
        }
    }
    #endregion
}
