/*
 * Fills the main screen's logo, buttons and checkboxes with sprites for the current density and
 * clears them on unload. The logo comes from a shared "Sprites/Common/Logo/" folder, chosen by
 * which density token assetsPath contains. The other sprites come from "General/" and
 * "SocialButtons/" beneath assetsPath. Exceptions in either method are caught and logged.
 */
using ZentaRa;
using UnityEngine;
using UnityEngine.UI;
using Debug = ZentaRa.Debug;


public class MainResolutionManager : BaseResolutionManager
{
    private const string tracePrefix = "[MAIN RES.] - ";

    public Image logo;

    public Image divider;
    public Image signInBtn;
    public Image newUserBtn;
    public Image practiseBtn;
    public Image basicGuideBtn;
    public Image checkboxPass;
    public Image loginSignInBtn;
    public Image facebookBtn;
    public Image amazonBtn;
    public Image googleBtn;
    public Image linkedinBtn;
    public Image checkboxTerms;
    public Image acceptBtn;

    protected override void LoadSprites()
    {
        try
        {

            // "Sprites/1.5Dp/" does not contain "1Dp", so the branches keep the three paths apart:
            // "Sprites/1Dp/" gets the 256 logo and either other path gets the 512 one. If
            // assetsPath matches none of them, the logo keeps its current sprite.
            if(assetsPath.Contains("1Dp"))
            {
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

            divider.sprite = Resources.Load<Sprite>(assetsPath + "General/divider");
            // signInBtn, loginSignInBtn and acceptBtn all load the same "General/loginBtn" path.
            signInBtn.sprite = Resources.Load<Sprite>(assetsPath + "General/loginBtn");
            newUserBtn.sprite = Resources.Load<Sprite>(assetsPath + "General/newUserBtn");
            practiseBtn.sprite = Resources.Load<Sprite>(assetsPath + "General/practiseBtn");
            basicGuideBtn.sprite = Resources.Load<Sprite>(assetsPath + "General/basicGuideBtn");
            checkboxPass.sprite = Resources.Load<Sprite>(assetsPath + "General/checkbox");
            loginSignInBtn.sprite = Resources.Load<Sprite>(assetsPath + "General/loginBtn");
            facebookBtn.sprite = Resources.Load<Sprite>(assetsPath + "SocialButtons/socialFacebook");
            googleBtn.sprite = Resources.Load<Sprite>(assetsPath + "SocialButtons/socialGoogle");
            // Both checkboxes show the same sprite object, read back from checkboxPass instead of
            // being loaded a second time.
            checkboxTerms.sprite = checkboxPass.sprite;
            acceptBtn.sprite = Resources.Load<Sprite>(assetsPath + "General/loginBtn");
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
            // Clearing mirrors LoadSprites image by image, including the logo.
            logo.sprite = null;

            divider.sprite = null;
            signInBtn.sprite = null;
            newUserBtn.sprite = null;
            practiseBtn.sprite = null;
            basicGuideBtn.sprite = null;
            checkboxPass.sprite = null;
            loginSignInBtn.sprite = null;
            facebookBtn.sprite = null;
            googleBtn.sprite = null;
            checkboxTerms.sprite = null;
            acceptBtn.sprite = null;
        }

        catch (System.Exception e)
        {
            Debug.Log("[MAIN RES.] - Error while unloading assets. " + e.ToString());
        }
    }
}
