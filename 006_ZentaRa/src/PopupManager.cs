/*
 * Shows one modal popup at a time, plus a loading overlay and slide-in contract banners, all built
 * from prefabs loaded through Resources on a singleton that survives scene loads. Every show
 * method goes through the same gate: while the static existsPopup flag is set the request is
 * dropped. Otherwise the flag is raised, a prefab is instantiated into actualPopup and its logic
 * component gets the texts, character and callbacks. hidePopUp and a scene load clear the gate.
 * Titles and bodies for TextTag-based calls come from two caches, which LocalizatePopups fills
 * when LoadLanguage runs or the language changes; until then those overloads throw
 * KeyNotFoundException.
 */
using UnityEngine;
using Resources = UnityEngine.Resources;
using UnityEngine.UI;
using System.Collections.Generic;
using SmartLocalization;
using DG.Tweening;
using FenroTor;
using FenroTor.Localization;
using FenroTor.Sound;
using FenroTor.Values;
using FenroTor.Scenes;
using ZentaRa.Bidding;
using ZentaRa.Bidding.ExtendedModel;
using ZentaRa.Client;
using GameUtils;
using TMPro;
using System;
using ZentaRa.Model;
using System.Net.Sockets;
using System.Net;

/// <summary>
/// Implements ILocalization so the localization flow can refill the text caches through
/// LoadLanguage.
/// </summary>
public class PopupManager : MonoBehaviour, ILocalization{

	#region Constants

    const string pathimgBidding = "Sprites/Common/Contracts/";

    const string tracePrefix = "[POPUP MANAGER] ";

    #endregion

    #region Data

    private bool dataInitiated = false;

    /// <summary>
    /// Kind of popup currently on screen, or PopupType.None after Awake and hidePopUp; it is passed
    /// on to PopupLogic.InitPopup.
    /// </summary>
    private PopupType actualPopupType;
    /// <summary>
    /// Root of the popup currently shown. ActivateCloseButton and showReportError read components
    /// from it, so they can only run after an instantiate has assigned it.
    /// </summary>
    private GameObject actualPopup;
    /// <summary>
    /// Loading canvas created on first ShowLoading and reused by later calls until HideLoading
    /// destroys it and resets the field to null.
    /// </summary>
    private GameObject loading;
    private GameObject loadingMini;
    private GameObject loadingPopup;
    /// <summary>
    /// Single-popup gate shared by all show methods; while true any new show request does nothing.
    /// It is static, so the instance that Awake destroys and the surviving one see the same value.
    /// </summary>
    private static bool existsPopup;
    /// <summary>
    /// When true, the next hidePopUp marks the last full-screen notification as read and then
    /// resets the flag.
    /// </summary>
    private static bool notification = false;
    private execute executeSurrender;
    private codeClaim executeClaim;
    /// <summary>
    /// Exception most recently passed to showPopupNormal(Exception), exposed read-only through
    /// LastException.
    /// </summary>
    private Exception lastException;
    /// <summary>
    /// Localized popup bodies keyed by TextTag. Empty until LocalizatePopups runs; the indexer
    /// lookups in tag-based overloads require the tag's key to be present.
    /// </summary>
    private Dictionary<TextTag, string> textBody;
    /// <summary>
    /// Localized popup titles keyed by TextTag, filled alongside textBody by LocalizatePopups.
    /// </summary>
    private Dictionary<TextTag, string> textTitle;
        
    /// <summary>
    /// Parameterless callback type used for button actions, close actions and the surrender action.
    /// </summary>
    public delegate void execute();
    /// <summary>
    /// Callback type for the claim action, receiving the claim number as an int.
    /// </summary>
    public delegate void codeClaim(int numClaim);

    #endregion

    #region Singleton

    /// <summary>
    /// Set by the first Awake only; later instances destroy themselves, so this stays on the
    /// surviving component.
    /// </summary>
    private static PopupManager instance = null;

    public static PopupManager Instance {
        get {
            return instance;
        }
    }

    #endregion

    #region Properties

    public execute ExecuteSurrender {
        get {
            return this.executeSurrender;
        }
        set {
            executeSurrender = value;
        }
    }

    public codeClaim ExecuteClaim {
        get {
            return this.executeClaim;
        }
        set {
            executeClaim = value;
        }
    }

    public Exception LastException {
        get { return lastException; }
    }

    #endregion

    #region Private methods

    /// <summary>
    /// The first instance keeps itself across scene loads, subscribes to language changes and
    /// creates empty caches; any later instance destroys its whole GameObject. The caches stay
    /// empty here, so tag-based popups need LoadLanguage or a language change first.
    /// </summary>
    void Awake () {
        if (instance == null) {
            // DontDestroyOnLoad on a component keeps its whole GameObject hierarchy alive through
            // scene loads.
            DontDestroyOnLoad (this);
            LocalizationManager.instance.OnChangeLanguage += OnChangeLanguage;
            dataInitiated = true;
            actualPopupType = PopupType.None;
            instance = this;
            textBody = new Dictionary<TextTag, string>();
            textTitle = new Dictionary<TextTag, string>();
        } else {
            Destroy(this.gameObject);
        }
    }

    /// <summary>
    /// Also runs on destroyed duplicates; removing a handler they never added leaves the event
    /// unchanged.
    /// </summary>
    void OnDestroy()
    {
        LocalizationManager.instance.OnChangeLanguage -= OnChangeLanguage;
    }

    /// <summary>
    /// Unity calls this after a scene loads. Popups instantiated into the old scene are gone with
    /// it, so only the gate needs reopening; actualPopup then refers to a destroyed object and
    /// compares equal to null.
    /// </summary>
    public void OnLevelWasLoaded(int level) {
        existsPopup = false;
    }

    /// <summary>
    /// Re-reads every cached text from LocalizationManager. The indexer overwrites existing
    /// entries, so repeated calls on language change replace texts rather than fail on duplicates.
    /// Several tags deliberately share a key, such as all registration errors using the
    /// RegisterError title, or HandsPurchase and BirthdayPresent reusing Hands30. Any tag later
    /// passed to a tag-based overload needs an entry in both dictionaries.
    /// </summary>
    private void LocalizatePopups()
    {
        //Titles
        textTitle[TextTag.activatemail] = LocalizationManager.instance.GetTextValue("popup.Title.ActivateMail"); 
        textTitle[TextTag.internetbroken] = LocalizationManager.instance.GetTextValue("popup.Title.InternetBroken"); 
        textTitle[TextTag.pendingupload] = LocalizationManager.instance.GetTextValue("popup.Title.PendingUpload"); 
        textTitle[TextTag.genericerror] = LocalizationManager.instance.GetTextValue("popup.Title.GenericError"); 
        textTitle[TextTag.offlinemode] = LocalizationManager.instance.GetTextValue("popup.Title.OfflineMode"); 
        textTitle[TextTag.forgotpass] = LocalizationManager.instance.GetTextValue("popup.Title.ForgotPass"); 
        textTitle[TextTag.forgotpasssend] = LocalizationManager.instance.GetTextValue("popup.Title.ForgotPassEnd");
        textTitle[TextTag.definesystem] = LocalizationManager.instance.GetTextValue("popup.Title.DefineSystem"); 
        textTitle[TextTag.savesystem] = LocalizationManager.instance.GetTextValue("popup.Title.SaveSystem"); 
        textTitle[TextTag.savedsystem] = LocalizationManager.instance.GetTextValue("popup.Title.SavedSystem"); 
        textTitle[TextTag.pleaseupdate] = LocalizationManager.instance.GetTextValue("popup.Title.PleaseUpdate"); 
        textTitle[TextTag.hands30] = LocalizationManager.instance.GetTextValue("popup.Title.Hands30");
        textTitle[TextTag.HandsPurchase] = LocalizationManager.instance.GetTextValue("popup.Title.Hands30");
        textTitle[TextTag.BirthdayPresent] = LocalizationManager.instance.GetTextValue("popup.Title.Hands30");
        textTitle[TextTag.fewhands] = LocalizationManager.instance.GetTextValue("popup.Title.FewHands"); 
        textTitle[TextTag.serverdown] = LocalizationManager.instance.GetTextValue("popup.Title.ServerDown"); 
        textTitle[TextTag.BlitzCurrentHigh] = LocalizationManager.instance.GetTextValue("popup.Title.BlitzCurrentHigh"); 
        textTitle[TextTag.LeagueCurrentLeader] = LocalizationManager.instance.GetTextValue("popup.Title.LeagueCurrentLeader"); 
        textTitle[TextTag.AcceptTerms] = LocalizationManager.instance.GetTextValue("popup.Title.AcceptTerms");
        textTitle[TextTag.WrongUser] = LocalizationManager.instance.GetTextValue("popup.Title.WrongUser");
        textTitle[TextTag.WrongPassword] = LocalizationManager.instance.GetTextValue("popup.Title.WrongPassword");
        textTitle[TextTag.ForceUpdate] = LocalizationManager.instance.GetTextValue("popup.Title.ForceUpdate");
        textTitle[TextTag.EmailUnavailable] = LocalizationManager.instance.GetTextValue("popup.Title.RegisterError");
        textTitle[TextTag.NameTooLong] = LocalizationManager.instance.GetTextValue("popup.Title.RegisterError");
        textTitle[TextTag.NickUnavailable] = LocalizationManager.instance.GetTextValue("popup.Title.RegisterError");
        textTitle[TextTag.NickAlphanumeric] = LocalizationManager.instance.GetTextValue("popup.Title.RegisterError");
        textTitle[TextTag.PasswordTooShort] = LocalizationManager.instance.GetTextValue("popup.Title.RegisterError");
        textTitle[TextTag.PasswordTooLong] = LocalizationManager.instance.GetTextValue("popup.Title.RegisterError");
        textTitle[TextTag.PasswordFormat] = LocalizationManager.instance.GetTextValue("popup.Title.RegisterError");
        textTitle[TextTag.Errorlogin] = LocalizationManager.instance.GetTextValue("popup.Title.Errorlogin");
        textTitle[TextTag.NotHands] = LocalizationManager.instance.GetTextValue("popup.Title.NotHands");
        textTitle[TextTag.InviteFriend] = LocalizationManager.instance.GetTextValue("share.InviteTitle");
        textTitle[TextTag.CommentReportOk] = LocalizationManager.instance.GetTextValue("popup.Title.CommentReportOk");
        textTitle[TextTag.CommentReportError] = LocalizationManager.instance.GetTextValue("popup.Title.CommentReportError");
        textTitle[TextTag.CommentReportExist] = LocalizationManager.instance.GetTextValue("popup.Title.CommentReportExist");
        textTitle[TextTag.CommentDeleteOk] = LocalizationManager.instance.GetTextValue("popup.Title.CommentDeleteOk");
        textTitle[TextTag.CommentDeleteError] = LocalizationManager.instance.GetTextValue("popup.Title.CommentDeleteError");
        textTitle[TextTag.PromoCodeSuccess] = LocalizationManager.instance.GetTextValue("popup.Title.CodeSuccess");
        textTitle[TextTag.PromoCodeFinished] = LocalizationManager.instance.GetTextValue("popup.Title.AcceptTerms");
        textTitle[TextTag.PromoCodeEarly] = LocalizationManager.instance.GetTextValue("popup.Title.DefineSystem");
        textTitle[TextTag.PromoCodeUsed] = LocalizationManager.instance.GetTextValue("popup.Title.AcceptTerms");
        textTitle[TextTag.PromoCodeUsedByYou] = LocalizationManager.instance.GetTextValue("popup.Title.ActivateMail"); 
        textTitle[TextTag.PromoCodeInvalid] = LocalizationManager.instance.GetTextValue("popup.Title.AcceptTerms");
        textTitle[TextTag.PromoCodeError] = LocalizationManager.instance.GetTextValue("popup.Title.AcceptTerms");
        textTitle[TextTag.Unfollow] = LocalizationManager.instance.GetTextValue("popup.Title.Unfollow");
        textTitle[TextTag.QuitApplication] = LocalizationManager.instance.GetTextValue("popup.Title.OfflineMode");

        //Bodies
        textBody[TextTag.activatemail] = LocalizationManager.instance.GetTextValue("popup.Body.ActivateMail"); 
		textBody[TextTag.internetbroken] = LocalizationManager.instance.GetTextValue("popup.Body.InternetBroken"); 
		textBody[TextTag.pendingupload] = LocalizationManager.instance.GetTextValue("popup.Body.PendingUpload"); 
		textBody[TextTag.genericerror] = LocalizationManager.instance.GetTextValue("popup.Body.GenericError"); 
		textBody[TextTag.offlinemode] = LocalizationManager.instance.GetTextValue("popup.Body.OfflineMode"); 
		textBody[TextTag.forgotpass] = LocalizationManager.instance.GetTextValue("popup.Body.ForgotPass"); 
		textBody[TextTag.forgotpasssend] = LocalizationManager.instance.GetTextValue("popup.Body.ForgotPassEnd");
		textBody[TextTag.definesystem] = LocalizationManager.instance.GetTextValue("popup.Body.DefineSystem"); 
		textBody[TextTag.savesystem] = LocalizationManager.instance.GetTextValue("popup.Body.SaveSystem"); 
		textBody[TextTag.savedsystem] = LocalizationManager.instance.GetTextValue("popup.Body.SavedSystem"); 
		textBody[TextTag.pleaseupdate] = LocalizationManager.instance.GetTextValue("popup.Body.PleaseUpdate"); 
		textBody[TextTag.hands30] = LocalizationManager.instance.GetTextValue("popup.Body.Hands30");
        textBody[TextTag.HandsPurchase] = LocalizationManager.instance.GetTextValue("popup.Body.Hands30");
        textBody[TextTag.BirthdayPresent] = LocalizationManager.instance.GetTextValue("popup.Body.Hands30");
		textBody[TextTag.fewhands] = LocalizationManager.instance.GetTextValue("popup.Body.FewHands"); 
		textBody[TextTag.serverdown] = LocalizationManager.instance.GetTextValue("popup.Body.ServerDown"); 
		textBody[TextTag.BlitzCurrentHigh] = LocalizationManager.instance.GetTextValue("popup.Body.BlitzCurrentHigh"); 
		textBody[TextTag.LeagueCurrentLeader] = LocalizationManager.instance.GetTextValue("popup.Body.LeagueCurrentLeader"); 
        textBody[TextTag.AcceptTerms] = LocalizationManager.instance.GetTextValue("popup.Body.AcceptTerms");
        textBody[TextTag.WrongUser] = LocalizationManager.instance.GetTextValue("popup.Body.WrongUser");
        textBody[TextTag.WrongPassword] = LocalizationManager.instance.GetTextValue("popup.Body.WrongPassword");
        textBody[TextTag.ForceUpdate] = LocalizationManager.instance.GetTextValue("popup.Body.ForceUpdate");
        textBody[TextTag.EmailUnavailable] = LocalizationManager.instance.GetTextValue("popup.Body.EmailUnavailable");
        textBody[TextTag.NameTooLong] = LocalizationManager.instance.GetTextValue("popup.Body.NameTooLong");
        textBody[TextTag.NickUnavailable] = LocalizationManager.instance.GetTextValue("popup.Body.NickUnavailable");
        textBody[TextTag.NickAlphanumeric] = LocalizationManager.instance.GetTextValue("popup.Body.NickAlphanumeric");
        textBody[TextTag.PasswordTooShort] = LocalizationManager.instance.GetTextValue("popup.Body.PasswordTooShort");
        textBody[TextTag.PasswordTooLong] = LocalizationManager.instance.GetTextValue("popup.Body.PasswordTooLong");
        textBody[TextTag.PasswordFormat] = LocalizationManager.instance.GetTextValue("popup.Body.PasswordFormat");
        textBody[TextTag.Errorlogin] = LocalizationManager.instance.GetTextValue("popup.Body.Errorlogin");
        textBody[TextTag.NotHands] = LocalizationManager.instance.GetTextValue("popup.Body.NotHands");
        textBody[TextTag.InviteFriend] = LocalizationManager.instance.GetTextValue("share.inviteFriend");
        textBody[TextTag.CommentReportOk] = LocalizationManager.instance.GetTextValue("popup.Body.CommentReportOk");
        textBody[TextTag.CommentReportError] = LocalizationManager.instance.GetTextValue("popup.Body.CommentReportError");
        textBody[TextTag.CommentReportExist] = LocalizationManager.instance.GetTextValue("popup.Body.CommentReportExist");
        textBody[TextTag.CommentDeleteOk] = LocalizationManager.instance.GetTextValue("popup.Body.CommentDeleteOk");
        textBody[TextTag.CommentDeleteError] = LocalizationManager.instance.GetTextValue("popup.Body.CommentDeleteError");
        textBody[TextTag.PromoCodeSuccess] = LocalizationManager.instance.GetTextValue("popup.Body.CodeSuccess");
        textBody[TextTag.PromoCodeFinished] = LocalizationManager.instance.GetTextValue("popup.Body.CodeFinished");
        textBody[TextTag.PromoCodeEarly] = LocalizationManager.instance.GetTextValue("popup.Body.CodeEarly");
        textBody[TextTag.PromoCodeUsed] = LocalizationManager.instance.GetTextValue("popup.Body.CodeUsed");
        textBody[TextTag.PromoCodeUsedByYou] = LocalizationManager.instance.GetTextValue("popup.Body.CodeUsedYou");
        textBody[TextTag.PromoCodeInvalid] = LocalizationManager.instance.GetTextValue("popup.Body.CodeInvalid");
        textBody[TextTag.PromoCodeError] = LocalizationManager.instance.GetTextValue("popup.Title.GenericError");
        textBody[TextTag.Unfollow] = LocalizationManager.instance.GetTextValue("popup.Body.Unfollow");
        textBody[TextTag.QuitApplication] = LocalizationManager.instance.GetTextValue("popup.Body.QuitApplication");
    }

	/// <summary>
	/// Loads a sprite by its Resources path and assigns it to the Image; if the load returns null,
	/// the Image keeps its current sprite and the miss is logged.
	/// </summary>
	void setSprite(Image sp, string pathfull)
	{
		var implay = Resources.Load<Sprite>(pathfull);
		if (implay != null)
		{
			sp.sprite = implay;
		}
		else
		{
			ZentaRa.Debug.Log("Sprite not found", this);
		}
	}
	
	//Muestra un objeto de carga (loading)
	public void ShowLoading(LoadingSize _size = LoadingSize.Normal, LoadingColor _color = LoadingColor.White, bool _hasBackground = true)
	{
        // Instantiated only once; later calls reuse the same canvas and just re-run InitLoading
        // with the new size, color and background.
        if (loading == null) {
            loading = Instantiate(Resources.Load(Paths.prefabsFolder + "Popup/LoadingCanvas")) as GameObject;
        }
        loading.GetComponent<LoadingLogic>().InitLoading(_size, _color, _hasBackground);
	}
	
	//Esconde objeto de carga (loading)
	public void HideLoading()
	{
        // Show methods call this before instantiating a popup so that the loading overlay and a
        // popup are not on screen together.
        if (loading != null) {
            GameObject.Destroy(loading);
            loading = null;
        }
	}
	
	/// <summary>
	/// Closes whatever popup is tracked: it reopens the gate, resets the type to None, settles a
	/// pending notification and destroys the root. It is safe when no popup exists, because the
	/// destroy step is skipped on null.
	/// </summary>
	public void hidePopUp()
	{
		existsPopup = false;
		actualPopupType = PopupType.None;
		if (notification) {
			NotificationsFullScreenManager.Manager.markAsReadLast ();
			notification = false;
		}
        if (actualPopup != null) {
            GameObject.Destroy(actualPopup);
            actualPopup = null;
        }
	}

    /// <summary>
    /// Toggles the Button on the popup root, which receives taps on the popup itself; when not
    /// interactable, those taps are ignored. It dereferences actualPopup, so it must follow the
    /// instantiate.
    /// </summary>
    private void ActivateCloseButton(bool _activate) {
        actualPopup.GetComponent<Button>().interactable = _activate;
    }

    #endregion //Private methods

    #region Public Methods

    /// <summary>
    /// Confirmation before quitting: yes calls Application.Quit, and no passes hidePopUp itself as
    /// the callback that closes the popup. The cached QuitApplication texts must be loaded.
    /// </summary>
    public void ShowPopupQuitApplication() {
        showPopupYesNo(TextTag.QuitApplication, PopupCharacter.bandit, () => {
            Application.Quit();
        }
        , hidePopUp);
    }

    /// <summary>
    /// Reads its texts straight from LocalizationManager instead of the caches, so it works even
    /// before LoadLanguage has run.
    /// </summary>
    public void showPopupForgotPass() {
        if (!existsPopup) {
            HideLoading();
            existsPopup = true;
            actualPopupType = PopupType.ForgotPass;
            actualPopup = Instantiate(Resources.Load(Paths.prefabsFolder + "Popup/PopupCanvas")) as GameObject;
            ActivateCloseButton(true);
            actualPopup.GetComponent<PopupLogic>().InitPopup(actualPopupType, LocalizationManager.instance.GetTextValue("popup.Title.ForgotPass"), LocalizationManager.instance.GetTextValue("popup.Body.ForgotPass"), PopupCharacter.scientist);
        }
    }

    /// <summary>
    /// Unlike the other fixed popups, this one uses the cached InviteFriend texts, so the caches
    /// must be filled.
    /// </summary>
    public void showPopupInviteFriend() {
        if (!existsPopup) {
            HideLoading();
            existsPopup = true;
            actualPopupType = PopupType.InviteFriend;
            actualPopup = Instantiate(Resources.Load(Paths.prefabsFolder + "Popup/PopupCanvas")) as GameObject;
            ActivateCloseButton(true);
            actualPopup.GetComponent<PopupLogic>().InitPopup(actualPopupType, textTitle[TextTag.InviteFriend], textBody[TextTag.InviteFriend], PopupCharacter.scientist);
        }
    }

    public void showPopupSaveSystem()
    {
        if (!existsPopup)
        {
            HideLoading();
            existsPopup = true;
            actualPopupType = PopupType.SaveSystem;
            actualPopup = Instantiate(Resources.Load(Paths.prefabsFolder + "Popup/PopupCanvas")) as GameObject;
            ActivateCloseButton(true);
            actualPopup.GetComponent<PopupLogic>().InitPopup(actualPopupType, LocalizationManager.instance.GetTextValue("popup.Title.SaveSystem"), LocalizationManager.instance.GetTextValue("popup.Body.SaveSystem"), PopupCharacter.scientist);
        }
    }

    /// <summary>
    /// The CommentReport keys are not part of the caches, so the texts are fetched directly each
    /// time.
    /// </summary>
    public void showPopupErrorReport()
    {
        if (!existsPopup)
        {
            HideLoading();
            existsPopup = true;
            actualPopupType = PopupType.ErrorReport;
            actualPopup = Instantiate(Resources.Load(Paths.prefabsFolder + "Popup/PopupCanvas")) as GameObject;
            ActivateCloseButton(true);
            actualPopup.GetComponent<PopupLogic>().InitPopup(actualPopupType, LocalizationManager.instance.GetTextValue("popup.Title.CommentReport"), LocalizationManager.instance.GetTextValue("popup.Body.CommentReport"), PopupCharacter.scientist);
        }
    }

    /// <summary>
    /// Entry point of a chain of three overloads: this tag version looks up both cached strings,
    /// the string version adds the default YesNo type, and the typed version does the work. For
    /// example, QuitApplication resolves to its cached title and body and ends in the typed
    /// overload with PopupType.YesNo.
    /// </summary>
    public void showPopupYesNo(TextTag tag, PopupCharacter _character, execute codeYes, execute codeNo)
    {
        showPopupYesNo(textTitle[tag], textBody[tag], _character, codeYes, codeNo);
    }

    public void showPopupYesNo(string _title, string _text, PopupCharacter _character, execute codeYes, execute codeNo, PopupType _popupType = PopupType.YesNo)
    {
        showPopupYesNo(_popupType, _title, _text, _character, codeYes, codeNo);
    }

    /// <summary>
    /// Core yes/no builder; both callbacks go to PopupLogic, and the close action slot stays null.
    /// </summary>
    public void showPopupYesNo(PopupType _popupType, string _title, string _text, PopupCharacter _character, execute codeYes, execute codeNo)
    {
        if (!existsPopup)
        {
            HideLoading();
            existsPopup = true;
            actualPopupType = _popupType;
            actualPopup = Instantiate(Resources.Load(Paths.prefabsFolder + "Popup/PopupCanvas")) as GameObject;
            //En los claim en automatico no se puede cerrar el popup
            if (actualPopupType != PopupType.AutoClaim)
            {
                ActivateCloseButton(true);
            }
            else
            {
                ActivateCloseButton(false);
            }

            actualPopup.GetComponent<PopupLogic>().InitPopup(actualPopupType, _title, _text, _character, null, codeYes, codeNo);
        }
    }

    /// <summary>
    /// Each key of _customBtns is a string array describing one button and its value is that
    /// button's action. In the update popup the array holds a sprite resource path followed by the
    /// label.
    /// </summary>
    public void showPopupCustomButtons(string _title, string _text, PopupCharacter _character, Dictionary<string[], execute> _customBtns) {
        showPopupCustomButtons(_title, _text, _character, PopupType.CustomButtons, _customBtns);
    }

    /// <summary>
    /// Base of the custom-button overloads. The popupType parameter decides the close lock and goes
    /// to PopupLogic with the button dictionary, while the yes/no and close slots stay null.
    /// </summary>
    public void showPopupCustomButtons(string _title, string _text, PopupCharacter _character, PopupType actualPopupType, Dictionary<string[], execute> _customBtns) {
        if (!existsPopup) {
            HideLoading();
            existsPopup = true;
            actualPopup = Instantiate(Resources.Load(Paths.prefabsFolder + "Popup/PopupCanvas")) as GameObject;
            // AutoClaim and Reconnect popups lock the root button so they cannot be dismissed by a
            // tap; all other types allow it.
            if (actualPopupType == PopupType.AutoClaim || actualPopupType == PopupType.Reconnect) {
                ActivateCloseButton(false);
            } else {
                ActivateCloseButton(true);
            }
            actualPopup.GetComponent<PopupLogic>().InitPopup(actualPopupType, _title, _text, _character, null, null, null, _customBtns);
        }
    }

    /// <summary>
    /// Keeps the given popup type and falls back to the scientist character.
    /// </summary>
    public void showPopupCustomButtons(string _title, string _text, PopupType popupType, Dictionary<string[], execute> _customBtns) {
        showPopupCustomButtons(_title, _text, PopupCharacter.scientist, popupType, _customBtns);
    }

    /// <summary>
    /// Goes through the character overload, so the type becomes PopupType.CustomButtons with the
    /// scientist character.
    /// </summary>
    public void showPopupCustomButtons(string _title, string _text, Dictionary<string[], execute> _customBtns) {
        showPopupCustomButtons(_title, _text, PopupCharacter.scientist, _customBtns);
    }

    public void showPopupCustomButtons(TextTag tag, PopupCharacter _character, Dictionary<string[], execute> _customBtns) {
        showPopupCustomButtons(textTitle[tag], textBody[tag], _character, _customBtns);
    }
    
    /// <summary>
    /// Raises the notification flag so that the hidePopUp closing this popup marks the last
    /// notification read; the popup itself is an ordinary Normal popup built from cached texts.
    /// </summary>
    public void showPopupNotification(TextTag tag, PopupCharacter _character) {
		notification = true;
        showPopupNormal(textTitle[tag], textBody[tag], _character);
    }
    
    /// <summary>
    /// Maps server error kinds to cached texts. Only GeneralError and unlisted kinds offer the error
    /// report.
    /// </summary>
    private void showServerPopup(ServerException se)
    {
        switch (se.ExceptionType)
        {
            case ExceptionEnum.EmailUnavailable:
                showPopupNormal(TextTag.EmailUnavailable, PopupCharacter.bandit); break;
            case ExceptionEnum.GeneralError:
                showPopupNormal(TextTag.genericerror, PopupCharacter.bandit); showReportError(); break;
            case ExceptionEnum.NicknameUnavailable:
                showPopupNormal(TextTag.NickUnavailable, PopupCharacter.bandit); break;
            case ExceptionEnum.NicknameNotAlphanumeric:
                showPopupNormal(TextTag.NickAlphanumeric, PopupCharacter.bandit); break;
            case ExceptionEnum.PasswordTooShort:
                showPopupNormal(TextTag.PasswordTooShort, PopupCharacter.bandit); break;
            case ExceptionEnum.PasswordTooLong:
                showPopupNormal(TextTag.PasswordTooLong, PopupCharacter.bandit); break;
            case ExceptionEnum.PasswordFormatError:
                showPopupNormal(TextTag.PasswordFormat, PopupCharacter.bandit); break;
            case ExceptionEnum.WrongPassword:
                showPopupNormal(TextTag.WrongPassword, PopupCharacter.bandit); break;
            case ExceptionEnum.ValidateAccount:
                showPopupNormal(TextTag.activatemail, PopupCharacter.bandit); break;
            case ExceptionEnum.UserNotFound:
                showPopupNormal(TextTag.Errorlogin, PopupCharacter.bandit); break;
            case ExceptionEnum.UnauthorizedClient:
                showPopupNormal(TextTag.Errorlogin, PopupCharacter.bandit); break;
            case ExceptionEnum.FBTokenInvalid:
                showPopupNormal(TextTag.Errorlogin, PopupCharacter.bandit); break;
            case ExceptionEnum.UnacceptableAppVersion:
                // Version rejection gets a single custom button: the key array carries the update
                // button sprite path and the upper-cased localized label, and its action opens the
                // update page in the browser. It passes no popup type, so it becomes a
                // CustomButtons popup with a tappable root.
                showPopupCustomButtons(TextTag.ForceUpdate, PopupCharacter.bandit, new Dictionary<string[], execute>() { { new string[] { "Sprites/Common/Popups/imgUpdateBtn", LocalizationManager.instance.GetTextValue("popup.Body.UpdateButton").ToUpper() }, () => { Application.OpenURL("http://app-download.example/update"); } } }); break;
            case ExceptionEnum.NotEnoughHands:
                // The close callback loads the purchase scene, looking up its name in
                // Scenes.SceneData.
                showPopupNormal(TextTag.NotHands, PopupCharacter.bandit, () => {
                    Application.LoadLevel(Scenes.SceneData[SceneBridge.Purchase].Name);
                });break;
            default:
                showPopupNormal(TextTag.genericerror, PopupCharacter.scientist); showReportError(); break;
        }
    }
    
    /// <summary>
    /// Base for every Normal popup. The close callback goes to PopupLogic in the close slot, and
    /// the actualPopupType field is set to Normal.
    /// </summary>
    public void showPopupNormal(PopupType _popupType, string _title, string _body, PopupCharacter _character, execute _executeOnClose)
    {
        if (!existsPopup)
        {
            HideLoading();
            existsPopup = true;
            actualPopupType = PopupType.Normal;
            actualPopup = Instantiate(Resources.Load(Paths.prefabsFolder + "Popup/PopupCanvas")) as GameObject;
            ActivateCloseButton(true);
            actualPopup.GetComponent<PopupLogic>().InitPopup(actualPopupType, _title, _body, _character, _executeOnClose);
        }
    }

    /// <summary>
    /// The cached title and body for the tag are looked up here, and both must exist. No close
    /// callback is attached.
    /// </summary>
    public void showPopupNormal(TextTag _tag, PopupCharacter _iconBot)
    {
        showPopupNormal(PopupType.Normal, textTitle[_tag], textBody[_tag], _iconBot, null);
    }

    public void showPopupNormal(TextTag _tag, PopupCharacter _iconBot, execute _executeOnClose)
    {
        showPopupNormal(PopupType.Normal, textTitle[_tag], textBody[_tag], _iconBot, _executeOnClose);
    }

    public void showPopupNormal(string _title, string _body, PopupCharacter _iconBot)
    {
        showPopupNormal(PopupType.Normal, _title, _body, _iconBot, null);
    }
	
    public void showPopupNormal(string _title, string _body, PopupCharacter _iconBot, execute _executeOnClose)
    {
        showPopupNormal(PopupType.Normal, _title, _body, _iconBot, _executeOnClose);
    }

    /// <summary>
    /// Rethrows the exception inside a local try so the catch clauses sort it by type. Their order
    /// matters, because the final catch(Exception) would take any type listed after it.
    /// ServerException goes to the per-kind mapping, network-related types show the internet popup,
    /// and anything else shows the generic error with a report button. A null argument makes throw
    /// raise NullReferenceException, which lands in the generic branch.
    /// </summary>
    public void showPopupNormal(Exception e)
    {
		// Stored on the singleton rather than on this, so LastException reports it whichever
		// reference made the call.
		Instance.lastException = e;
        try
        {
            throw e;
        }
        catch (ServerException se)
        {
            showServerPopup(se);
        }
        catch (SocketException)
        {
            showPopupNormal(TextTag.internetbroken, PopupCharacter.scientist);
        }
        catch (WebException ite)
        {
            if(ite.Message.Contains("INTERNAL SERVER"))
            {
                showPopupNormal(TextTag.internetbroken, PopupCharacter.scientist);
            }
            else if (ite.Message.Contains("404"))
            {
                showPopupNormal(TextTag.internetbroken, PopupCharacter.scientist);
            }
            else
            {
                showPopupNormal(TextTag.internetbroken, PopupCharacter.scientist);
            }
        }
        catch (InternetException)
        {
            showPopupNormal(TextTag.internetbroken, PopupCharacter.scientist);
        }
        catch (Exception)
        {
            showPopupNormal(TextTag.genericerror, PopupCharacter.scientist);
            showReportError();
        }
    }
    
    /// <summary>
    /// Switches on the send-report option of the current popup through PopupLogic. It needs
    /// actualPopup to be set and to carry a PopupLogic component.
    /// </summary>
    private void showReportError()
    {
        actualPopup.GetComponent<PopupLogic>().ShowSendReport(true);
    }
    		
    /// <summary>
    /// Slides the contract panel in from below the screen. It starts at y = -1.5 times the screen
    /// width in pixels (a 1080 px width gives -1620) and tweens to zero in 0.4 s. Without a close
    /// callback, no tap listener is added here. With one, a tap plays the sound, shows the loading
    /// overlay, slides the panel back out and invokes the callback once the tween completes.
    /// Nothing here destroys the popup after the slide-out; that still takes hidePopUp.
    /// </summary>
    public void showPopupContract(Contract _contract, Position _declarer, bool _vulnerability, bool _inverted, execute _executeOnClose) {
        if (!existsPopup) {
            HideLoading();
            existsPopup = true;
            actualPopup = Instantiate(Resources.Load(Paths.prefabsFolder + "Popup/PopupContractClean")) as GameObject;
            
            // The same prefab holds both the full and the mini panel; only the one activated here
            // becomes visible.
            var contractGO = actualPopup.transform.Find("Contract");
            var contractRT = contractGO.GetComponent <RectTransform>();            
            contractRT.anchoredPosition = new Vector2(0, -ResolutionManager.Instance.ScreenSizePx.x * 1.5f);            
            
            contractGO.gameObject.SetActive(true);
            setDataContract(contractGO, _contract, getName(_declarer), _vulnerability);
            if (_executeOnClose != null) {
                actualPopup.GetComponent<Button>().onClick.AddListener(() => {
                    SoundManager.Instance.PlaySound(Sound.Tap);
                    Instance.ShowLoading();
                    contractRT.DOAnchorPos(new Vector2(0, -ResolutionManager.Instance.ScreenSizePx.x * 1.5f), 0.4f).OnComplete(() =>
                    {
                        _executeOnClose();
                    });
                });
            }
            contractRT.DOAnchorPos(Vector2.zero, 0.4f);
        }
    }

    /// <summary>
    /// Mini variant of the contract banner, with the same slide-in, tap handling and tween timing,
    /// but showing only the suit sprite and the partial or game label.
    /// </summary>
    public void showPopupContractMini(Contract _contract, execute _executeOnClose) {
        if (!existsPopup) {
            HideLoading();
            existsPopup = true;
            actualPopup = Instantiate(Resources.Load(Paths.prefabsFolder + "Popup/PopupContractClean")) as GameObject;

            var contractMiniGO = actualPopup.transform.Find("ContractMini");
            var contractMiniRT = contractMiniGO.GetComponent<RectTransform>();
            contractMiniRT.anchoredPosition = new Vector2(0, -ResolutionManager.Instance.ScreenSizePx.x * 1.5f);

            contractMiniGO.gameObject.SetActive(true);
            setDataContractMini(contractMiniGO, _contract);
            if (_executeOnClose != null) {
                actualPopup.GetComponent<Button>().onClick.AddListener(() => {
                    SoundManager.Instance.PlaySound(Sound.Tap);
                    Instance.ShowLoading();
                    contractMiniRT.DOAnchorPos(new Vector2(0, -ResolutionManager.Instance.ScreenSizePx.x * 1.5f), 0.4f).OnComplete(() =>
                    {
                        _executeOnClose();
                    });
                });
            }
            contractMiniRT.DOAnchorPos(Vector2.zero, 0.4f);
        }
    }

    /// <summary>
    /// A pass shows the word PASS in the pass color at a reduced font scale. A bid shows its level
    /// followed by inline TextMeshPro sprite tags for the suit, then for double and redouble if
    /// present. For example, a doubled level-4 bid renders as "4", then the suit sprite, then the
    /// double sprite, at font scale 1.2; the same bid undoubled uses 1.5. The declarer label is
    /// filled only for bids.
    /// </summary>
    private void setDataContract(Transform _contractGO, Contract _contract, string _declarer, bool _vulnerability)
    {
        var declarer = _contractGO.Find("contractText").GetComponent<TextMeshProUGUI>();
        if (_contract.isPass())
        {
            declarer.GetComponent<RectTransform>().anchorMin = new Vector2(0.1f, 0.2f);
            declarer.text = "PASS";
            declarer.color = Colors.bidcardSpecialBackgroundColors[Special.PASS];
            declarer.GetComponent<FontSize>().AlterFontSize(1.2f);
        }
        else
        {
            var value = _contract.getValueContract();
            var suit = _contract.getSuit();
            declarer.text = value.ToString() + "<sprite=" + Tools.Atlas.BidSuitToAtlasId(suit) + ">";
            declarer.color = Colors.bidSuitColors[suit];
            bool hasModif = false;
            if (_contract.isDouble())
            {
                declarer.text += "<sprite=" + Tools.Atlas.DoubleToAtlasId() + ">";
                hasModif = true;
            }
            if (_contract.isReDouble())
            {
                declarer.text += "<sprite=" + Tools.Atlas.RedoubleToAtlasId() + ">";
                hasModif = true;
            }
            declarer.GetComponent<FontSize>().AlterFontSize(hasModif ? 1.2f : 1.5f);

            // FindChild is the older Transform lookup; like Find, it searches direct children by
            // name.
            var contract = _contractGO.FindChild("contractDeclarerText").GetComponent<TextMeshProUGUI>();
            contract.text = _declarer;
            setColorVulnerability(contract, false);
        }
    }

    /// <summary>
    /// Shows only the suit sprite, using the atlas variant flagged true when the level is 1, and a
    /// mode label.
    /// </summary>
    private void setDataContractMini(Transform _contractGO, Contract _contract) {        
        var value = _contract.getValueContract();
        var suit = _contract.getSuit();
        var textComp = _contractGO.Find("contractText").GetComponent<TextMeshProUGUI>();
        textComp.text = "<sprite=" + (value == 1 ? Tools.Atlas.BidSuitMiniToAtlasId(suit, true) : Tools.Atlas.BidSuitMiniToAtlasId(suit)) + ">";
        textComp.GetComponent<FontSize>().AlterFontSize(2f);

        var declarer = _contractGO.FindChild("contractModeText").GetComponent<TextMeshProUGUI>();
        // The level plus six is the number of tricks the contract needs. Below nine it is labelled
        // Partial, so levels 1 and 2 (7 and 8 tricks) are partial and level 3 upward (9 or more)
        // is game.
        if (value + 6 < 9)
        {
            LocalizationManager.SetTraslationUpper(declarer, "general.Partial");
        }
        else
        {
            LocalizationManager.SetTraslationUpper(declarer, "general.Game");
        }
        setColorVulnerability(declarer, false);
    }

    /// <summary>
    /// Looks up the text color in the vulnerability color map, keyed by the bool itself.
    /// </summary>
    private void setColorVulnerability(TextMeshProUGUI declarer, bool vulnerability)
    {
        declarer.color = GameUtils.Values.vulnerabilityColors[vulnerability];
    }

    /// <summary>
    /// Builds the name of a child object from the contract's state and returns it: "PopContract",
    /// then "Pass" for a pass, "X" when doubled or redoubled, and "I" when inverted. For example, a
    /// doubled, inverted contract gives "PopContractXI". Find returns null when no child has that
    /// name, and then .gameObject throws.
    /// </summary>
    private GameObject getContractGO(GameObject popup, Contract contract, bool inverted)
    {
        var go = "PopContract";
        if (contract.isPass())
        {
            go += "Pass";
        }
        if (contract.isDouble() || contract.isReDouble())
        {
            go += "X";
        }
        if (inverted)
        {
            go += "I";
        }
        return popup.transform.Find(go).gameObject;
    }

    /// <summary>
    /// Returns an upper-cased localized seat label for each of the four seats and an empty string
    /// for any other Position value.
    /// </summary>
    private string getName(Position p)
    {
        switch (p)
        {
            case Position.N: return LocalizationManager.instance.GetTextValue("bid.South").ToUpper();
            case Position.S: return LocalizationManager.instance.GetTextValue("bid.North").ToUpper();
            case Position.W: return LocalizationManager.instance.GetTextValue("bid.East").ToUpper();
            case Position.E: return LocalizationManager.instance.GetTextValue("bid.West").ToUpper();
            default: return string.Empty;
        }
    }

    /// <summary>
    /// Thin wrapper that forces PopupType.AutoClaim, so the popup root cannot be tapped away.
    /// </summary>
    public void ShowPopupAutoClaim(string _title, string _text, PopupCharacter _character, execute codeYes, execute codeNo) {
        showPopupYesNo(PopupType.AutoClaim, _title, _text, _character, codeYes, codeNo);
    }

    /// <summary>
    /// Uses its own prefab and logic component, which receives the surrender action, the claim
    /// callback and the close callback. The root button's interactability is not touched here.
    /// </summary>
    public void ShowPopupClaim(execute executeSurrender, codeClaim claim, execute onClose)
    {
        if (!existsPopup)
        {
            HideLoading();
            existsPopup = true;
            actualPopupType = PopupType.SurrenderClaim;
            actualPopup = Instantiate(Resources.Load(Paths.prefabsFolder + "Popup/PopupSurrenderClaim")) as GameObject;
            actualPopup.GetComponent<PopupSurrenderClaimLogic>().InitPopup(executeSurrender, claim, onClose);
        }
    }

    

    #region Profile

	/// <summary>
	/// Builds the profile popup without hiding the loading overlay. It is deactivated before
	/// popupProfileManager.getInfoUser receives the user id, the popup root and the optional
	/// image-change callback; nothing in this method reactivates it.
	/// </summary>
	public void showPopupProfile(int idUser, execute changeImage = null)
	{
		if (!existsPopup)
		{
			existsPopup = true;
			actualPopupType = PopupType.Profile;
			actualPopup = Instantiate(Resources.Load(Paths.prefabsFolder + "Popup/PopupProfile")) as GameObject;
			// Tapping the root reopens the gate and destroys the popup directly, without going
			// through hidePopUp.
			actualPopup.GetComponent<Button>().onClick.AddListener(() =>
				{
					existsPopup = false;
					Destroy(actualPopup);
				});
			popupProfileManager aux = actualPopup.transform.Find("PopupHolder").GetComponent<popupProfileManager>();
			actualPopup.SetActive (false);
			aux.getInfoUser (idUser, actualPopup, changeImage);
		}
	}

    #endregion

    #region Promotional Codes Methods

    /// <summary>
    /// Uses the cached success title with a caller-supplied message as the body; _onClose runs when
    /// the popup closes.
    /// </summary>
    public void showPopupCodeSuccess(string _message, execute _onClose) {
        showPopupNormal(textTitle[TextTag.PromoCodeSuccess], _message, PopupCharacter.bandit, _onClose);
    }

    public void showPopupCodeEarly() {
        showPopupNormal(TextTag.PromoCodeEarly, PopupCharacter.scientist);
    }

    public void showPopupCodeFinished() {
        showPopupNormal(TextTag.PromoCodeFinished, PopupCharacter.scientist);
    }

    public void showPopupCodeUsed() {
        showPopupNormal(TextTag.PromoCodeUsed, PopupCharacter.scientist);
    }

    /// <summary>
    /// Appends the use date, formatted with the current culture's short date pattern ("d"), to the
    /// cached body after a space.
    /// </summary>
    public void showPopupCodeUsedYou(DateTime _usedOnDate) {
        showPopupNormal(textTitle[TextTag.PromoCodeUsedByYou], textBody[TextTag.PromoCodeUsedByYou] + " " + _usedOnDate.ToString("d"), PopupCharacter.scientist);
    }

    public void showPopupCodeInvalid() {
        showPopupNormal(TextTag.PromoCodeInvalid, PopupCharacter.scientist);
    }

    public void showPopupCodeError() {
        showPopupNormal(TextTag.PromoCodeError, PopupCharacter.scientist);
    }

    #endregion
    #endregion Public Methods

    #region ILocalization Implementation

    /// <summary>
    /// ILocalization hook that fills or refreshes both text caches; a tag-based popup needs this
    /// before its first use.
    /// </summary>
    public void LoadLanguage() {
        LocalizatePopups();
    }

    /// <summary>
    /// The LanguageManager argument is not used; any language change simply reloads every cached
    /// text.
    /// </summary>
    public void OnChangeLanguage(LanguageManager languageManager) {
        LoadLanguage();
    }

    #endregion

}
