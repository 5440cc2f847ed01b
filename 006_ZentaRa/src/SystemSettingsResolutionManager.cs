/*
 * Supplies the system-settings screen's images from Resources under assetsPath, taken from
 * BaseResolutionManager, so one path prefix chooses the whole sprite set. LoadSprites assigns a
 * sprite to each image and UnloadSprites clears them.
 */
using UnityEngine;
using System;
using UnityEngine.UI;

public class SystemSettingsResolutionManager : BaseResolutionManager
{
    private const string tracePrefix = "[SYSTEM SETTINGS RES.MANAGER] - ";

    public Image systemBtn;
    public Image bookBtn;
    public Image dropdownBtn;

    public Image sectionsHeaderBg;
    public Image nextBtn;
    public Image prevBtn;

    public Image systemBgLeft;
    public Image systemBgRight;
    public Image systemBgCenter;

    protected override void LoadSprites()
    {
        // Resources.Load returns null for a missing path rather than throwing, so an exception
        // here comes from an unassigned Image field. It is logged, and the images after it stay
        // unassigned.
        try
        {
            systemBtn.sprite = Resources.Load<Sprite>(assetsPath + "SystemSettings/systemSettingsBtn");
            bookBtn.sprite = Resources.Load<Sprite>(assetsPath + "SystemSettings/bidbook");
            // The dropdown reuses the next-button sprite.
            dropdownBtn.sprite = Resources.Load<Sprite>(assetsPath + "General/nextBtn");

            sectionsHeaderBg.sprite = Resources.Load<Sprite>(assetsPath + "SystemSettings/sectionHeader");
            nextBtn.sprite = Resources.Load<Sprite>(assetsPath + "General/nextBtn");
            prevBtn.sprite = Resources.Load<Sprite>(assetsPath + "General/prevBtn");

            systemBgLeft.sprite = Resources.Load<Sprite>(assetsPath + "InputFields/inputLeftBg");
            systemBgRight.sprite = Resources.Load<Sprite>(assetsPath + "InputFields/inputRightBg");
            systemBgCenter.sprite = Resources.Load<Sprite>(assetsPath + "InputFields/inputCenterBg");
        }
        catch (Exception e)
        {
            ZentaRa.Debug.Log("Error while loading assets. " + e.ToString());
        }
    }

    protected override void UnloadSprites()
    {
        // Only the Image references to the sprites are dropped; an exception is logged the same
        // way as in LoadSprites.
        try
        {
            systemBtn.sprite = null;
            bookBtn.sprite = null;
            dropdownBtn.sprite = null;

            sectionsHeaderBg.sprite = null;
            nextBtn.sprite = null;
            prevBtn.sprite = null;

            systemBgLeft.sprite = null;
            systemBgRight.sprite = null;

            systemBtn.sprite = null;
            systemBgCenter.sprite = null;
        }
        catch (Exception e)
        {
            ZentaRa.Debug.Log("Error while unloading assets. " + e.ToString());
        }
    }
}
