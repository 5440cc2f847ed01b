/*
 * Builds and drives a persistent top bar: the header with back, menu and notification controls,
 * the scene title, and a slide-down menu of settings and navigation buttons. Awake keeps one
 * instance alive across scene loads, and Start plus each scene load re-read the active scene and
 * run InitTopbar, which sets visibility per scene, the login state, the hands count, the language,
 * the colour and the audio buttons. The notification count arrives through an asynchronous
 * callback that sizes the title, shows or hides the badge, and is the only place the title is
 * faded in. Menu opening and closing are tweened with a grey mask and a full-screen blocking
 * collider. Setting changes are written to DataStorage.gameSettings and saved immediately.
 */
using DG.Tweening;
using GameAnalyticsSDK;
using Holoville.HOTween;
using ZentaRa;
using ZentaRa.Bidding.ExtendedModel;
using ZentaRa.Client;
using ZentaRa.ConnectionManager;
using ZentaRa.Model;
using ZentaRa.UNET;
using FenroTor.Functions;
using FenroTor.Localization;
using FenroTor.Scenes;
using FenroTor.Sound;
using FenroTor.Values;
using System;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using Resources = UnityEngine.Resources;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Definitions = FenroTor.Definitions;

/// <summary>
/// Single top bar component; the fields below are scene references wired in the inspector plus
/// cached state that survives scene changes because the instance is kept alive.
/// </summary>
public class topbarLogic : MonoBehaviour {
    /// <summary>
    /// Duration in seconds of the menu slide, used for both opening and closing.
    /// </summary>
    private const float openTime = 0.5f;
    private const string tracePrefix = "[TOPBAR] - ";

    public GameObject refRow;
    public GameObject rowHolder;
    /// <summary>
    /// Rows of the menu whose heights are set once in InitTopbarValues; rows named "blankRow" and
    /// "dropShadow" get scaled heights.
    /// </summary>
    public GameObject[] sectionsRows;
    public RectTransform headerRT;

    public UnityEngine.UI.Button topbarBtn;
    /// <summary>
    /// Sized to the full screen in InitTopbarValues and enabled only while the menu is open,
    /// together with topbarBtn and topbarBg.
    /// </summary>
    public BoxCollider _blockingCollider;
    public Image _greyMask;
    public GameObject profileBtn;
    public Image musicBtnImg;
    public Image soundBtnImg;
    public CanvasGroup topbarCv;
    public RectTransform menuRT;
    public GameObject topbarTitle;
    public GameObject backBtn;
    public GameObject menuBtn;
    public GameObject homeRow;
    public RectTransform topbar;
    public Image headerBg;
    public Image topbarBg;
    public TextMeshProUGUI labelLogout;
    public TextMeshProUGUI txtSystem;
    public TextMeshProUGUI TxtHandsNumber;
    public SwitchBgResize handsNumberBg;
    public TextMeshProUGUI txtLanguage;

    public RectTransform backBtnRt;
    public RectTransform menuBtnRt;
    public RectTransform backBtnAreaRt;
    public RectTransform menuBtnAreaRt;
    public RectTransform homeBtnRt;
    public RectTransform systemBtnRt;
    public RectTransform helpBtnRt;
    public RectTransform basicGuideBtnRt;
    public RectTransform socialBtnRt;
    public RectTransform handsBtnRt;
    public RectTransform logoutBtnRt;
    public RectTransform serverOnBtnRt;
    public RectTransform serverOffBtnRt;

    /// <summary>
    /// Masks shown only while nobody is logged in, over the buttons DisableIfNoLoggedIn makes
    /// non-interactable.
    /// </summary>
    public Image[] masksIfNoLoggedIn;

    public GameObject notificationsBtn;
    public GameObject notificationsHolder;
    public TextMeshProUGUI notificationstext;
    public TextMeshProUGUI notificationsButtonText;

    /// <summary>
    /// Grey for audio buttons that are off. MusicBtnBehaviour compares musicBtnImg.color against
    /// this exact value to detect the special greyed-out state.
    /// </summary>
    private Color settingsBtnInactive = new Color(0.73333335f, 0.78039217f, 0.78039217f, 1f);
    private bool _isMenuOpened;
    bool _isTopbarTitle;
    /// <summary>
    /// Set once the logout label includes the nickname. LogoutBtnBehaviour clears it so the next
    /// InitTopbar rebuilds the label.
    /// </summary>
    bool isUserSet = false;
    bool _isHeaderBg;

    public Image appColorImg;
    /// <summary>
    /// Integer form of the current AppColor, advanced by SwitchColor and written back by SaveColor.
    /// </summary>
    int selectedAppColor;
    /// <summary>
    /// Integer form of the language last applied here; CheckSceneConfig compares it with the stored
    /// setting to catch changes made elsewhere.
    /// </summary>
    int selectedLanguage;
    /// <summary>
    /// Last hands value shown, clamped at zero by LoadHands; set to -1 on logout.
    /// </summary>
    int daysRemaining;
    /// <summary>
    /// Last count from the notifications callback; -1 after logout. Closing the menu only re-shows
    /// the badge while this is above zero.
    /// </summary>
    int numNotifications;
    /// <summary>
    /// Y offset that parks the menu off screen, 1.1 times the screen height: with 1920 pixels the
    /// hidden menu sits at 2112.
    /// </summary>
    float menuDesp;

    /// <summary>
    /// True in the Bidding, Cardplay, Learning and MasterLobby scenes; the music button is then
    /// drawn grey whatever the stored setting, and the first tap behaves differently.
    /// </summary>
    private bool musicSpecialBehaviour = false;

    public bool IsTopbarTitle {
        get { return _isTopbarTitle; }
        set { _isTopbarTitle = value; }
    }

    public bool IsHeaderBg {
        get { return _isHeaderBg; }
        set { _isHeaderBg = value; }
    }

    public bool MenuOpened {
        get { return _isMenuOpened; }
        set { _isMenuOpened = value; }
    }

    /// <summary>
    /// The first top bar to wake; any later copy destroys itself in Awake.
    /// </summary>
    static topbarLogic instance;
    /// <summary>
    /// Guards the one-time layout sizing in InitTopbarValues, which depends on the screen size at
    /// the first call.
    /// </summary>
    bool topbarValuesInitiated = false;
    /// <summary>
    /// Active scene as a SceneBridge value, refreshed in Start and on every scene load; it drives
    /// which controls and the badge are shown.
    /// </summary>
    SceneBridge actualScene;

    /// <summary>
    /// Keeps the first instance across scene loads; a copy brought in by a later scene destroys its
    /// own GameObject. showMenuHack starts false so CheckSceneConfig does not enable the menu
    /// button before ShowMenuButtonHack runs.
    /// </summary>
    void Awake() {
        if (instance == null)
        {
            DontDestroyOnLoad(this);
            instance = this;
        }
        else
        {
           Destroy(this.gameObject);
        }

        showMenuHack = false;
    }

    void Start() {
        actualScene = Scenes.SceneNameToEnum(SceneManager.GetActiveScene().name);
        // Removing before adding ensures CheckNotifications is registered once even if Start runs
        // again.
        NotificationsHelper.onNotificationNumberChange -= CheckNotifications;
        NotificationsHelper.onNotificationNumberChange += CheckNotifications;
        InitTopbarValues();
        InitTopbar();
        // After a 0.25 second delay the menu button is enabled and showMenuHack is set, so later
        // scene loads enable it straight away.
        Invoke("ShowMenuButtonHack",0.25f);
    }

    /// <summary>
    /// Every frame the header buttons are pinned back to their anchors, and the Escape key is
    /// routed to ScapeBtnBehviour.
    /// </summary>
    void Update() {
        HeaderButtonsHack();

        if (Input.GetKeyDown(KeyCode.Escape))
			{
				ScapeBtnBehviour();
			}
    }

    /// <summary>
    /// Unity scene-load message. The title is cleared and made transparent here; it only fades back
    /// in from the notifications callback, so a logged-out user, whose check does nothing, keeps
    /// the hidden title.
    /// </summary>
    void OnLevelWasLoaded() {
        SetEmptyTitle();
        ShowTitle(false);
        actualScene = Scenes.SceneNameToEnum(SceneManager.GetActiveScene().name);
        // Refreshes the notification data before InitTopbar asks for the count.
        NotificationsHelper.Instance.ForceRefresh();
        InitTopbar();
    }

    /// <summary>
    /// Resets the anchored positions of the back and menu buttons, their touch areas and the
    /// notifications holder to zero, so they stay on their anchors whatever moved them.
    /// </summary>
    void HeaderButtonsHack() {
        backBtnRt.anchoredPosition = Vector2.zero;
        menuBtnRt.anchoredPosition = Vector2.zero;

        backBtnAreaRt.anchoredPosition = Vector2.zero;
        menuBtnAreaRt.anchoredPosition = Vector2.zero;

        notificationsHolder.GetComponent<RectTransform>().anchoredPosition = Vector2.zero;
    }

    bool showMenuHack;
    void ShowMenuButtonHack() {
        showMenuHack = true;
        EnableMenu();
    }
        
    /// <summary>
    /// Sizes the menu once for the current screen. With a 1920-pixel screen each row is 163.2 high,
    /// a "blankRow" is 146.88 (0.9 of that) and a "dropShadow" is 40.8 (a quarter).
    /// </summary>
    public void InitTopbarValues() {
        if (!topbarValuesInitiated) {
            topbarValuesInitiated = true;

			menuDesp = Screen.height * 1.1f;
			// Start the menu parked off screen; LoadMenu slides it between this offset and zero.
			menuRT.anchoredPosition = new Vector2(0.0f, menuDesp);

			// Blocks input over the whole screen, centred on the collider's object, while the menu
			// is open.
			_blockingCollider.size = new Vector3((float)Screen.width, (float)Screen.height, 0.0f);
			_blockingCollider.center = Vector3.zero;

            // The backdrop stays off until ActivateBlockCollider turns it on with the menu.
            topbarBg.enabled = false;

			float objsHeight = Screen.height * 0.085f;
			for (int i = 0; i < sectionsRows.Length; i++) {
				sectionsRows[i].GetComponent<LayoutElement> ().minHeight = objsHeight;
				sectionsRows[i].GetComponent<LayoutElement> ().preferredHeight = objsHeight;
				if (sectionsRows [i].name == "blankRow") {
					float blankH = objsHeight;
					sectionsRows[i].GetComponent<LayoutElement> ().minHeight = blankH * 0.9f;
					sectionsRows[i].GetComponent<LayoutElement> ().preferredHeight = blankH * 0.9f;
				} else if (sectionsRows [i].name == "dropShadow") {
					sectionsRows[i].GetComponent<LayoutElement> ().minHeight = objsHeight / 4;
					sectionsRows[i].GetComponent<LayoutElement> ().preferredHeight = objsHeight / 4;
				}
			}
        }
    }

    /// <summary>
    /// Rebuilds the bar for the scene held in actualScene. Scenes without a top bar only hide the
    /// header. Otherwise it refreshes the hands count, starts the asynchronous notifications check,
    /// applies the login gating, the per-scene buttons, the colour, language, system and logout
    /// labels, the background, the audio buttons and the server buttons.
    /// </summary>
    void InitTopbar() {
        if (CheckScene()) {

            LoadHands();
            headerRT.gameObject.SetActive(true);
            musicSpecialBehaviour = false;

            // Asynchronous; its callbacks are where the title is set and faded in.
            CheckNotifications();

            // Must come before CheckSceneConfig so the per-scene rules can override visibility
            // afterwards.
            DisableIfNoLoggedIn(DataStorage.IsLoggedIn);
            CheckSceneConfig();
            LoadOptions();
            SetSystem();

			// The label is rebuilt here only until a nickname has been written into it;
			// UpdateLanguage relabels it on language changes.
			if (!isUserSet) {
				SetLogoutUser();
			}

            InitBackground();
            InitAudioBtns();
            InitServerButtons();

            // A menu left open when the scene changed is snapped shut without tweens; otherwise
            // the menu object is simply hidden.
            if (MenuOpened) {
                CloseMenu();
            } else {
                MenuOpened = false;
                menuRT.gameObject.SetActive(false);
            }
        } else {
            headerRT.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// True when the scene table marks the current scene as showing the top bar.
    /// </summary>
    private Boolean CheckScene() {
        return Scenes.SceneData[actualScene].HasTopbar;
    }

    /// <summary>
    /// Applies per-scene header rules. In Main the back button and its area show unless MainLogic
    /// is on its Home section. In Home the back button shows outside the Home section but its touch
    /// area stays hidden, and the home row is hidden. MasterLobby hides the menu button. Any other
    /// scene shows back and the home row. Main and Home read the section from the object named
    /// "SceneManager".
    /// </summary>
    private void CheckSceneConfig() {
        // The language may have been changed in another scene, so the localisation is re-applied
        // when the stored value differs from the one last loaded here.
        if ((int)DataStorage.gameSettings.Language != selectedLanguage) {
            UpdateLanguage();
        }

        menuBtn.SetActive(true);
        menuBtnAreaRt.gameObject.SetActive(true);

        if (SceneManager.GetActiveScene().name == Scenes.SceneData[SceneBridge.Main].Name) {

            if (GameObject.Find("SceneManager").GetComponent<MainLogic>().CurrentSection != SceneSection.Home) {
                backBtn.SetActive(true);
                backBtnAreaRt.gameObject.SetActive(true);
            } else {
                backBtn.SetActive(false);
                backBtnAreaRt.gameObject.SetActive(false);
            }

        } else if (SceneManager.GetActiveScene().name == Scenes.SceneData[SceneBridge.Home].Name) {

            if (GameObject.Find("SceneManager").GetComponent<HomeLogic>().CurrentSection != SceneSection.Home) {
                backBtn.SetActive(true);
                backBtnAreaRt.gameObject.SetActive(false);
            } else {
                backBtn.SetActive(false);
                backBtnAreaRt.gameObject.SetActive(false);
            }

            homeRow.SetActive(false);

        } else if (SceneManager.GetActiveScene().name == Scenes.SceneData[SceneBridge.MasterLobby].Name) {
            menuBtn.SetActive(false);
            menuBtnAreaRt.gameObject.SetActive(false);
        } else {
            backBtn.SetActive(true);
            backBtnAreaRt.gameObject.SetActive(true);
            homeRow.SetActive(true);
        }

        // Scenes where the music button starts in its greyed special state; InitAudioBtns and
        // MusicBtnBehaviour read the flag.
        if (SceneManager.GetActiveScene().name == Scenes.SceneData[SceneBridge.Bidding].Name
           || SceneManager.GetActiveScene().name == Scenes.SceneData[SceneBridge.Cardplay].Name
            || SceneManager.GetActiveScene().name == Scenes.SceneData[SceneBridge.Learning].Name
            || SceneManager.GetActiveScene().name == Scenes.SceneData[SceneBridge.MasterLobby].Name) {
            musicSpecialBehaviour = true;
        }

        // In SystemSettings the menu button is made transparent and non-interactable. Elsewhere it
        // is re-enabled only once the delayed ShowMenuButtonHack has run.
        if (SceneManager.GetActiveScene().name == Scenes.SceneData[SceneBridge.SystemSettings].Name) {
            DisableMenu();
            DisableMenuBtn(true);
        } else {
            if (showMenuHack) {
                EnableMenu();
            }
        }
    }

    /// <summary>
    /// On login the label is rebuilt from the localised logout text and the nickname, so calling
    /// this again relabels it in the current language.
    /// </summary>
    void SetLogoutUser() {
        // isUserSet is set only here, so a logged-out label is rebuilt on every InitTopbar until
        // login.
        if (DataStorage.IsLoggedIn) {
            isUserSet = true;
            labelLogout.text = LocalizationManager.instance.GetTextValue("topbar.Logout").ToUpper() + " | " + ConnectionHelper<UserHelper>.Instance.userInfo.Nickname.ToUpper();
        } else {
            labelLogout.text = LocalizationManager.instance.GetTextValue("topbar.Logout").ToUpper();
        }
    }

    /// <summary>
    /// Writes the bidding system name into the menu; only Natural is localised. A system not listed
    /// leaves the previous text.
    /// </summary>
    public void SetSystem() {
        switch (BidSystemPreferences.Instance.System) {
            case SystemsBidding.BanditSystem:
                txtSystem.text = "BANDIT";
                break;
            case SystemsBidding.SAYC:
                txtSystem.text = "SAYC";
                break;
            case SystemsBidding.TwoOverOne:
                txtSystem.text = "2/1";
                break;
            case SystemsBidding.Acol:
                txtSystem.text = "ACOL";
                break;
            case SystemsBidding.Natural:
                txtSystem.text = LocalizationManager.instance.GetTextValue("bidinfo.Convention.Natural").ToUpper();
                break;
            case SystemsBidding.Precision:
                txtSystem.text = "PRECISION";
                break;
            case SystemsBidding.Polish:
                txtSystem.text = "POLISH";
                break;
        }
    }

    /// <summary>
    /// Uses the localised scene title where the scene table asks for one. In Lessons only the
    /// Teachers section gets it; other sections keep the current text, which OnLevelWasLoaded has
    /// already cleared.
    /// </summary>
    private void InitTitle() {
        if (Scenes.SceneData[actualScene].HasTitle) {
            if (actualScene == SceneBridge.Lessons) {
                if (GameObject.Find("SceneManager").GetComponent<LessonsLogic>().CurrentSection == SceneSection.Teachers) {
                    SetTitle();
                }
            } else {
                SetTitle();
            }
        } else {
            SetEmptyTitle();
        }
    }

    /// <summary>
    /// Header background follows the scene table's HasBackground flag.
    /// </summary>
    private void InitBackground() {
        if (Scenes.SceneData[actualScene].HasBackground) {
            headerBg.enabled = true;
        } else {
            headerBg.enabled = false;
        }
    }

    /// <summary>
    /// Colours the audio buttons. When logged out, music is forced off and saved, so it starts off
    /// after the next login. In special-behaviour scenes music is drawn grey even when on. The
    /// sound button ignores login and shows the app colour only when sound is on.
    /// </summary>
    private void InitAudioBtns() {
        if (DataStorage.IsLoggedIn) {
            if (musicSpecialBehaviour) {
                musicBtnImg.color = settingsBtnInactive;
            } else {
                if (DataStorage.gameSettings.Music) {
                    musicBtnImg.color = Colors.appColors[DataStorage.gameSettings.AppColor];
                } else {
                    musicBtnImg.color = settingsBtnInactive;
                }
            }
        } else {
            musicBtnImg.color = settingsBtnInactive;
            DataStorage.gameSettings.Music = false;
            DataStorage.saveGameSettings();
        }

        if (DataStorage.gameSettings.Sound) {
            soundBtnImg.color = Colors.appColors[DataStorage.gameSettings.AppColor];
        } else {
            soundBtnImg.color = settingsBtnInactive;
        }
    }

    /// <summary>
    /// Both server buttons are hidden in every scene this code configures.
    /// </summary>
    private void InitServerButtons() {
        serverOnBtnRt.gameObject.SetActive(false);
        serverOffBtnRt.gameObject.SetActive(false);
    }

    /// <summary>
    /// Hides the menu button image by zeroing its alpha and makes it non-interactable.
    /// </summary>
    public void DisableMenu() {
        DisableMenuBtn(true);

        Color newColor = menuBtn.GetComponent<Image>().color;
        newColor.a = 0;
        menuBtn.GetComponent<Image>().color = newColor;
    }

    /// <summary>
    /// Makes the menu button interactable again and restores its image alpha.
    /// </summary>
    public void EnableMenu() {
        DisableMenuBtn(false);

        Color newColor = menuBtn.GetComponent<Image>().color;
        newColor.a = 255;
        menuBtn.GetComponent<Image>().color = newColor;
    }

    /// <summary>
    /// Outside SystemSettings the button's interactable flag is the inverse of _value. Inside
    /// SystemSettings only disabling takes effect, so LoadMenu's re-enabling calls cannot turn the
    /// button back on there.
    /// </summary>
    private void DisableMenuBtn(bool _value) {
        if (SceneManager.GetActiveScene().name != Scenes.SceneData[SceneBridge.SystemSettings].Name) {
            menuBtn.GetComponent<UnityEngine.UI.Button>().interactable = !_value;
        } else {
            if (SceneManager.GetActiveScene().name == Scenes.SceneData[SceneBridge.SystemSettings].Name && _value) {
                menuBtn.GetComponent<UnityEngine.UI.Button>().interactable = !_value;
            }
        }
    }

	/// <summary>
	/// Toggles the back button's interactable flag at once and fades its alpha to 0 or 1 over 0.125
	/// seconds with HOTween.
	/// </summary>
	void DisableBackBtn (bool value) {
        backBtn.GetComponent<UnityEngine.UI.Button>().interactable = !value;
		Image img = backBtn.GetComponent<Image> ();
		Color newColor = img.color;
		if (value){
			newColor.a = 0;
		}else{
			newColor.a = 1;
		}
		HOTween.To (img, 0.125f, new TweenParms ().Prop ("color", newColor).Ease(EaseType.EaseOutSine));
	}

    /// <summary>
    /// Gates the profile and notifications buttons, the music, home, system, social and hands
    /// buttons, and the masks on login state; the masks take the opposite state.
    /// </summary>
    void DisableIfNoLoggedIn(bool _isLoggedIn) {
        this.profileBtn.SetActive(_isLoggedIn);

        musicBtnImg.GetComponent<UnityEngine.UI.Button>().interactable = _isLoggedIn;
        homeBtnRt.GetComponent<UnityEngine.UI.Button>().interactable = _isLoggedIn;
        systemBtnRt.GetComponent<UnityEngine.UI.Button>().interactable = _isLoggedIn;
        socialBtnRt.GetComponent<UnityEngine.UI.Button>().interactable = _isLoggedIn;
        handsBtnRt.GetComponent<UnityEngine.UI.Button>().interactable = _isLoggedIn;
        this.notificationsBtn.SetActive(_isLoggedIn);

        for (int i = 0; i < masksIfNoLoggedIn.Length; i++) {
            masksIfNoLoggedIn[i].gameObject.SetActive(!_isLoggedIn);
        }
    }

    /// <summary>
    /// The title text comes from a localisation tag derived from the scene name. Any exception
    /// leaves the title empty and is logged, so a scene without a tag cannot break the bar.
    /// </summary>
    private void SetTitle() {
        try {
            topbarTitle.GetComponent<TextMeshProUGUI>().text = LocalizationManager.instance.GetTextValue(Scenes.SceneNameToLocalizationTag(SceneManager.GetActiveScene().name)).ToUpper();
        } catch (Exception e) {
            topbarTitle.GetComponent<TextMeshProUGUI>().text = string.Empty;
            ZentaRa.Debug.Log("Error loading scene title. " + e.ToString());
        }
    }

    void SetEmptyTitle() {
        topbarTitle.GetComponent<TextMeshProUGUI>().text = string.Empty;
    }

    /// <summary>
    /// An empty or null argument restores the scene's default title through InitTitle; any other
    /// value is shown as given. The title's alpha is left as it is.
    /// </summary>
    public void ForceTitle(string _title) {
        if (string.IsNullOrEmpty(_title)) {
            InitTitle();
        } else {
            topbarTitle.GetComponent<TextMeshProUGUI>().text = _title;
        }
    }

    /// <summary>
    /// Enlarged, the title spans x 0.17 to 0.83 (66% of the width); narrow, it spans 0.275 to 0.725
    /// (45%), leaving room for the badge. The vertical anchors are 0.3 to 0.7 in both cases.
    /// </summary>
    void AlterTitleSize(bool _enlarge) {
        RectTransform rt = topbarTitle.GetComponent<RectTransform>();

        Vector2 anchorMax = _enlarge ? new Vector2(0.83f, 0.7f) : new Vector2(0.725f, 0.7f);
        Vector2 anchorMin = _enlarge ? new Vector2(0.17f, 0.3f) : new Vector2(0.275f, 0.3f);

        rt.anchorMax = anchorMax;
        rt.anchorMin = anchorMin;
    }

    /// <summary>
    /// Showing fades the title in over 0.15 seconds; hiding is instant.
    /// </summary>
    void ShowTitle(bool _show) {
        TextMeshProUGUI tmp = topbarTitle.GetComponent<TextMeshProUGUI>();
        if (_show) {
            tmp.DOFade(1, 0.15f).SetEase(Ease.OutSine);
        } else {
            tmp.alpha = 0;
        }
    }

    /// <summary>
    /// Toggles the menu once the menu button's press animation finishes. MenuOpened flips
    /// immediately, not when the slide ends.
    /// </summary>
    public void LoadMenu() {
        SoundManager.Instance.PlaySound(Sound.Tap);

        Animations.BtnPress(menuBtnRt, delegate {
            if (MenuOpened) {
                // Closing path: re-enable back, fade the mask out in 0.25 seconds and slide the
                // menu off screen in openTime.
                DisableBackBtn(false);
                Color newColor = _greyMask.color;
                newColor.a = 0;

                HOTween.To(_greyMask, 0.25f, new TweenParms().Prop("color", newColor).Ease(EaseType.EaseOutSine));

                HOTween.To(menuRT, openTime, new TweenParms().Prop("anchoredPosition", new Vector2(0, menuDesp)).Ease(EaseType.EaseOutSine).OnComplete(delegate {
				    // Deactivated only after the slide so it stays visible while moving.
				    menuRT.gameObject.SetActive(false);
				    
                    // The badge returns only with unread notifications and outside Notifications,
                    // SystemSettings and MasterLobby, and outside Bidding or Cardplay in master
                    // mode; this is the same rule CheckNotifications uses.
                    ShowNotifications(numNotifications > 0 && 
                        actualScene != SceneBridge.Notifications &&  
                        actualScene != SceneBridge.SystemSettings &&  
                        actualScene != SceneBridge.MasterLobby &&
                        !(actualScene == SceneBridge.Bidding && DataStorage.gameDataSession.getGameMode() == Definitions.gamesMode.master) && 
                        !(actualScene == SceneBridge.Cardplay && DataStorage.gameDataSession.getGameMode() == Definitions.gamesMode.master)
                        );
			    }));
                SoundManager.Instance.PlaySound(Sound.Woosh);

                ActivateBlockCollider(false);
                MenuOpened = false;
                DisableMenuBtn(false);
            } else {
                // Opening path: hide the badge, show the menu and refresh the hands count before
                // it slides in.
                ShowNotifications(false);
                menuRT.gameObject.SetActive(true);
				LoadHands ();
                // The menu button stays disabled until the opening slide completes, so it cannot
                // be toggled mid-tween.
                DisableMenuBtn(true);
				DisableBackBtn (true);
                Color newColor = _greyMask.color;
                // The mask darkens to 70% opacity while the menu is open.
                newColor.a = 0.7f;

                HOTween.To(_greyMask, 0.5555556f, new TweenParms().Prop("color", newColor).Ease(EaseType.EaseOutSine));
                HOTween.To(menuRT, openTime, new TweenParms().Prop("anchoredPosition", new Vector2(0, 0)).Ease(EaseType.EaseOutSine).OnComplete(delegate {
                    DisableMenuBtn(false);
                }));
                SoundManager.Instance.PlaySound(Sound.Woosh);

                ActivateBlockCollider(true);
                MenuOpened = true;
            }
        });
    }

    /// <summary>
    /// Closes the menu instantly, with no tweens, sounds or badge handling; InitTopbar uses it when
    /// a scene loads with the menu still open.
    /// </summary>
    void CloseMenu() {
        DisableBackBtn(false);
        Color newColor = _greyMask.color;
        newColor.a = 0;
        _greyMask.color = newColor;
        menuRT.anchoredPosition = new Vector2(0, menuDesp);
        menuRT.gameObject.SetActive(false);
        ActivateBlockCollider(false);
        MenuOpened = false;
        DisableMenuBtn(false);
    }

    /// <summary>
    /// Switches the full-screen collider, topbarBtn's interactable flag and the backdrop together,
    /// on while the menu is open.
    /// </summary>
    public void ActivateBlockCollider(bool _value) {
        this._blockingCollider.enabled = _value;
        this.topbarBtn.interactable = _value;
        this.topbarBg.enabled = _value;
    }

    /// <summary>
    /// Escape acts as the back button in SystemSettings and MasterLobby and asks to quit the
    /// application everywhere else. The scene comes from NavigationManager rather than actualScene.
    /// </summary>
    void ScapeBtnBehviour() {
		SoundManager.Instance.PlaySound(Sound.Tap);
		if (NavigationManager.ActualScene == SceneBridge.SystemSettings || NavigationManager.ActualScene == SceneBridge.MasterLobby) {
			BackBtnBehaviour ();
		} else {
			PopupManager.Instance.ShowPopupQuitApplication ();
		}
	}

    /// <summary>
    /// In MasterLobby while matchmaking is looking, the search is cancelled and nothing navigates.
    /// In SystemSettings a save popup is shown instead of navigating. Otherwise NavigationManager
    /// goes back after the press animation.
    /// </summary>
    public void BackBtnBehaviour() {
        SoundManager.Instance.PlaySound(Sound.Tap);
        if (checkCancelMasterSearch()) {
            GameObject.Find("SceneManager").GetComponent<MasterLobbyLogic>().CancelSearch();
        } else if (!checkSaveSystemSettings()) {
            if (checkSaveGameSettings()) {
                DataStorage.saveGameSettings();
                DataStorage.saveAppInit();
            }
            Animations.BtnPress(backBtnRt, delegate {
                NavigationManager.GoBack();
            });
        }
    }

    /// <summary>
    /// Passes the Home scene name to the press animation helper; the same pattern serves the
    /// System, Social, Profile and Hands buttons below.
    /// </summary>
    public void HomeBtnBehaviour() {
        SoundManager.Instance.PlaySound(Sound.Tap);
        Animations.BtnPress(homeBtnRt, Scenes.SceneData[SceneBridge.Home].Name);
    }

    /// <summary>
    /// In normal scenes a tap toggles music, recolours the button and logs an analytics event. In
    /// special scenes the greyed button's first tap clears the special flag and ensures music is
    /// on. For example, in Bidding with music off the first tap turns it on and the second tap
    /// turns it off. Every tap saves and refreshes the music.
    /// </summary>
    public void MusicBtnBehaviour() {
        if (!musicSpecialBehaviour) {
            if (DataStorage.gameSettings.Music) {
                DataStorage.gameSettings.Music = false;
                musicBtnImg.color = settingsBtnInactive;
                GameAnalytics.NewDesignEvent("guiClick:volume:off");

            } else {
                DataStorage.gameSettings.Music = true;
                musicBtnImg.color = Colors.appColors[DataStorage.gameSettings.AppColor];
                GameAnalytics.NewDesignEvent("guiClick:volume:on");
            }
        } else if (DataStorage.gameSettings.Music && musicBtnImg.color == settingsBtnInactive) {
            musicSpecialBehaviour = false;
            musicBtnImg.color = Colors.appColors[DataStorage.gameSettings.AppColor];
        } else if (!DataStorage.gameSettings.Music && musicBtnImg.color == settingsBtnInactive) {
            musicSpecialBehaviour = false;
            DataStorage.gameSettings.Music = true;
            musicBtnImg.color = Colors.appColors[DataStorage.gameSettings.AppColor];
        }

        DataStorage.saveGameSettings();
        SoundManager.Instance.UpdateMusic();
    }

    /// <summary>
    /// Toggles the sound setting and its button colour, then saves.
    /// </summary>
    public void SoundBtnBehaviour() {
        if (DataStorage.gameSettings.Sound) {
            DataStorage.gameSettings.Sound = false;
            soundBtnImg.color = settingsBtnInactive;
        } else {
            DataStorage.gameSettings.Sound = true;
            soundBtnImg.color = Colors.appColors[DataStorage.gameSettings.AppColor];
        }
        DataStorage.saveGameSettings();
    }

    public void SystemBtnBehaviour() {
        SoundManager.Instance.PlaySound(Sound.Tap);
        Animations.BtnPress(systemBtnRt, Scenes.SceneData[SceneBridge.SystemSettings].Name);
    }

    /// <summary>
    /// After the press animation LoadMenu toggles the menu, then a help prefab is chosen by scene:
    /// Bidding uses HelpMini in mini or practiseMini mode and HelpBidding otherwise, Cardplay uses
    /// HelpPlay, and every other scene uses HelpGeneral.
    /// </summary>
    public void HelpBtnBehaviour() {
        SoundManager.Instance.PlaySound(Sound.Tap);
        Animations.BtnPress(helpBtnRt, delegate {
			LoadMenu();
			GameObject popup = null;
			if (SceneManager.GetActiveScene().name == Scenes.SceneData[SceneBridge.Bidding].Name) {
				if ((DataStorage.gameDataSession.getGameMode() == Definitions.gamesMode.mini) || (DataStorage.gameDataSession.getGameMode() == Definitions.gamesMode.practiseMini)) {
					popup = (GameObject)Instantiate(Resources.Load("Prefabs/Help/HelpMini"));	
				} else {
					popup = (GameObject)Instantiate(Resources.Load("Prefabs/Help/HelpBidding"));	
				}
			} else if (SceneManager.GetActiveScene().name == Scenes.SceneData[SceneBridge.Cardplay].Name) {
				popup = (GameObject)Instantiate(Resources.Load("Prefabs/Help/HelpPlay"));
			}  else {
				popup = (GameObject)Instantiate(Resources.Load("Prefabs/Help/HelpGeneral"));
			}
        });
    }

    /// <summary>
    /// Opens a language-specific guide PDF picked from the loaded language code; English, Spanish
    /// and Dutch have their own file and any other code falls back to English. A failure to open is
    /// only logged.
    /// </summary>
    public void BasicGuideBtnBehaviour() {
        SoundManager.Instance.PlaySound(Sound.Tap);
        Animations.BtnPress(basicGuideBtnRt, delegate {
            string _url = "http://www.guides.example/BiddingBooklet/BasicGuide_";
            switch(LocalizationManager.instance.LoadedLanguage) {
                case "en-EN":
                    _url += "EN.pdf";
                    break;
                case "es-ES":
                    _url += "ES.pdf";
                    break;
                case "nl-NL":
                    _url += "NL.pdf";
                    break;
                default:
                    _url += "EN.pdf"; 
                    break;
            }

            try {
                Application.OpenURL(_url);
            }catch (Exception e){
                ZentaRa.Debug.Log("Not opened. " + e.ToString());
            }
        });
    }

    public void SocialBtnBehaviour() {
        SoundManager.Instance.PlaySound(Sound.Tap);
        Animations.BtnPress(socialBtnRt, Scenes.SceneData[SceneBridge.Social].Name);
    }

    public void ProfileBtn() {
        SoundManager.Instance.PlaySound(Sound.Tap);
        Animations.BtnPress(profileBtn.GetComponent<RectTransform>(), Scenes.SceneData[SceneBridge.Profile].Name);
    }

    /// <summary>
    /// Hides the badge before loading the Notifications scene after the press animation.
    /// </summary>
    public void NotificationsBtn(RectTransform _rectTransform) {
        SoundManager.Instance.PlaySound(Sound.Tap);
        Animations.BtnPress(_rectTransform, delegate {
            ShowNotifications(false);
            Application.LoadLevel(Scenes.SceneData[SceneBridge.Notifications].Name);
        });
    }

    public void HandsBtnBehaviour() {
        SoundManager.Instance.PlaySound(Sound.Tap);
        Animations.BtnPress(handsBtnRt, Scenes.SceneData[SceneBridge.Purchase].Name);
    }

    /// <summary>
    /// After logging out the cached user state is reset, with -1 as the marker for hands and
    /// notifications, and the Main scene is loaded, where InitTopbar rebuilds the bar as logged
    /// out.
    /// </summary>
    public void LogoutBtnBehaviour() {
        SoundManager.Instance.PlaySound(Sound.Tap);
        Animations.BtnPress(logoutBtnRt, delegate {
            DataStorage.appInit.LogOut();
            isUserSet = false;
            daysRemaining = -1;
            numNotifications = -1;
            SceneManager.LoadScene(Scenes.SceneData[SceneBridge.Main].Name);
        });
    }

    /// <summary>
    /// Syncs the colour and language indices and their menu displays with the stored settings.
    /// </summary>
    void LoadOptions() {
        LoadColor();
        LoadLanguage();
    }
    /// <summary>
    /// The menu swatch takes the colour stored in the settings.
    /// </summary>
    void LoadColor() {
        selectedAppColor = (int)DataStorage.gameSettings.AppColor;
        appColorImg.color = Colors.appColors[DataStorage.gameSettings.AppColor];
    }

    /// <summary>
    /// Advances the colour, saves it, then recolours everything that uses it.
    /// </summary>
    public void ColorBtnBehaviour() {
        SoundManager.Instance.PlaySound(Sound.Tap);
        SwitchColor();
        SaveColor();
        UpdateGuiColor();
    }

    /// <summary>
    /// Cycles through the app colours and wraps to 0; with 5 colours, index 4 goes to 0.
    /// </summary>
    void SwitchColor() {
        selectedAppColor++;
        if (selectedAppColor == Colors.AppColorCount) {
            selectedAppColor = 0;
        }
    }

    void SaveColor() {
        DataStorage.gameSettings.AppColor = (AppColor)selectedAppColor;
        DataStorage.saveGameSettings();
    }

    /// <summary>
    /// Re-applies the app colour to the swatch, to any audio button that is on and to every
    /// ColorManager in the scene. Some scenes then need extra work: results and players screens
    /// re-activate their current filter switch so the highlight picks up the new colour, master
    /// stats redraw their charts, and master time bars recolour.
    /// </summary>
    void UpdateGuiColor() {
        LoadColor();
        if (DataStorage.gameSettings.Music) {
            musicBtnImg.color = Colors.appColors[DataStorage.gameSettings.AppColor];
        }

        if (DataStorage.gameSettings.Sound) {
            soundBtnImg.color = Colors.appColors[DataStorage.gameSettings.AppColor];
        }

        ColorManager[] colorGO = FindObjectsOfType<ColorManager>();
        for (int i = 0; i < colorGO.Length; i++) {
            colorGO[i].SetColor();
        }
        colorGO = null;
        Scene currentScene = UnityEngine.SceneManagement.SceneManager.GetActiveScene();

        if (currentScene.name == Scenes.SceneData[SceneBridge.MasterResults].Name) {//ResultsMaster
            SwitchResize[] srGO = FindObjectsOfType<SwitchResize>();
            for (int i = 0; i < srGO.Length; i++) {
                srGO[i].SetSwitchBgColor();

                // Each switch is refreshed through the filter component matching the results
                // section currently shown.
                switch (ResultsMasterManagerRefs.resultsSceneLogic.CurrentSection) {
                    case ResultsMaster.MasterResultsSections.Rank:
                        MasterFilterRank mfr = srGO[i].GetComponent<MasterFilterRank>();
                        switch (ResultsMasterManagerRefs.rankLogic.Filter) {
                            case MasterRankFilter.Followed:
                                mfr.ActivateFollowedSwitch();
                                break;
                            case MasterRankFilter.All:
                                mfr.ActivateAllSwitch();
                                break;
                        }
                        break;
                    case ResultsMaster.MasterResultsSections.Stats:
                        MasterFilterStats mfs = srGO[i].GetComponent<MasterFilterStats>();
                        switch (ResultsMasterManagerRefs.statsLogic.Filter) {
                            case MasterStatsFilter.Last50:
                                mfs.ActivateLast50Switch();
                                break;
                            case MasterStatsFilter.All:
                                mfs.ActivateAllSwitch();
                                break;
                        }
                        break;
                }
            }

            // Only the Stats section has charts to recolour; Rank needs nothing more.
            switch (ResultsMasterManagerRefs.resultsSceneLogic.CurrentSection) {
                case ResultsMaster.MasterResultsSections.Rank:
                    break;
                case ResultsMaster.MasterResultsSections.Stats:
                    LinechartController mlc = FindObjectOfType<LinechartController>();
                    mlc.UpdateColor();
                    PiechartController mpc = FindObjectOfType<PiechartController>();
                    mpc.UpdateColor();
                    break;
            }
        } else if (currentScene.name == Scenes.SceneData[SceneBridge.LeagueResults].Name) {//ResultsLeague
            SwitchResize[] srGO = FindObjectsOfType<SwitchResize>();
            for (int i = 0; i < srGO.Length; i++) {
                srGO[i].SetSwitchBgColor();

                switch (ResultsLeagueManagerRefs.leagueResultsLogic.CurrentSection) {
                    case ResultsLeague.LeagueResultsSections.Rank:
                        FilterRank fr = srGO[i].GetComponent<FilterRank>();
                        switch (ResultsLeagueManagerRefs.rankLogic.Filter) {
                            case LeagueRankFilter.Followed:
                                fr.ActivateFollowedSwitch();
                                break;
                            case LeagueRankFilter.All:
                                fr.ActivateAllSwitch();
                                break;
                        }
                        break;
                    case ResultsLeague.LeagueResultsSections.Results:
                        FilterResults fres = srGO[i].GetComponent<FilterResults>();
                        switch (ResultsLeagueManagerRefs.resultsLogic.Filter) {
                            case ResultsFilter.Name:
                                fres.ActivateNameSwitch();
                                break;
                            case ResultsFilter.Contract:
                                fres.ActivateContractSwitch();
                                break;
                            case ResultsFilter.Wall:
                                fres.ActivateWallSwitch();
                                break;
                        }
                        break;
                }
            }
        } else if(currentScene.name == Scenes.SceneData[SceneBridge.MiniResults].Name) {//ResultsMini
            SwitchResize[] srGO = FindObjectsOfType<SwitchResize>();
            for (int i = 0; i < srGO.Length; i++) {
                srGO[i].SetSwitchBgColor();
                switch (ResultsMiniManagerRefs.miniResultsLogic.CurrentSection) {
                    case ResultsMini.MiniResultsSections.Rank:
                        MiniFilterRank mfr = srGO[i].GetComponent<MiniFilterRank>();
                        switch (ResultsMiniManagerRefs.rankLogic.Filter) {
                            case MiniRankFilter.Followed:
                                mfr.ActivateFollowedSwitch();
                                break;
                            case MiniRankFilter.All:
                                mfr.ActivateAllSwitch();
                                break;
                        }
                        break;
                    case ResultsMini.MiniResultsSections.Results:
                        MiniFilterResults mfres = srGO[i].GetComponent<MiniFilterResults>();
                        switch (ResultsMiniManagerRefs.resultsLogic.Filter) {
                            case ResultsFilter.Name:
                                mfres.ActivateNameSwitch();
                                break;
                            case ResultsFilter.Contract:
                                mfres.ActivateContractSwitch();
                                break;
                            case ResultsFilter.Wall:
                                mfres.ActivateWallSwitch();
                                break;
                        }
                        break;
                }
            }
        } else if (currentScene.name == Scenes.SceneData[SceneBridge.Players].Name) {//Players
            SwitchResize[] srGO = FindObjectsOfType<SwitchResize>();
            for (int i = 0; i < srGO.Length; i++) {
                srGO[i].SetSwitchBgColor();

                FilterPlayers fp = srGO[i].GetComponent<FilterPlayers>();
                switch (PlayersManagerRefs.playersSceneLogic.Filter) {
                    case PlayersFilter.Following:
                        fp.ActivateFollowingSwitch();
                        break;
                    case PlayersFilter.Followed:
                        fp.ActivateFollowersSwitch();
                        break;
                }
            }
        } else if (currentScene.name == Scenes.SceneData[SceneBridge.MasterLobby].Name || 
            (currentScene.name == Scenes.SceneData[SceneBridge.Bidding].Name ||  currentScene.name == Scenes.SceneData[SceneBridge.Cardplay].Name)
            && DataStorage.gameDataSession.getGameMode() == Definitions.gamesMode.master) {
            // Reached in MasterLobby, or in Bidding or Cardplay only when the game mode is master;
            // the inner parentheses group the two scenes before the mode test.
            MasterTimeBar[] mtbs = FindObjectsOfType<MasterTimeBar>();
            for (int i = 0; i < mtbs.Length; i++) {
                mtbs[i].UpdateColor();
            }
        }
    }

    /// <summary>
    /// Language value 0 shows "UK" and EnglishUS shows "US"; any other language shows the first two
    /// characters of its ISO string in upper case.
    /// </summary>
    void LoadLanguage() {
        selectedLanguage = (int)DataStorage.gameSettings.Language;
        if ((int)DataStorage.gameSettings.Language == 0) {
            txtLanguage.text = "UK";
        } else if (DataStorage.gameSettings.Language == Language.EnglishUS) {
            txtLanguage.text = "US";
        } else {
            txtLanguage.text = LocalizationManager.LanguageToISOLang(DataStorage.gameSettings.Language).Substring(0, 2).ToUpper();
        }
    }

    /// <summary>
    /// Advances the language, saves it and applies it at once.
    /// </summary>
    public void LanguageBtnBehaviour() {
        SoundManager.Instance.PlaySound(Sound.Tap);
        SwitchLanguage();
        SaveLanguage();
        UpdateLanguage();
    }

    /// <summary>
    /// Cycles through every name in the Language enum; with 4 names, index 3 wraps to 0.
    /// </summary>
    void SwitchLanguage() {
        selectedLanguage++;
        if (selectedLanguage == Enum.GetNames(typeof(Language)).Length) {
            selectedLanguage = 0;
        }
    }

    /// <summary>
    /// The language is stored both in the game settings and, as an ISO string, in the app init
    /// data, and both are saved.
    /// </summary>
    void SaveLanguage() {
        DataStorage.gameSettings.Language = (Language)selectedLanguage;
        DataStorage.appInit.AppLanguage = LocalizationManager.LanguageToISOLang((Language)selectedLanguage);

        DataStorage.saveGameSettings();
        DataStorage.saveAppInit();
    }

    /// <summary>
    /// Switches the localisation, refreshes the short language label and, when logged in, relabels
    /// the logout entry in the new language.
    /// </summary>
    void UpdateLanguage() {
        LocalizationManager.ChangeLanguage(DataStorage.gameSettings.Language);
        LoadLanguage();

        if (DataStorage.IsLoggedIn) {
            SetLogoutUser();
        }
    }

    /// <summary>
    /// Sends the maintenance request with the flag on; ServerOffBtn sends the same request with it
    /// off.
    /// </summary>
    public void ServerOnBtn() {
        Dictionary<string, object> dataDict = new Dictionary<string, object>();
        dataDict.Add("maintenance", true);
        UnetManager.Instance.client.sendRequest("maintenanceServer", "responseMaintenance", dataDict);
    }

    public void ServerOffBtn() {
        Dictionary<string, object> dataDict = new Dictionary<string, object>();
        dataDict.Add("maintenance", false);
        UnetManager.Instance.client.sendRequest("maintenanceServer", "responseMaintenance", dataDict);
    }

    bool checkSaveGameSettings() {
        return false;
    }

    /// <summary>
    /// Showing the save popup counts as handling the back press, so BackBtnBehaviour does not
    /// navigate away from SystemSettings.
    /// </summary>
    bool checkSaveSystemSettings() {
        if (NavigationManager.ActualScene == SceneBridge.SystemSettings) {
            PopupManager.Instance.showPopupSaveSystem();
            return true;
        }
        return false;
    }

    /// <summary>
    /// True only in MasterLobby while matchmaking is in the looking state.
    /// </summary>
    bool checkCancelMasterSearch() {
        if (NavigationManager.ActualScene == SceneBridge.MasterLobby) {
            if (mmHelper.Instance.status == mmStatus.looking) {
                return true;
            }

            return false;
        }

        return false;
    }

    /// <summary>
    /// Shows the user's DaysLeft clamped at zero, so -3 is shown as "0", then resizes its
    /// background. When logged out the text is left as it was and only the background is resized.
    /// </summary>
    public void LoadHands() {
        if (DataStorage.IsLoggedIn) {
            UserInfo userInfo = ConnectionHelper<UserHelper>.Instance.userInfo;

            int handsNum = userInfo.DaysLeft < 0 ? 0 : userInfo.DaysLeft;

            if (daysRemaining != handsNum) {
                daysRemaining = handsNum;
            }
            this.TxtHandsNumber.text = daysRemaining.ToString();
            handsNumberBg.UpdateSize(false);
        } else {
            handsNumberBg.UpdateSize(false);
        }
    }

    /// <summary>
    /// Hiding clears alpha, interaction and raycast blocking together so the hidden bar cannot take
    /// taps.
    /// </summary>
    public void HideTopBar(bool _value) {
        topbarCv.alpha = _value ? 0 : 1;
        topbarCv.interactable = !_value;
        topbarCv.blocksRaycasts = !_value;
    }

    /// <summary>
    /// Showing activates the holder first so the bounce to full scale over 0.5 seconds is visible.
    /// Hiding shrinks it over 0.35 seconds and deactivates it only when the tween completes.
    /// </summary>
    void ShowNotifications(bool _show) {
        if (_show) {
            notificationsHolder.SetActive(true);
        }
        notificationsHolder.GetComponent<RectTransform>().DOScale(_show ? Vector3.one : Vector3.zero, _show ? 0.5f : 0.35f).SetEase(_show ? Ease.OutBounce : Ease.OutSine).OnComplete(delegate {
            if (!_show) {
                notificationsHolder.SetActive(false);
            }
        });
    }

    /// <summary>
    /// Does nothing when logged out. Otherwise the count arrives in a callback: with unread items
    /// both count labels are updated and the badge shows where the scene allows, and with none both
    /// read "0" and the badge hides. Either way the title is then set and faded in; on error the
    /// title is widened and the badge hidden.
    /// </summary>
    void CheckNotifications() {
        if (DataStorage.IsLoggedIn) {
            NotificationsHelper.Instance.GetNumberNotifications(NotificationMode.NotAuto, delegate (int count) {
                numNotifications = count;

                if (count > 0) {
                    notificationstext.text = count.ToString();
                    notificationsButtonText.text = count.ToString();
                    // The argument is the negation of the one given to ShowNotifications below, so
                    // the title narrows exactly when the badge is shown.
                    AlterTitleSize(
                        !(actualScene != SceneBridge.Notifications && 
                        actualScene != SceneBridge.SystemSettings &&
                        actualScene != SceneBridge.MasterLobby &&
                        !(actualScene == SceneBridge.Bidding && DataStorage.gameDataSession.getGameMode() == Definitions.gamesMode.master) && 
                        !(actualScene == SceneBridge.Cardplay && DataStorage.gameDataSession.getGameMode() == Definitions.gamesMode.master)));
                    ShowNotifications(
                        actualScene != SceneBridge.Notifications && 
                        actualScene != SceneBridge.SystemSettings && 
                        actualScene != SceneBridge.MasterLobby &&
                        !(actualScene == SceneBridge.Bidding && DataStorage.gameDataSession.getGameMode() == Definitions.gamesMode.master) &&
                        !(actualScene == SceneBridge.Cardplay && DataStorage.gameDataSession.getGameMode() == Definitions.gamesMode.master));
                } else {
                    notificationstext.text = "0";
                    notificationsButtonText.text = "0";
                    AlterTitleSize(true);
                    ShowNotifications(false);
                }
                InitTitle();
                ShowTitle(true);
            }, delegate (Exception e) {
                AlterTitleSize(true);
                InitTitle();
                ShowTitle(true);
                ShowNotifications(false);
            });
        }
    }
}
