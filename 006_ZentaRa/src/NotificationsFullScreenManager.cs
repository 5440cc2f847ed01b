/*
 * Shows full-screen notification cards one at a time from a queue fetched for a scene, and also
 * builds standalone novelties and master-range cards. loadNotifications stores the server list and
 * calls showNextNotification, which shows the novelties card first while it is unread, then takes
 * entries from the end of the list: default entries are deleted and skipped, popup entries go to
 * PopupManager, and the others instantiate the Notification prefab, fill a content group through
 * chooseGroup and bounce it in. Closing a card animates it out, destroys it and calls
 * showNextNotification again, so actualNotification, group and needFlipCounter describe the card
 * currently on screen. Localized titles and bodies are cached in dictionaries and rebuilt when the
 * language changes.
 */
using ZentaRa.Client;
using ZentaRa.ConnectionManager;
using ZentaRa.Model;
using DG.Tweening;
using SmartLocalization;
using System;
using System.Collections.Generic;
using System.Linq;
using TMPro;
using UnityEngine;
using Resources = UnityEngine.Resources;
using UnityEngine.UI;
using FenroTor.Localization;
using FenroTor.Definitions;
using BridgeDebug = ZentaRa.Debug;
using Values = FenroTor.Values;
using FenroTor;

public class NotificationsFullScreenManager : MonoBehaviour, ILocalization
{


    private NotificationsFullScreenManager()
    {

    }

    private const string pathSpritesBadges = "Sprites/Common/Badges/";
    private const string pathSpritesLeague = "Sprites/Common/LeagueBadges/";

    private const string tracePrefix = "[NOTIFICATIONS MANAGER] ";

    /// <summary>
    /// Static instance set by the first Awake and exposed through Manager; markAsReadLast and
    /// MarkMasterRangeAsRead reach the current card through it.
    /// </summary>
    private static NotificationsFullScreenManager manager;

    /// <summary>
    /// Icon folder under the resolution-specific asset path, assigned in Start, so icons can only
    /// be resolved after Start has run.
    /// </summary>
    private string pathSpritesIcons;

    /// <summary>
    /// Root of the prefab instance currently shown; each Load method and showNextNotification
    /// overwrite it, and removeLast or the mark-as-read handlers destroy it.
    /// </summary>
    private GameObject actualNotification;
    /// <summary>
    /// Pending server notifications, consumed from the end: the last element is shown, and
    /// removeLast drops it before moving on.
    /// </summary>
    private List<Notification> notificationsToShow;

    private Dictionary<NotificationType, string> textBody;
    private Dictionary<NotificationType, string> textTitle;
    private Dictionary<NotificationType, string> icontype;
    /// <summary>
    /// Set per card; when true, the bounce-in callback starts the flip counter inside group with
    /// the user's bandit points.
    /// </summary>
    private bool needFlipCounter;
    private Avatar avatarUnlock;
    /// <summary>
    /// Content group of the current card, shared between chooseGroup or the Load methods and the
    /// transitionIn callback that looks up its flip counter.
    /// </summary>
    private CanvasGroup group;

    public static NotificationsFullScreenManager Manager
    {
        get { return manager; }
    }

    private void Awake()
    {
        // Only the first instance subscribes to language changes and builds the text caches; later
        // instances leave the static reference as it is.
        if (manager == null)
        {
            manager = this;
            LocalizationManager.instance.OnChangeLanguage += OnChangeLanguage;
            textBody = new Dictionary<NotificationType, string>();
            textTitle = new Dictionary<NotificationType, string>();
            icontype = new Dictionary<NotificationType, string>();

            // Filled here in Awake so the texts are ready before any notification can be shown.
            LocalizateNotifications();
        }
    }

    private void OnDestroy()
    {
        LocalizationManager.instance.OnChangeLanguage -= OnChangeLanguage;
    }

    // Use this for initialization
    void Start()
    {
        pathSpritesIcons = ResolutionManager.Instance.AssetsPath + "Notifications/";
    }

    public void LocalizateNotifications()
    {
        // Fills the three dictionaries keyed by notification type; the indexer overwrites existing
        // keys, so this can run again on every language change.
        try
        {
            textTitle[NotificationType.Blitz10] = LocalizationManager.GetText("infoscreen.10Blitz.Title");
            textTitle[NotificationType.BlitzTop] = LocalizationManager.GetText("infoscreen.TopBlitz.Title");
            textTitle[NotificationType.BPx1000] = LocalizationManager.GetText("infoscreen.EarnBP.Title");
            textTitle[NotificationType.League1] = LocalizationManager.GetText("infoscreen.1League.Title");
            textTitle[NotificationType.League5] = LocalizationManager.GetText("infoscreen.5League.Title");
            textTitle[NotificationType.LeagueDemotion] = LocalizationManager.GetText("infoscreen.LowLeague.Title");
            textTitle[NotificationType.LeagueMaintain] = LocalizationManager.GetText("infoscreen.CurrLeague.Title");
            textTitle[NotificationType.LeaguePromotion] = LocalizationManager.GetText("infoscreen.PromLeague.Title");
            textTitle[NotificationType.LeagueTop] = LocalizationManager.GetText("infoscreen.TopLeague.Title");
            textTitle[NotificationType.NewBandit] = LocalizationManager.GetText("infoscreen.UnlockBadge.Title");
            textTitle[NotificationType.Novelties] = LocalizationManager.GetText("infoscreen.Novelties.Title");
            textTitle[NotificationType.MasterPromotion] = LocalizationManager.GetText("infoscreen.PromMaster.Title");

            textBody[NotificationType.Blitz10] = LocalizationManager.GetText("infoscreen.10Blitz.Body");
            textBody[NotificationType.BlitzTop] = LocalizationManager.GetText("infoscreen.TopBlitz.Body");
            textBody[NotificationType.BPx1000] = LocalizationManager.GetText("infoscreen.EarnBP.Body");
            textBody[NotificationType.League1] = LocalizationManager.GetText("infoscreen.1League.Body");
            textBody[NotificationType.League5] = LocalizationManager.GetText("infoscreen.5League.Body");
            textBody[NotificationType.LeagueDemotion] = LocalizationManager.GetText("infoscreen.LowLeague.Body");
            textBody[NotificationType.LeagueMaintain] = LocalizationManager.GetText("infoscreen.CurrLeague.Body");
            textBody[NotificationType.LeaguePromotion] = LocalizationManager.GetText("infoscreen.PromLeague.Body");
            textBody[NotificationType.LeagueTop] = LocalizationManager.GetText("infoscreen.TopLeague.Body");
            textBody[NotificationType.NewBandit] = LocalizationManager.GetText("infoscreen.UnlockBadge.Body");
            textBody[NotificationType.Novelties] = LocalizationManager.GetText("infoscreen.Novelties.Body");
            textBody[NotificationType.MasterPromotion] = LocalizationManager.GetText("infoscreen.PromMaster.Body");

            // Icon names are file names under pathSpritesIcons; for example BPx1000 resolves to
            // pathSpritesIcons + "notificationsCup".
            icontype[NotificationType.Blitz10] = "notificationsBomb";
            icontype[NotificationType.BlitzTop] = "notificationsBomb";
            icontype[NotificationType.BPx1000] = "notificationsCup";
            icontype[NotificationType.League1] = "notificationsMedal";
            icontype[NotificationType.League5] = "notificationsMedal";
            icontype[NotificationType.LeagueDemotion] = "notificationsMedal";
            icontype[NotificationType.LeagueMaintain] = "notificationsMedal";
            icontype[NotificationType.LeaguePromotion] = "notificationsMedal";
            icontype[NotificationType.LeagueTop] = "notificationsMedal";
            icontype[NotificationType.NewBandit] = "notificationsMedal";
            icontype[NotificationType.Novelties] = "notificationsMedal";
            icontype[NotificationType.MasterPromotion] = "notificationsMedal";
        }
        catch (Exception e)
        {
            BridgeDebug.Log("Error on notifications manager. " + e.ToString());
        }
    }

    public void loadNotifications(NotificationScene ns)
    {
        // The callback replaces the whole queue and starts showing at once; errors from the
        // request are ignored.
        ConnectionHelper<NotificationsHelper>.Instance.getNotificationsScene(ns, notifications => {
            notificationsToShow = notifications;
            showNextNotification();
        }, e => { });
    }

    public void LoadNoveltiesNotification()
    {
        // Builds the novelties card from the shared Notification prefab, hiding the generic icon
        // and title and using the Novelties group.
        actualNotification = Instantiate(Resources.Load(Paths.prefabsFolder + "Notifications/Notification")) as GameObject;
        Transform holder = actualNotification.transform.Find("ContentHolder");

        holder.Find("NotificationIcon").gameObject.SetActive(false);
        holder.Find("NotificationTitle").gameObject.SetActive(false);
        // No flip counter here, so the transitionIn callback does not look up a counter under this
        // group.
        needFlipCounter = false;
        group = actualNotification.transform.Find("ContentHolder").Find("Novelties").
            GetComponent<CanvasGroup>();

        group.blocksRaycasts = true;
        
        BridgeDebug.Log(textBody[NotificationType.Novelties]);
        group.transform.Find("Body").GetComponent<TextMeshProUGUI>().text = textBody[NotificationType.Novelties];
        group.transform.Find("Body").GetComponent<FontSize>().AlterLineSpacing();
        group.transform.Find("notificationTitle").GetComponent<TextMeshProUGUI>().text = textTitle[NotificationType.Novelties];
        // The header joins the localized "new" label with the app bundle version, separated by " -
        // ".
        group.transform.Find("titleLabel").GetComponent<TextMeshProUGUI>().text = LocalizationManager.GetText("infoscreen.Novelties.New") + " - " + DataStorage.bundleVersion.ToString();
        group.transform.Find("ContentHolder").Find("bodyHolder").Find("bodyText").GetComponent<TextMeshProUGUI>().text = LocalizationManager.GetText("infoscreen.Novelties.Description");
        group.alpha = 1;
        group.interactable = true;

        transitionIn(holder.GetComponent<RectTransform>());

    }

    /// <summary>
    /// Shows a single card for a master range outside the queue; MarkMasterRangeAsRead closes it
    /// without advancing the queue.
    /// </summary>
    public void LoadMasterRangeNotification(MasterRange _range)
    {
        actualNotification = Instantiate(Resources.Load(Paths.prefabsFolder + "Notifications/Notification")) as GameObject;
        Transform holder = actualNotification.transform.Find("ContentHolder");

        holder.Find("NotificationIcon").gameObject.SetActive(false);
        var title = holder.Find("NotificationTitle").GetComponent<TextMeshProUGUI>();
        title.alignment = TextAlignmentOptions.Center;
        needFlipCounter = false;
        group = actualNotification.transform.Find("ContentHolder").Find("MasterPromotion").
            GetComponent<CanvasGroup>();

        group.blocksRaycasts = true;
        // Loads every sprite at the master ranges path and picks the one whose name equals the
        // enum name of the range; if several match, the last wins, and with no match the prefab
        // sprite stays.
        var spriteList = Resources.LoadAll<Sprite>(ResolutionManager.Instance.AssetsPath + "Notifications/masterRangesNotifications");
        for (int i = 0; i < spriteList.Count(); i++)
            if (spriteList[i].name == _range.ToString())
            {
                group.transform.Find("rangeIcon").GetComponent<Image>().sprite = spriteList[i];
            }

        spriteList = null;
        group.alpha = 1;
        group.interactable = true;

        transitionIn(holder.GetComponent<RectTransform>());
    }
    
    private void showNextNotification()
    {
        // The novelties card takes priority over the queue until MarkNoveltiesAsRead sets the
        // flag, after which this method runs again and reaches the queued entries.
        if (!DataStorage.appInit.NoveltiesRead)
        {
            LoadNoveltiesNotification();
        }
        else if (notificationsToShow.Count > 0)
        {
            // Last() is used because removal also happens at the end, so the server list is shown
            // in reverse order.
            Notification notif = notificationsToShow.Last();
            // Bundle entries get no screen or popup; they are deleted on the server and the queue
            // goes on to the next one.
            if (notif.NotificationType == NotificationType.DefaultNotification)
            {
                // The server reply is not awaited; removeLast advances the queue right away.
                ConnectionHelper<NotificationsHelper>.Instance.deleteNotification(notif, () =>
                {

                }, e =>
                {

                });
                removeLast();
            }
            else if (!notif.IsPopup)
            {
                // Card notifications need text and icon from the dictionaries, so their type must
                // have entries from LocalizateNotifications.
                actualNotification = Instantiate(Resources.Load(Paths.prefabsFolder + "Notifications/Notification")) as GameObject;
                BridgeDebug.Log(notif.NotificationType);
                Transform holder = actualNotification.transform.Find("ContentHolder");
                holder.Find("NotificationTitle").GetComponent<TextMeshProUGUI>().text = textTitle[notif.NotificationType];
                chooseGroup(notif);
                // Only when the asset path contains "2Dp" are the icon anchors moved before the
                // sprite is set.
                if (ResolutionManager.Instance.AssetsPath.Contains("2Dp"))
                {
                    AlterIconAnchors(holder.Find("NotificationIcon").GetComponent<RectTransform>());
                }
                setSprite(holder.Find("NotificationIcon").GetComponent<Image>(), pathSpritesIcons + icontype[notif.NotificationType]);

                transitionIn(holder.GetComponent<RectTransform>());


            }
            else  //Se c'è un popup
            {
                try
                {
                    // The notification type's enum name must match a TextTag member name;
                    // Enum.Parse throws for any other name, and the catch shows the generic error
                    // popup instead. The popup entry stays in the queue until markAsReadLast
                    // removes it.
                    PopupManager.Instance.showPopupNotification((TextTag)Enum.Parse(typeof(TextTag), notif.NotificationType.ToString()), PopupCharacter.bandit);
                }
                catch
                {
                    PopupManager.Instance.showPopupNotification(TextTag.genericerror, PopupCharacter.bandit);
                }
            }

        }

    }

    /// <summary>
    /// Chooses which content group of the prefab to show for the type and which button group goes
    /// with it, and fills type-specific images.
    /// </summary>
    private void chooseGroup(Notification notif)
    {
        CanvasGroup group2 = null;
        switch (notif.NotificationType)
        {
            // Blitz, top league, first-league and BP types share the BPx1000 layout with a flip
            // counter and the single-button group.
            case NotificationType.Blitz10:
            case NotificationType.BlitzTop:
            case NotificationType.LeagueTop:
            case NotificationType.League1:
            case NotificationType.League5:
            case NotificationType.BPx1000:
                needFlipCounter = true;
                group = actualNotification.transform.Find("ContentHolder").Find("BPx1000").
                    GetComponent<CanvasGroup>();
                group2 = actualNotification.transform.Find("ContentHolder").Find("GroupButton1").
                    GetComponent<CanvasGroup>();
                break;
            case NotificationType.LeaguePromotion:
                needFlipCounter = false;
                group = actualNotification.transform.Find("ContentHolder").Find("LeaguePromotion").
                    GetComponent<CanvasGroup>();
                // Badge colour and icon both come from the league type: the type indexes the
                // colour table and its string form is appended to the icon file name.
                group.transform.Find("leagueBadge").GetComponent<Image>().color = Values.Colors.leagueTypeColors[notif.getLeagueType()];
                group.transform.Find("leagueBadge").Find("leagueIcon").GetComponent<Image>().sprite =
                    Resources.Load<Sprite>(ResolutionManager.Instance.AssetsPath + "Notifications/notificationsLeagueIcon" + notif.getLeagueType());

                group2 = actualNotification.transform.Find("ContentHolder").Find("GroupButton1").
                    GetComponent<CanvasGroup>();
                break;
            case NotificationType.LeagueDemotion:
                needFlipCounter = false;
                group = actualNotification.transform.Find("ContentHolder").Find("LeagueDemotion").
                    GetComponent<CanvasGroup>();
                group.transform.Find("leagueBadge").GetComponent<Image>().color = Values.Colors.leagueTypeColors[notif.getLeagueType()];
                group.transform.Find("leagueBadge").Find("leagueIcon").GetComponent<Image>().sprite =
                    Resources.Load<Sprite>(ResolutionManager.Instance.AssetsPath + "Notifications/notificationsLeagueIcon" + notif.getLeagueType());

                group2 = actualNotification.transform.Find("ContentHolder").Find("GroupButton1").
                    GetComponent<CanvasGroup>();
                break;
            case NotificationType.NewBandit:
                needFlipCounter = false;
                group = actualNotification.transform.Find("ContentHolder").Find("NewBadge").
                    GetComponent<CanvasGroup>();

                avatarUnlock = notif.getAvatar();
                // Badge images are numbered from 1, so an avatar whose value is 2 loads
                // "imgBadge3"; changeBandit sends the same plus-one value.
                group.transform.Find("badgeImg").GetComponent<Image>().sprite = Resources.Load<Sprite>(pathSpritesBadges + "imgBadge" + ((int)avatarUnlock + 1));
                group.transform.Find("LabelChangeBadge").GetComponent<TextMeshProUGUI>().text = LocalizationManager.instance.GetTextValue("infoscreen.UnlockBadge.ChangeBandit");

                // The new-badge card uses the second button group, which carries the change-bandit
                // action.
                group2 = actualNotification.transform.Find("ContentHolder").Find("GroupButton2").
                    GetComponent<CanvasGroup>();
                break;
            case NotificationType.LeagueMaintain:
                needFlipCounter = false;
                group = actualNotification.transform.Find("ContentHolder").Find("LeagueMaintain").
                    GetComponent<CanvasGroup>();

                group2 = actualNotification.transform.Find("ContentHolder").Find("GroupButton1").
                    GetComponent<CanvasGroup>();
                break;
        }


        // Body text is set after the switch because every case above assigns group.
        group.transform.Find("Body").GetComponent<TextMeshProUGUI>().text = textBody[notif.NotificationType];
        group.transform.Find("Body").GetComponent<FontSize>().AlterLineSpacing();

        // Only the content group's alpha is set here; interactivity and raycasts are enabled on
        // the button group.
        group.alpha = 1;
        group2.alpha = 1;
        group2.interactable = true;
        group2.blocksRaycasts = true;

    }

    /// <summary>
    /// Keeps the horizontal anchors and pins the icon to the band from 72.5% to 97.5% of the
    /// parent's height, a quarter of it near the top.
    /// </summary>
    private void AlterIconAnchors(RectTransform _rt)
    {
        _rt.anchorMin = new Vector2(_rt.anchorMin.x, 0.725f);
        _rt.anchorMax = new Vector2(_rt.anchorMax.x, 0.975f);


    }

    private void setSprite(Image sp, string pathfull)
    {
        // A missing sprite is only logged and the image keeps its prefab sprite.
        Sprite nsp = Resources.Load<Sprite>(pathfull);
        if (nsp != null)
        {
            sp.sprite = nsp;
        }
        else
        {
            BridgeDebug.Log("Sprite not found");
            
        }

    }



    /// <summary>
    /// Deletes the current entry on the server without waiting for the reply; card entries then
    /// animate out and removeLast runs when the tween completes, while popup entries are removed at
    /// once.
    /// </summary>
    public void markAsReadLast()
    {

        ConnectionHelper<NotificationsHelper>.Instance.deleteNotification(notificationsToShow.Last(),
            () => {

            },
            e => {

            });

        if (!notificationsToShow.Last().IsPopup)
        {

            transitionOut(manager.actualNotification.transform.Find("ContentHolder").GetComponent<RectTransform>());
        }
        else
        {
            removeLast();

        }
    }
    public void MarkNoveltiesAsRead()
    {
        // The flag is saved and the card destroyed only once the slide-out tween finishes, then
        // the queue continues from showNextNotification.
        actualNotification.transform.Find("ContentHolder").GetComponent<RectTransform>().DOMoveY(ResolutionManager.Instance.ScreenSizePx.x * 1.5f, 0.35f).SetEase(Ease.InExpo)
            .OnComplete(() =>
            {
                DataStorage.appInit.NoveltiesRead = true;
                DataStorage.saveAppInit();
                Destroy(actualNotification);
                showNextNotification();
            });
    }

    public void MarkMasterRangeAsRead()
    {
        // Closes the master-range card only; it does not touch the queue or call
        // showNextNotification.
        manager.actualNotification.transform.Find("ContentHolder").GetComponent<RectTransform>().DOMoveY(ResolutionManager.Instance.ScreenSizePx.x * 1.5f, 0.35f).SetEase(Ease.InExpo)
            .OnComplete(() =>
            {
                Destroy(manager.actualNotification);
            });

    }

    public void changeBandit()
    {
        // avatarUnlock is set by chooseGroup for a NewBandit card, so this uses the avatar of the
        // last such card shown; success and error callbacks are not given.
        int newAvatar = (int)avatarUnlock + 1;
        ConnectionHelper<UserHelper>.Instance.updateBandit(newAvatar, null, null);
    }

    private void transitionIn(RectTransform rt)
    {
        var backCam = actualNotification.transform.Find("notificationCamera").GetComponent<Camera>();
        // From() makes the tween run from scale 0 up to the current scale over half a second with
        // a bounce; the flip counter starts only after it lands.
        rt.DOScale(0, .50f).From().SetEase(Ease.OutBounce).OnComplete(() =>
        {
            if (needFlipCounter)
            {
                flipContainerController flip = group.transform.Find("flipCounter").GetComponent<flipContainerController>();
                flip.setInitialNumberCenter(ConnectionHelper<UserHelper>.Instance.userInfo.BanditPoints, true);
            }
        });
        if (backCam != null)
            backCam.depth = backCam.depth;
    }


    private void transitionOut(RectTransform rt)
    {
        // Slides the card up to 1.5 times the screen height over 0.35 s, then removeLast destroys
        // it and shows the next entry.
        rt.DOMoveY(ResolutionManager.Instance.ScreenSizePx.y * 1.5f, 0.35f).SetEase(Ease.InExpo).OnComplete(removeLast);

    }

    /// <summary>
    /// Destroying, removing and showing the next entry in this order keeps actualNotification
    /// pointing at the new card once the next one loads.
    /// </summary>
    private void removeLast()
    {
        Destroy(actualNotification);
        notificationsToShow.Remove(notificationsToShow.Last());
        showNextNotification();
    }

    /// <summary>
    /// Rebuilding the caches changes only cards shown later; a card already on screen keeps its
    /// text.
    /// </summary>
    public void LoadLanguage()
    {
        LocalizateNotifications();
    }

    public void OnChangeLanguage(LanguageManager languageManager)
    {
        LoadLanguage();
    }

}
