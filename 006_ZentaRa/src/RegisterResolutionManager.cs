/*
 * Fills the registration form's header, logo, seven input backgrounds, checkbox and accept/cancel
 * buttons with sprites for the current density, and clears them on unload. The logo is picked from
 * a shared logo folder by matching a token in assetsPath, while the other sprites load from
 * folders under assetsPath. Both overrides log their call and catch any exception.
 */
using UnityEngine;
using UnityEngine.UI;
using ZentaRa;
using Debug = ZentaRa.Debug;

public class RegisterResolutionManager : BaseResolutionManager
{
    private const string tracePrefix = "[REGISTER RES.MANAGER] - ";

    public Image headerBg;
    public Image logo;

    public Image input1, input2, input3, input4, input5, input6, input7;
    public Image checkbox;
    public Image acceptBtn, cancelBtn;

    protected override void LoadSprites()
    {
        try
        {
            ZentaRa.Debug.Log("[REGISTER RES.MANAGER] - LoadSprites(). " + assetsPath);

            headerBg.sprite = Resources.Load<Sprite>(assetsPath + "Topbar/headerBg");

            // "Sprites/1Dp/" and "Sprites/1.5Dp/" load the 256 logo and "Sprites/2Dp/" loads the
            // 512 one. "1.5Dp" does not contain "1Dp", so the second branch is the one reached for
            // it. With no match the logo is left as it was.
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

            input1.sprite = Resources.Load<Sprite>(assetsPath + "General/inputBg");
            // All seven inputs share the single background sprite loaded into input1.
            input2.sprite = input1.sprite;
            input3.sprite = input1.sprite;
            input4.sprite = input1.sprite;
            input5.sprite = input1.sprite;
            input6.sprite = input1.sprite;
            input7.sprite = input1.sprite;
            checkbox.sprite = Resources.Load<Sprite>(assetsPath + "General/checkbox");
            acceptBtn.sprite = Resources.Load<Sprite>(assetsPath + "General/acceptBtn");
            cancelBtn.sprite = Resources.Load<Sprite>(assetsPath + "General/cancelBtn");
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
            ZentaRa.Debug.Log("[REGISTER RES.MANAGER] - UnloadSprites(). " + assetsPath);

            headerBg.sprite = null;
            logo.sprite = null;
            input1.sprite = null;
            // input1 was nulled just above, so copying it clears the other six inputs too.
            input2.sprite = input1.sprite;
            input3.sprite = input1.sprite;
            input4.sprite = input1.sprite;
            input5.sprite = input1.sprite;
            input6.sprite = input1.sprite;
            input7.sprite = input1.sprite;
            checkbox.sprite = null;
            acceptBtn.sprite = null;
            cancelBtn.sprite = null;
        }

        catch (System.Exception e)
        {
            Debug.Log("Error while loading assets. " + e.ToString());
        }
    }
}
