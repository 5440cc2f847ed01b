/*
 * Drives the login scene. Awake makes sure one top bar exists, places the login, register and
 * practise panels off-screen to the right, loads the stored settings and session, and starts a
 * coroutine that reads two key files and passes them to Crypto. Each button handler plays a tap
 * and runs the press animation, then switches section through SetSection, opens the localized
 * guide PDF, or starts a Facebook or Google sign-in. SetSection turns on one holder, updates the
 * shared top bar and slides the sections holder so the chosen panel reaches the origin. A
 * successful third-party sign-in ends by loading the Home scene.
 */
#region

using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using FenroTor;
using FenroTor.Sound;
using FenroTor.Functions;
using FenroTor.Localization;
using FenroTor.Scenes;
using FenroTor.Values;
using ZentaRa;
using ZentaRa.Client;
using ZentaRa.ConnectionManager;
using DG.Tweening;
using Facebook.Unity;
using GooglePlayGames;
using GooglePlayGames.BasicApi;
using GooglePlayGames.OurUtils;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Debug = ZentaRa.Debug;

#endregion

/** This class performs the functionality of the main scene
 *  
 *  MainLogic is the controller class of the main scene. It represents the login page of the application. In this scene
 *  we can access to our account using different methods (login, facebook...). It is also possible to continue as a guest
 *  playing in the booklet mode.
 */

public class MainLogic : MonoBehaviour
{
	//DEFINE/
	private const string tracePrefix = "[MAIN] ";

	// Common elements
	public RectTransform sectionsHolderRt;
	public RectTransform homeHolderRt;
	public RectTransform loginHolderRt;
	public RectTransform registerHolderRt;
	public RectTransform practiseHolderRt;

	// Home
	public RectTransform logoHolderRt;

	public RectTransform signinRt;
	public RectTransform registerRt;
	public RectTransform practiseBtnRt;
	public RectTransform basicGuideBtnRt;

	public RectTransform logInFaceRt;
	public RectTransform logInAmazonRt;
	public RectTransform logInGoogleRt;
	public RectTransform logInLinkedinRt;

	// Sections
	private Vector2[] sectionsOffset;
	/// <summary>
	/// Section last passed to SetSection. Awake sets it to Home, and CurrentSection exposes it
	/// read-only.
	/// </summary>
	private SceneSection currentSection;

	// Home
	private bool logoBig;
	private bool logoHidden;
	private bool blockFB;

	public SceneSection CurrentSection
	{
		get { return currentSection; }
	}


	private void Awake()
	{
		// Instantiate names the copy with a "(Clone)" suffix, and every later GameObject.Find in
		// this class looks up that name. The check stops a second bar being created when one
		// already exists.
		if (GameObject.Find("TopBar(Clone)") == null)
		{
			Instantiate(Resources.Load(Paths.prefabsFolder + "Common/TopBar"));
		}

		currentSection = SceneSection.Home;

		logoBig = false;
		logoHidden = false;

		// The layout must be in place before any SetSection call, because SetSection indexes
		// sectionsOffset, which InitLayout fills.
		InitLayout();

		DataStorage.loadGameSettings();

		DataStorage.loadDataSession();


		// Runs as a coroutine because the key files may have to be fetched through a web request.
		// Nothing in Awake waits for it to finish.
		StartCoroutine(configCrypto());
	}

	private void Start()
	{
		DataStorage.googleAnalytics.LogScreen("Main");

		blockFB = false;
		// The novelties notification is loaded only while the stored app-init flag says it has not
		// been read.
		if (!DataStorage.appInit.NoveltiesRead)
		{
			NotificationsFullScreenManager.Manager.LoadNoveltiesNotification();
		}
	}


	private void InitLayout()
	{
		// Slot 0 holds Home's offset, which is zero because the home holder stays at the origin.
		// Each other panel is parked 1.5 screen widths to the right, and its slot stores the
		// negated position. For example, on a screen 1080 px wide a panel sits at x = 1620 and its
		// offset is -1620, so moving the parent by that amount brings the panel to x = 0.
		sectionsOffset = new Vector2[4];

		sectionsOffset[0] = Vector2.zero;

		loginHolderRt.anchoredPosition = new Vector2(ResolutionManager.Instance.ScreenSizePx.x*1.5f, 0);
		sectionsOffset[1] = -loginHolderRt.anchoredPosition;

		registerHolderRt.anchoredPosition = new Vector2(ResolutionManager.Instance.ScreenSizePx.x*1.5f, 0);
		sectionsOffset[2] = -registerHolderRt.anchoredPosition;

		practiseHolderRt.anchoredPosition = new Vector2(ResolutionManager.Instance.ScreenSizePx.x*1.5f, 0);
		sectionsOffset[3] = -practiseHolderRt.anchoredPosition;
	}

	/********** SECTIONS ************/

	/** Change section to Login section
	 * 
	 */
	public void LoginButton()
	{
		SoundManager.Instance.PlaySound(Sound.Tap);
		// The section change runs in the press-animation callback, so the panel slides only after
		// the button animation.
		Animations.BtnPress(signinRt, () => { SetSection(SceneSection.Login); });
	}

	/** Change section to Register section
	 * 
	 */
	public void RegisterButton()
	{
		SoundManager.Instance.PlaySound(Sound.Tap);
		Animations.BtnPress(registerRt, () => { SetSection(SceneSection.Register); });
	}

	/** Change section to Practise section
	 * 
	 */
	public void PractiseButton()
	{
		SoundManager.Instance.PlaySound(Sound.Tap);
		Animations.BtnPress(practiseBtnRt, () => { SetSection(SceneSection.Practise); });
	}

	/** Change section to Basic guide
	 * 
	 */
	public void BasicGuideButton()
	{
		SoundManager.Instance.PlaySound(Sound.Tap);

		Animations.BtnPress(basicGuideBtnRt, () =>
		{
			string url = "http://www.guide-host.example/BiddingBooklet/BasicGuide_";

			// The language code picks the PDF suffix: "nl-NL" gives NL.pdf. Any language without a
			// case, such as "fr-FR", falls back to EN.pdf.
			switch (LocalizationManager.instance.LoadedLanguage)
			{
				case "en-EN":
					url += "EN.pdf";
					break;
				case "es-ES":
					url += "ES.pdf";
					break;
				case "nl-NL":
					url += "NL.pdf";
					break;
				default:
					url += "EN.pdf";
					break;
			}

			// Failures from OpenURL are only logged, so the button does nothing visible when the
			// link cannot be opened.
			try
			{
				Application.OpenURL(url);
			}
			catch (Exception ex)
			{
				Debug.Log("Not opened. " + ex.ToString());
			}
		});
	}

	/* Method that change to one section
	 * @param section: Section that you want to be showed
	 */
	public void SetSection(SceneSection _section)
	{
		// Every case shows exactly one holder and hides the other three. The top bar's back button
		// is shown everywhere except Home, and its menu is enabled only on Home.
		currentSection = _section;

		switch (_section)
		{
			case SceneSection.Home:
				homeHolderRt.gameObject.SetActive(true);
				loginHolderRt.gameObject.SetActive(false);
				registerHolderRt.gameObject.SetActive(false);
				practiseHolderRt.gameObject.SetActive(false);
				GameObject.Find("TopBar(Clone)").GetComponent<topbarLogic>().backBtn.SetActive(false);
				// Act. topbar
				GameObject.Find("TopBar(Clone)").GetComponent<topbarLogic>().EnableMenu();
				// The logo grows back only if it is currently shrunk. logoBig tracks this so the
				// tween is not restarted on every return to Home.
				if (!logoBig) ResizeLogo(true);

				// The target is the offset array entry for the index that SectionToInt returns for
				// this section. The array has four slots, so an index outside 0..3 would throw.
				sectionsHolderRt.DOAnchorPos(sectionsOffset[Scenes.SceneData[SceneBridge.Main].SectionToInt(currentSection)], Timing.changeSectionDuration)
					.SetEase(Ease.OutSine);

				break;

			case SceneSection.Login:
				homeHolderRt.gameObject.SetActive(false);
				loginHolderRt.gameObject.SetActive(true);
				registerHolderRt.gameObject.SetActive(false);
				practiseHolderRt.gameObject.SetActive(false);
				GameObject.Find("TopBar(Clone)").GetComponent<topbarLogic>().backBtn.SetActive(true);
				// Act. topbar
				GameObject.Find("TopBar(Clone)").GetComponent<topbarLogic>().DisableMenu();

				sectionsHolderRt.DOAnchorPos(sectionsOffset[Scenes.SceneData[SceneBridge.Main].SectionToInt(currentSection)], Timing.changeSectionDuration)
					.SetEase(Ease.OutSine).OnComplete(() =>
					{
					});

				break;

			case SceneSection.Register:
				homeHolderRt.gameObject.SetActive(false);
				loginHolderRt.gameObject.SetActive(false);
				registerHolderRt.gameObject.SetActive(true);
				practiseHolderRt.gameObject.SetActive(false);
				ResizeLogo(false);
				GameObject.Find("TopBar(Clone)").GetComponent<topbarLogic>().backBtn.SetActive(true);
				// Act. topbar
				GameObject.Find("TopBar(Clone)").GetComponent<topbarLogic>().DisableMenu();

				sectionsHolderRt.DOAnchorPos(sectionsOffset[Scenes.SceneData[SceneBridge.Main].SectionToInt(currentSection)], Timing.changeSectionDuration)
					.SetEase(Ease.OutSine).OnComplete(() =>
					{
					});

				break;

			case SceneSection.Practise:
				homeHolderRt.gameObject.SetActive(false);
				loginHolderRt.gameObject.SetActive(false);
				registerHolderRt.gameObject.SetActive(false);
				practiseHolderRt.gameObject.SetActive(true);
				GameObject.Find("TopBar(Clone)").GetComponent<topbarLogic>().backBtn.SetActive(true);
				// Act. topbar
				GameObject.Find("TopBar(Clone)").GetComponent<topbarLogic>().DisableMenu();

				sectionsHolderRt.DOAnchorPos(sectionsOffset[Scenes.SceneData[SceneBridge.Main].SectionToInt(currentSection)], Timing.changeSectionDuration)
					.SetEase(Ease.OutSine).OnComplete(() =>
					{
					});

				break;
		}
	}

	/** Resize the logo
	 * 
	 */
	private void ResizeLogo(bool _big)
	{
		// Records the state before tweening, so SetSection can check it without waiting for the
		// tween. The logo scales to 1 when big and to 0.65 when small, over 0.25 s.
		logoBig = _big ? true : false;

		logoHolderRt.DOScale(_big ? 1 : 0.65f, 0.25f);
	}

	/**
	 * Function that configure the crypto system, paths of the public and private key
	 */
	public IEnumerator configCrypto()
	{
		string resultPrivate = string.Empty;
		string resultPublic = string.Empty;
		string urlPrivate = Application.streamingAssetsPath + "/keys/private.asc";
		// When the streaming assets path is a URL rather than a plain file path, the file is
		// fetched with WWW and the coroutine yields until it arrives. Otherwise it is read from
		// disk at once.
		if (urlPrivate.Contains("://"))
		{
			WWW www = new WWW(urlPrivate);
			yield return www;
			resultPrivate = www.text;
		}
		else
		{
			resultPrivate = File.ReadAllText(urlPrivate);
		}

		string urlPublic = Application.streamingAssetsPath + "/keys/publicServer.asc";
		if (urlPublic.Contains("://"))
		{
			WWW www = new WWW(urlPublic);
			yield return www;
			resultPublic = www.text;
		}
		else
		{
			resultPublic = File.ReadAllText(urlPublic);
		}

		// Runs only after both keys have been read, private first and then public, so Crypto
		// receives both texts together with the persistent data folder.
		Crypto.getInstance().setPaths(resultPrivate, resultPublic, Application.persistentDataPath);
	}

	public void FaceLoginButton()
	{
		Animations.BtnPress(logInFaceRt, () =>
		{
			PopupManager.Instance.ShowLoading(LoadingSize.Normal, LoadingColor.White);

			// Read permissions requested from Facebook. The result arrives in
			// AuthFacebookCallback.
			List<string> permissions = new List<string>()
			{
				"public_profile",
				"email",
				"user_friends"
			}; // lista de permisos FB

			// Login
			FB.LogInWithReadPermissions(permissions, AuthFacebookCallback);
		});
	}


	private void AuthFacebookCallback(ILoginResult result)
	{
		// Success is judged by the SDK's global logged-in state, not by the result object. The
		// result is only used to log the raw response on failure.
		if (FB.IsLoggedIn)
		{
			// The current token string is sent to the game server. Only the server's success
			// callback hides the loading overlay and moves on to the Home scene.
			AccessToken aToken = AccessToken.CurrentAccessToken; // objecto Access Token que contiene propiedades necesarias
			// Loggeamos contra el server
			ConnectionHelper<UserHelper>.Instance.LogInFacebook(aToken.TokenString,
				delegate
				{
					PopupManager.Instance.HideLoading();
					SceneManager.LoadScene(Scenes.SceneData[SceneBridge.Home].Name);
				},
				delegate(Exception e)
				{
					PopupManager.Instance.showPopupNormal(e);
					PopupManager.Instance.HideLoading();
				});
		}
		else
		{
			Debug.Log(result.RawResult);
			// A new empty Exception makes the popup show its generic error.
			PopupManager.Instance.showPopupNormal(new Exception()); // mostramos el error generico
			PopupManager.Instance.HideLoading();
		}
	}


	/* Function that make the login with google service
	 * 
	 */

	public void btnGoogleLoginClick()
	{
		Animations.BtnPress(logInGoogleRt, () =>
		{
			PopupManager.Instance.ShowLoading(LoadingSize.Normal, LoadingColor.White);

			// Three nested callbacks: platform authentication, then a request for a server auth
			// code, then the server login with that code.
			Social.localUser.Authenticate((bool success) =>
			{
				PlayGamesPlatform.Instance.GetServerAuthCode((CommonStatusCodes status, string code) =>
				{
					Debug.Log("Status: " + status.ToString());
					// The auth-code callback may arrive off Unity's main thread, so the server
					// call and the UI work that follows are queued onto the game thread.
					PlayGamesHelperObject.RunOnGameThread(() =>
					{
						ConnectionHelper<UserHelper>.Instance.LogInGoogle(code,
							delegate
							{
								PopupManager.Instance.HideLoading();
								SceneManager.LoadScene(Scenes.SceneData[SceneBridge.Home].Name);
							},
							delegate(Exception e)
							{
								Debug.LogError(e.ToString());

								PopupManager.Instance.HideLoading();
								// On a server failure the exception is logged, and the user sees a
								// fixed localized login-error popup rather than the exception
								// text.
								PopupManager.Instance.showPopupNormal(TextTag.Errorlogin, PopupCharacter.bandit);
							});
					});
				});
			});
		});
	}
}
