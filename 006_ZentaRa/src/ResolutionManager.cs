/*
 * Measures the device screen and turns the result into a density class, a dp size class, a screen
 * mode and the sprite folder path exposed through AssetsPath. Awake publishes the component as a
 * static Instance, and Init then runs its measuring steps in a fixed order. The dp size divides by
 * the dp factor from CalculateScreenDp, and the diagonal uses the cm and inch sizes computed
 * before it. Init ends by building a readable summary for an optional label, which
 * DeleteInfoScreen can remove.
 */
using ZentaRa;
using System;
using TMPro;
using UnityEngine;

public class ResolutionManager : MonoBehaviour
{
	private const string tracePrefix = "[RES. MANAGER] - ";

    public GameObject resolutionHolder;
	public TextMeshProUGUI txtDeviceScreenConfig;

	/// <summary>
	/// Set in Awake; if there are several instances, the last one to wake replaces the earlier
	/// ones.
	/// </summary>
	private static ResolutionManager instance;
	private ScreenDensity deviceScreenDensity;
	private ScreenMode deviceScreenMode;
	private DpScreenSize deviceDpScreenSize;
	private float screenDpi;
	private float screenDp;
	/// <summary>
	/// screenSizePx keeps height in x and width in y, while the cm, inch and dp vectors keep width
	/// in x.
	/// </summary>
	private Vector2 screenSizePx;
	private Vector2 screenSizeCm;
	private Vector2 screenSizeInch;
	private Vector2 screenSizeDp;
	private float screenDiagonalCm;
	private float screenDiagonalInch;
	private AspectRatio aspectRatio;
	private string assetsPath;

	#region Propiedades. -------------------------------------------------------------------------
	public static ResolutionManager Instance
	{
		get { return ResolutionManager.instance; }
		private set { ResolutionManager.instance = value; }
	}

	public ScreenDensity DeviceScreenDensity
	{
		get { return this.deviceScreenDensity; }
		private set { this.deviceScreenDensity = value; }
	}

	public ScreenMode DeviceScreenMode
	{
		get { return this.deviceScreenMode; }
	}

	public DpScreenSize DeviceDpScreenSize
	{
		get { return this.deviceDpScreenSize; }
		private set { this.deviceDpScreenSize = value; }
	}

	public float ScreenDpi
	{
		get { return this.screenDpi; }
	}

	public Vector2 ScreenSizePx
	{
		get { return this.screenSizePx; }
		private set { this.screenSizePx = value; }
	}

	public Vector2 ScreenSizeCm
	{
		get { return this.screenSizeCm; }
		private set { this.screenSizeCm = value; }
	}

	public Vector2 ScreenSizeInch
	{
		get { return this.screenSizeInch; }
		private set { this.screenSizeInch = value; }
	}

	public string AssetsPath
	{
		get { return this.assetsPath; }
		private set { this.assetsPath = value; }
	}
	#endregion

	#region Métodos Mono. ------------------------------------------------------------------------
	void Awake()
	{
		ResolutionManager.Instance = this;
	}
	#endregion


    #region Métodos públicos. --------------------------------------------------------------------
    public void Init()
    {
        // Asks Unity to aim for 45 frames per second.
        Application.targetFrameRate = 45;

		screenDpi = Screen.dpi;
		this.CalculateScreenDp();
		this.GetScreenSizePx();
		this.GetScreenSizeCm();
		this.GetScreenSizeInch();
		this.GetScreenSizeDp();
		this.GetScreenDiagonal();

		this.aspectRatio = AspectRatios.GetAspectRatio();

		String screenConfigMsg = "Device screen config:";
		// The cm and inch pairs are printed y before x, so they read height first like the pixel
		// pair under the HxW label.
		screenConfigMsg += "\nDPI - " + this.screenDpi + " (px = " + this.screenDp + "dp) [" + this.DeviceScreenDensity.ToString().ToUpper() + "]";
		screenConfigMsg += "\nSize (HxW) - [pixels " + this.screenSizePx.x + ", " + this.screenSizePx.y + "] [cm " + this.screenSizeCm.y + ", " + this.screenSizeCm.x + "]";
		screenConfigMsg += "\n[inches " + this.screenSizeInch.y + ", " + this.screenSizeInch.x + "] [dp " + this.screenSizeDp.x + ", " + this.screenSizeDp.y + "] [" + this.DeviceDpScreenSize.ToString().ToUpper() + "]";
		screenConfigMsg += "\nDiagonal [cm " + this.screenDiagonalCm + "] [inches " + this.screenDiagonalInch + "]";
		screenConfigMsg += "\nScreen mode - " + this.DeviceScreenMode.ToString().ToUpper() + " Aspect ratio - " + this.aspectRatio;
		screenConfigMsg += "\nPlatform - " + Platforms.platform.ToString();
		screenConfigMsg += "\nAssets set to " + AssetsPath;

		// The label is optional; without one the message is built but never shown.
		if(txtDeviceScreenConfig != null)
		{
			txtDeviceScreenConfig.text = screenConfigMsg;
		}
    }
	#endregion

	#region Métodos escala de pantalla. ----------------------------------------------------------
	private void GetScreenSizePx()
	{
		this.screenSizePx = new Vector2(Screen.height, Screen.width);
	}

	private void GetScreenSizeCm()
	{
        // Pixels divided by dots per inch give inches, and times 2.54 give cm, rounded to two
        // places. For example, 1440 px at 480 dpi is 3 in, or 7.62 cm.
        this.screenSizeCm = new Vector2(
            (float)Math.Round(Screen.width / screenDpi * 2.54f, 2),
            (float)Math.Round(Screen.height / screenDpi * 2.54f, 2)
        );
	}

	private void GetScreenSizeInch()
	{
        this.screenSizeInch = new Vector2(
            (float)Math.Round(Screen.width / screenDpi, 2),
            (float)Math.Round(Screen.height / screenDpi, 2)
        );
	}

	private void GetScreenSizeDp()
	{
		// Divides pixels by dpi/160, e.g. 1080 px at 480 dpi gives 1080 / 3 = 360 dp.
		this.screenSizeDp = new Vector2((float)Math.Round(Screen.width / this.screenDp, 2), (float)Math.Round(Screen.height / this.screenDp, 2));

		// Classifies by width in dp: above 720 is xlarge, above 480 large, above 470 normal, and
		// anything else small. For example, 800 dp is xlarge and 360 dp is small.
		if(screenSizeDp.x > 720)
		{
			this.DeviceDpScreenSize = DpScreenSize.xlarge;
		}
		else if(screenSizeDp.x > 480)
		{
			this.DeviceDpScreenSize = DpScreenSize.large;
		}
		else if(screenSizeDp.x > 470)
		{
			this.DeviceDpScreenSize = DpScreenSize.normal;
		}
		else
		{
			this.DeviceDpScreenSize = DpScreenSize.small;
		}

		// Runs here so that AssetsPath always follows the size class just computed.
		this.SetAssetsPath();
	}

	private void GetScreenDiagonal()
	{
		// Pythagoras on width and height. For example, 2.7 by 5.4 inches gives about 6.04 inches,
		// which SetScreenMode rates Normal.
		this.screenDiagonalCm = Convert.ToSingle(Math.Round(Math.Sqrt((Math.Pow(this.screenSizeCm.x, 2) + Math.Pow(this.screenSizeCm.y, 2))), 2));
		this.screenDiagonalInch = Convert.ToSingle(Math.Round(Math.Sqrt((Math.Pow(this.screenSizeInch.x, 2) + Math.Pow(this.screenSizeInch.y, 2))), 2));
		this.SetScreenMode();
    }

	private void SetScreenMode()
	{
		// Exactly 7 inches counts as Big, but exactly 4 inches falls through to Small.
		if(this.screenDiagonalInch >= 7f)
		{
			this.deviceScreenMode = ScreenMode.Big;
		}
		else if(this.screenDiagonalInch > 4f)
		{
			this.deviceScreenMode = ScreenMode.Normal;
		}
		else
		{
			this.deviceScreenMode = ScreenMode.Small;
		}
	}

	private void SetAssetsPath()
	{
		// Small and normal share the 1Dp folder, large maps to 1.5Dp and xlarge to 2Dp. Each path
		// ends in "/", ready for a subfolder name to be appended.
		switch (this.DeviceDpScreenSize)
		{
			case DpScreenSize.xlarge:
				this.AssetsPath = "Sprites/2Dp/"; break;

			case DpScreenSize.large:
				this.AssetsPath = "Sprites/1.5Dp/"; break;

			case DpScreenSize.normal:
				this.AssetsPath = "Sprites/1Dp/"; break;

			case DpScreenSize.small:
				this.AssetsPath = "Sprites/1Dp/"; break;
		}
	}

	private float CalculateScreenAspectRatio()
	{
		// Because x holds height, this is height over width, e.g. 1920 / 1080 ≈ 1.78.
		return (this.screenSizePx.x / this.screenSizePx.y);
	}

	private void CalculateScreenDp()    
	{
		// A dp is 1/160 inch, so 480 dpi gives a factor of 3.
		this.screenDp = this.screenDpi / 160;

		// Each threshold is exclusive, so exactly 480 dpi is xhdpi. At 120 dpi or below no branch
		// runs, and the density keeps its previous value.
		if (this.screenDpi > 640)
			this.DeviceScreenDensity = ScreenDensity.xxxhdpi;
		else if (this.screenDpi > 480)
			this.DeviceScreenDensity = ScreenDensity.xxhdpi;
		else if (this.screenDpi > 320)
			this.DeviceScreenDensity = ScreenDensity.xhdpi;
		else if (this.screenDpi > 240)
			this.DeviceScreenDensity = ScreenDensity.hdpi;
		else if (this.screenDpi > 160)
			this.DeviceScreenDensity = ScreenDensity.mdpi;
		else if (this.screenDpi > 120)
			this.DeviceScreenDensity = ScreenDensity.ldpi;
	}
	#endregion

	#region Utils. -------------------------------------------------------------------------------
	public void DeleteInfoScreen()
	{
		// Unity's Destroy removes the holder object after the current update loop, not
		// immediately.
		Destroy(this.resolutionHolder);
	}
	#endregion
}
