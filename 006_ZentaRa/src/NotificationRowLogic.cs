/*
 * Backs one row of the notification list and links it to the deal its message refers to. SetData
 * stores the notification, shades even rows, shows a one-based number and starts an asynchronous
 * lookup: league deals are searched first, then mini deals, and the row button is wired to open
 * that deal's replay. Only after the lookup does SetDataEnd set the icon and title and mark the
 * row loaded. Errors and deletions remove the row through the NotificationsLogic given by
 * SetLogicReference.
 */
using UnityEngine;
using Resources = UnityEngine.Resources;
using UnityEngine.UI;
using TMPro;
using ZentaRa.ConnectionManager;
using UnityEngine.SceneManagement;
using DG.Tweening;
using FenroTor;
using FenroTor.Scenes;
using System.Linq;
using FenroTor.Functions;
using FenroTor.Values;
using ZentaRa.Model;
using System.Collections.Generic;
using ZentaRa.Client;
using FenroTor.Localization;
using System;
using Definitions = FenroTor.Definitions;

public class NotificationRowLogic : MonoBehaviour, ILocalization {

    public LayoutElement rowLE;
    public Button rowActionBtn;

    public Image icon;
    public TextMeshProUGUI idText;
    public TextMeshProUGUI nameText;

    public RectTransform deleteBtn;
    public Image rowBg;
    public CanvasGroup rowCG;
    private ZentaRa.Client.Notification notification;
    private ZentaRa.Model.NotificationType notificationType;
    private ZentaRa.Client.Deal associatedDeal;
    private Definitions.gamesMode associatedMode;
    /// <summary>
    /// Stays false for types SetAction ignores and while the deal lookup is pending.
    /// </summary>
    private bool isLoaded = false;
    private NotificationsLogic notificationsLogic;
    public bool IsLoaded {
        get { return isLoaded; }
    }

    /// <summary>
    /// Subscribing here and unsubscribing in OnDestroy keeps language changes from reaching a
    /// destroyed row.
    /// </summary>
    void Awake(){
        LocalizationManager.instance.OnChangeLanguage += OnChangeLanguage;
        isLoaded = false;
        InitLayout ();
    }
    void OnDestroy(){
        LocalizationManager.instance.OnChangeLanguage -= OnChangeLanguage;
    }

    private void InitLayout(){
        rowLE.minHeight = ResolutionManager.Instance.ScreenSizePx.x * 0.1f;
        rowBg.color = Colors.rowDarkened;
    }

    public void ShowBackground(bool _show){
        rowBg.gameObject.SetActive (_show);
    }

    public void SetLogicReference(NotificationsLogic _logic){
        this.notificationsLogic = _logic;
    }

    public void SetData(int _index, ZentaRa.Client.Notification _notification){
        this.notification = _notification;
        this.notificationType = NotificationsHelper.IntIdToNotificationType (notification.idNotificationType);
        // Even indexes get the background, giving alternating stripes; index 0 shows "1".
        rowBg.gameObject.SetActive (_index % 2 == 0);
        idText.text = (_index + 1).ToString();
        SetAction (this.notificationType);
    }

    private void SetDataEnd(){
        this.SetIcon (this.notificationType, this.associatedMode);
        LoadLanguage ();
        isLoaded = true;
    }

    /// <summary>
    /// Handles only Mentioned and NewMessage; other types get no action, icon or title.
    /// </summary>
    private void SetAction(ZentaRa.Model.NotificationType _type){
        switch (_type) {
            case ZentaRa.Model.NotificationType.Mentioned:
            case ZentaRa.Model.NotificationType.NewMessage:
                string message = notification.Message;
                // The deal id is the text after the first colon, e.g. "...:42" gives 42; with no
                // colon the whole message is parsed, and int.Parse throws on non-numeric text.
                int idDeal = int.Parse(message.Substring(message.IndexOf(":") + 1));
                int sceneToLoad = 0;
                // Reset because GetDeal leaves the reference unchanged when nothing matches.
                this.associatedDeal = null;
                RankedGame<LeagueHelper>.Instance.currentDealsPlayed (_deals => {
                    GetDeal(idDeal, _deals, ref this.associatedDeal);
                    if (this.associatedDeal == null) {
                        RankedGame<MiniHelper>.Instance.currentDealsPlayed (_deals2 => {
                            // GoToDeal reads 1 as the league result scene and 2 as the mini one; a
                            // deal found in neither list stays null here.
                            sceneToLoad = 2;
                            this.associatedMode = Definitions.gamesMode.mini;
                            GetDeal (idDeal, _deals2, ref this.associatedDeal);
                            // Clearing first keeps a repeated lookup from stacking click handlers.
                            this.rowActionBtn.onClick.RemoveAllListeners ();
                            this.rowActionBtn.onClick.AddListener (() => {
                                GoToDeal (this.associatedDeal, sceneToLoad);
                            });
                            this.SetDataEnd();
                        }, onException);
                    } else {
                        sceneToLoad = 1;
                        this.associatedMode = Definitions.gamesMode.league;
                        this.rowActionBtn.onClick.RemoveAllListeners ();
                        this.rowActionBtn.onClick.AddListener (() => {
                            GoToDeal (this.associatedDeal, sceneToLoad);
                        });
                        this.SetDataEnd();
                    }
                }, onException);
                break;
        }
    }

    public void ActivateRow(bool _activate){
		// Hides the row without deactivating it.
		rowCG.alpha = _activate ? 1f : 0f;
		rowCG.interactable = _activate;
		rowCG.blocksRaycasts = _activate;
	}

    /// <summary>
    /// The first deal with a matching id wins; no match leaves _deal as it was.
    /// </summary>
    private void GetDeal(int _idDeal, List<ZentaRa.Client.Deal> _deals, ref ZentaRa.Client.Deal _deal){
        ZentaRa.Client.Deal result = _deals.FirstOrDefault (x =>
            x.getId () == _idDeal);
        if (result != null) {
            _deal = result;
            return;
        }
    }

    /// <summary>
    /// Unlike SetData, this shows the index exactly as passed.
    /// </summary>
    public void SetIndex(int _index){
        this.idText.text = _index.ToString ();
    }
    private void SetIcon(ZentaRa.Model.NotificationType _type, Definitions.gamesMode _mode){
        string path = string.Empty;
        if (_mode == Definitions.gamesMode.league) {
            path = "General/leagueBtn";
        } else if(_mode == Definitions.gamesMode.mini){
            path = "General/miniBtn";
        }
        switch (_type) {
            case ZentaRa.Model.NotificationType.Mentioned:
                icon.sprite =  Resources.Load<Sprite>(ResolutionManager.Instance.AssetsPath + path);
                break;
            case ZentaRa.Model.NotificationType.NewMessage:
                icon.sprite =  Resources.Load<Sprite>(ResolutionManager.Instance.AssetsPath + path);
                break;
        }
    }

    /// <summary>
    /// The row is removed whether the server delete succeeds or fails.
    /// </summary>
    public void DeleteNotification () {
        Animations.BtnPress (deleteBtn, () => {
            ConnectionHelper<NotificationsHelper>.Instance.deleteNotification(this.notification, () => {
                this.notificationsLogic.DeleteRow(this);
            }, (e) => {
                this.notificationsLogic.DeleteRow(this);
            });
        });
    }
    /// <summary>
    /// The outcome is ignored; called just before leaving for the replay scene.
    /// </summary>
    private void DeleteNotificationImmediately () {
        ConnectionHelper<NotificationsHelper>.Instance.deleteNotification(this.notification, () => {
        }, (e) => {
        });
    }

    /// <summary>
    /// For a found deal, stores its id and the from-notifications flag, deletes the notification,
    /// sets the matching replay mode and loads that mode's result scene; a null deal only hides the
    /// loading popup.
    /// </summary>
    private void GoToDeal(ZentaRa.Client.Deal _deal, int _sceneToLoad){
        Animations.BtnPress (gameObject.GetComponent<RectTransform> (), () => {
            if(_deal != null){
                DataStorage.gameDataSession.DealNum = _deal.getId();
                NavigationManager.FromNotifications = true;
                if(_sceneToLoad == 1){
                    DeleteNotificationImmediately();
                    DataStorage.gameDataSession.setGameMode(Definitions.gamesMode.replay);
                    SceneManager.LoadScene(Scenes.SceneEnumToName(Scenes.resultScene[Definitions.gamesMode.league]));
                } else if(_sceneToLoad == 2){
                    DeleteNotificationImmediately();
                    DataStorage.gameDataSession.setGameMode(Definitions.gamesMode.replayMini);
                    SceneManager.LoadScene(Scenes.SceneEnumToName(Scenes.resultScene[Definitions.gamesMode.mini]));
                }
            } else {
                PopupManager.Instance.HideLoading();
            }
        });
    }

    /// <summary>
    /// Requires SetLogicReference to have been called, since the row removes itself.
    /// </summary>
    private void onException(Exception e){
        ZentaRa.Debug.Log(e);
        this.notificationsLogic.DeleteRow(this);
    }

#region Localization

    public void LoadLanguage(){
        string _notificationTitle = string.Empty;
        if (this.notification != null) {
            // Types 16 and 17 share the hand-message title; every other id gets the generic title.
            switch (notification.idNotificationType) {
                case 16:
                    _notificationTitle = LocalizationManager.GetText ("notifications.title.newHandMessage");
                    break;
                case 17:
                    _notificationTitle = LocalizationManager.GetText ("notifications.title.newHandMessage");
                    break;
                default:
                    _notificationTitle = LocalizationManager.GetText ("popup.Title.NewNotification");
                    break;
            }
            nameText.text = _notificationTitle;
        }

    }

    public void OnChangeLanguage(SmartLocalization.LanguageManager languageManager){
        LoadLanguage ();
    }
    #endregion

}
