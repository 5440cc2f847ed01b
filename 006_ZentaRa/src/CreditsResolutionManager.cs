/*
 * Loads the credits screen images and clears all five on unload. The logo is chosen by screen
 * density, and a divider, a mail button and two social buttons come from the density folder.
 * Failures are logged as an error followed by the exception.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using ZentaRa;

public class CreditsResolutionManager : BaseResolutionManager
{

	#region constants
	private const string tracePrefix = "[CREDITS RES.MANAGER] ";
	#endregion

	#region properties
    public Image logo;
    public Image divider;
    public Image mailFeedbackBtn;
    public Image twitterFeedbackBtn;
    public Image facebookFeedbackBtn;
	#endregion
    
	#region BaseResolutionManager overrides
	protected override void LoadSprites()
	{
		try
		{
		    // The logo comes from a shared Common folder, not the density folder. Paths containing
		    // 1Dp or 1.5Dp get logo256, paths containing 2Dp get logo512, and any other path
		    // leaves the logo as it was.
		    if (assetsPath.Contains("1Dp"))
		    {
                logo.sprite = Resources.Load<Sprite>("Sprites/Common/Logo/logo256");
            }
            else if (assetsPath.Contains("1.5Dp"))
            {
                logo.sprite = Resources.Load<Sprite>("Sprites/Common/Logo/logo256");
	        }
		    else if (assetsPath.Contains("2Dp"))
		    {
                logo.sprite = Resources.Load<Sprite>("Sprites/Common/Logo/logo512");
            }
            // These run after the logo, so an exception while setting the logo skips all four.
            divider.sprite = Resources.Load<Sprite>(assetsPath + "General/divider");
            mailFeedbackBtn.sprite = Resources.Load<Sprite>(assetsPath + "General/mailBtn");
            twitterFeedbackBtn.sprite = Resources.Load<Sprite>(assetsPath + "SocialButtons/socialTweeter");
            facebookFeedbackBtn.sprite = Resources.Load<Sprite>(assetsPath + "SocialButtons/socialFacebook");
		}
		catch (Exception e)
		{
		    ZentaRa.Debug.LogError("Error while loading assets");
            ZentaRa.Debug.LogException(e);
        }
	}

	protected override void UnloadSprites()
	{
		try
		{
		    logo.sprite = null;
            divider.sprite = null;
            mailFeedbackBtn.sprite = null;
            twitterFeedbackBtn.sprite = null;
            facebookFeedbackBtn.sprite = null;
        }
		catch (Exception e)
		{
            ZentaRa.Debug.LogError("Error while unloading assets");
            ZentaRa.Debug.LogException(e);
        }
	}
	#endregion
}
