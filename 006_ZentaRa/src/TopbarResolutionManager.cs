/*
 * Sets the top bar's button and background images from one sprite atlas under assetsPath,
 * inherited from BaseResolutionManager, and clears them again in UnloadSprites. LoadSprites reads
 * all sub-sprites of the atlas at once and assigns them by index, so the mapping depends on the
 * order in which the atlas sprites are returned.
 */
using UnityEngine;
using System;
using UnityEngine.UI;

public class TopbarResolutionManager : BaseResolutionManager
{
    private const string tracePrefix = "[TOPBAR RES.MANAGER] - ";

	public Image backBtn;
	public Image menuBtn;
	public Image notificationBubbleBtn;
	public Image notificationBtn;
	public Image profileBtn;
	public Image notificationBackground;
	public Image profileBackground;
	public Image languageBackground;
	public Image colorBtn;
	public Image musicBtn;
	public Image audioBtn;
	public Image homeBtn;
	public Image systemBtn;
	public Image helpBtn;
	public Image basicGuideBtn;
	public Image socialBtn;
	public Image handsBtn;
	public Image logoutBtn;
	public Image serverOnBtn;
	public Image serverOffBtn;

	public Image[] dividers;

	public Image shadow;

	/// <summary>
	/// Holds the atlas sprites only while LoadSprites runs.
	/// </summary>
	Sprite[] sprites;

	protected override void LoadSprites()
    {
        try
        {
            ZentaRa.Debug.Log("[TOPBAR RES.MANAGER] - LoadSprites(). " + assetsPath);

			// The index mapping needs at least 17 sprites. A shorter array throws, the catch logs
			// it, and the remaining images stay unassigned.
			sprites = Resources.LoadAll<Sprite>(this.assetsPath + "Topbar/topbarAtlas");

			backBtn.sprite = sprites[0];
			menuBtn.sprite = sprites[7];
			notificationBubbleBtn.sprite = sprites[9];
			notificationBtn.sprite = sprites[9];
			profileBtn.sprite = sprites[10];
			// Several backgrounds and both server buttons share sprite 2.
			notificationBackground.sprite = sprites[2];
			profileBackground.sprite = sprites[2];
			languageBackground.sprite = sprites[2];
			colorBtn.sprite = sprites[2];
			musicBtn.sprite = sprites[8];
			audioBtn.sprite = sprites[14];
			homeBtn.sprite = sprites[5];
			systemBtn.sprite = sprites[16];
			helpBtn.sprite = sprites[4];
			basicGuideBtn.sprite = sprites[1];
			socialBtn.sprite = sprites[13];
			handsBtn.sprite = sprites[15];
			logoutBtn.sprite = sprites[6];
			serverOnBtn.sprite = sprites[2];
			serverOffBtn.sprite = sprites[2];

			if (dividers != null)
			{
				foreach (Image img in dividers)
				{
					// Dividers use a separate sprite, loaded again for each one.
					img.sprite = Resources.Load<Sprite>(this.assetsPath + "Topbar/divider");
				}
			}

			shadow.sprite = sprites[12];

			// The array is released once every image holds its sprite.
			sprites = null;
			dividers = null;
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
			ZentaRa.Debug.Log("[TOPBAR RES.MANAGER] - UnloadSprites().");

			backBtn.sprite = null;
			menuBtn.sprite = null;
			notificationBubbleBtn.sprite = null;
			notificationBtn.sprite = null;
			profileBtn.sprite = null;
			notificationBackground.sprite = null;
			profileBackground.sprite = null;
			languageBackground.sprite = null;
			colorBtn.sprite = null;
			musicBtn.sprite = null;
			audioBtn.sprite = null;
			homeBtn.sprite = null;
			systemBtn.sprite = null;
			helpBtn.sprite = null;
			basicGuideBtn.sprite = null;
			socialBtn.sprite = null;
			handsBtn.sprite = null;
			logoutBtn.sprite = null;
			serverOnBtn.sprite = null;
			serverOffBtn.sprite = null;

			if (dividers != null)
			{
				foreach (Image img in dividers)
				{
					img.sprite = null;
				}
			}

			shadow.sprite = null;
		}
		catch (Exception e)
		{
			ZentaRa.Debug.Log("Error while unloading assets. " + e.ToString());
		}
	}
}
