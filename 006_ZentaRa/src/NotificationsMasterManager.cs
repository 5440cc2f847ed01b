/*
 * Runs a chat overlay that stays alive across scenes. Awake registers the singleton, measures the
 * slide distance and hooks language changes, Start sizes the layout from screen width, and each
 * scene load hides the send panel and re-anchors it for that scene. Outgoing notifications are
 * picked from six preset texts, sent through notificationConnection and echoed as a fading copy.
 * Incoming opponent or generic messages fill a holder that ShowMessage slides in, holds and slides
 * back.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using FenroTor.Scenes;
using FenroTor.Sound;
using FenroTor.Localization;
using FenroTor.Functions;
using System.Linq;
using System;
using TMPro;
using SmartLocalization;

public class NotificationsMasterManager : MonoBehaviour, ILocalization
{
	/// <summary>
	/// Folder of small badge sprites; the Set methods append imgBadgeSmall plus the badge id, so id
	/// 3 loads Sprites/Common/BadgesSmall/imgBadgeSmall3.
	/// </summary>
	const string pathSprites = "Sprites/Common/BadgesSmall/";
	const string tracePrefix = "[MASTER NOTIFICATIONS] ";

	public RectTransform opponentMessageHolder;
	public RectTransform masterMessageHolder;
	public RectTransform messagesHolder;
	public VerticalLayoutGroup[] sendHolderColumns;
	public LayoutElement dividerLE;
	public Button closeSendBtn;
	
	public Image opponentBadgeImg;
	public Image opponentRangeIcon;
	
	public TextMeshProUGUI opponentNameText;
	public TextMeshProUGUI opponentMessageText;
	public TextMeshProUGUI genericMessageText;
	public TextMeshProUGUI notification1Text;
	public TextMeshProUGUI notification2Text;
	public TextMeshProUGUI notification3Text;
	public TextMeshProUGUI notification4Text;
	public TextMeshProUGUI notification5Text;
	public TextMeshProUGUI notification6Text;
	
	public static NotificationsMasterManager Instance;
	/// <summary>
	/// Vertical offset the message holders rest at between messages, a quarter of screen width:
	/// 1920 px gives 480.
	/// </summary>
	float messagesDisplacement;
	bool isSendMessageVisible;

	public ZentaRa.MasterNotificationConnection notificationConnection;

    public void Awake()
    {
		// Keeps this object across scene loads, which is why OnLevelWasLoaded rather than Start
		// hides and repositions the panel for each new scene.
		DontDestroyOnLoad(this);
        Instance = this;
		// Needs ResolutionManager.Instance to exist already; InitLayout and ShowMessage both reuse
		// this value.
		messagesDisplacement = ResolutionManager.Instance.ScreenSizePx.x * 0.25f;
		isSendMessageVisible = false;
        LocalizationManager.instance.OnChangeLanguage += OnChangeLanguage;
        LoadLanguage();
        notificationConnection = new ZentaRa.MasterNotificationConnection();
    }

    void OnDestroy()
    {
        LocalizationManager.instance.OnChangeLanguage -= OnChangeLanguage;
    }
    
	// Use this for initialization
	public void Start ()
	{
        InitLayout();
	}
	
	void OnLevelWasLoaded(int level)
	{
		ShowSendMessage(false);
		PlaceElements(Scenes.IndexToScene(level));
	}

	void InitLayout()
	{
		// Both holders start at the resting offset so ShowMessage can slide them to zero and back.
		opponentMessageHolder.anchoredPosition = new Vector2(0, messagesDisplacement);
		masterMessageHolder.anchoredPosition = new Vector2(0, messagesDisplacement);

		// Base spacing unit, one percent of screen width rounded to an integer: 1920 px gives 19,
		// used for padding and spacing and, scaled, for the divider and the icon offset.
		int margin = Convert.ToInt32(ResolutionManager.Instance.ScreenSizePx.x * 0.01f);

		RectOffset marginV = new RectOffset(margin, margin, margin, margin);
		masterMessageHolder.GetComponent<VerticalLayoutGroup>().padding = marginV;

		HorizontalLayoutGroup messagesHLG = messagesHolder.GetComponent<HorizontalLayoutGroup>();
		messagesHLG.padding = marginV;
		messagesHLG.spacing = margin;
		for (int i = 0; i < sendHolderColumns.Length; i++) {
			VerticalLayoutGroup sendHolderColumn = sendHolderColumns[i].GetComponent<VerticalLayoutGroup>();
			sendHolderColumn.padding = new RectOffset(margin, margin, 0, 0);
			sendHolderColumn.spacing = margin;
			// Each child of a column is expected to carry its own VerticalLayoutGroup, which gets
			// the margin as top and bottom padding.
			foreach (Transform child in sendHolderColumns[i].transform) {
				child.GetComponent<VerticalLayoutGroup>().padding = new RectOffset(0, 0, margin, margin);
			}
		}
		dividerLE.preferredWidth = margin * 0.1f;

		opponentMessageHolder.GetComponent<HorizontalLayoutGroup>().padding = marginV;
		
		opponentNameText.GetComponentInParent<VerticalLayoutGroup>().spacing = margin;

		LayoutElement badgeLE = opponentBadgeImg.GetComponent<LayoutElement>();
		// Badge box is 5% of screen width high and 6% wide; with 1920 px that is 96 by about 115,
		// and minWidth keeps it from shrinking below that width.
		badgeLE.preferredHeight = ResolutionManager.Instance.ScreenSizePx.x * 0.05f;
		badgeLE.preferredWidth = ResolutionManager.Instance.ScreenSizePx.x * 0.06f;
		badgeLE.minWidth = ResolutionManager.Instance.ScreenSizePx.x * 0.06f;
		opponentRangeIcon.GetComponent<RectTransform>().anchoredPosition = new Vector2(-margin * 0.6f, 0);
	}

	void PlaceElements(SceneBridge _scene)
	{
		global::ZentaRa.Debug.Log("placing elements for scene " + _scene.ToString());
		// Scenes other than the three below leave both corners at zero, collapsing the panel's
		// anchors onto the parent's bottom-left point.
		Vector2 BLcorner = Vector2.zero, TRcorner = Vector2.zero;
		switch (_scene)
		{
			case SceneBridge.MasterLobby:
				// Anchor values are fractions of the parent; here x spans 0.15 to 0.85 and y spans
				// 0.155 to 0.29.
				BLcorner = new Vector2(0.85f, 0.29f);
				TRcorner = new Vector2(0.15f, 0.155f);
				break;
			case SceneBridge.Bidding:
				BLcorner = new Vector2(0.85f, 0.4673f);
				TRcorner = new Vector2(0.15f, 0.3f);
				break;
			case SceneBridge.Cardplay:
				BLcorner = new Vector2(0.85f, 0.6f);
				TRcorner = new Vector2(0.15f, 0.4f);
				break;
			default :
				break;
		}
		// BLcorner holds the larger values, so it goes to anchorMax and TRcorner to anchorMin.
		messagesHolder.anchorMax = BLcorner;
		messagesHolder.anchorMin = TRcorner;
	}

	public void sendNotification(int _notification)
	{
        try
        {
            TextMeshProUGUI messageTxt = null;
            // Maps 1 to 6 onto the six preset texts; any other value leaves messageTxt null, so
            // the next call throws and the catch only logs it.
            switch (_notification)
            {
                case 1:
                    messageTxt = notification1Text;
                    break;
                case 2:
                    messageTxt = notification2Text;
                    break;
                case 3:
                    messageTxt = notification3Text;
                    break;
                case 4:
                    messageTxt = notification4Text;
                    break;
                case 5:
                    messageTxt = notification5Text;
                    break;
                case 6:
                    messageTxt = notification6Text;
                    break;
                default:
                    break;
            }
            // The tap sound, the network send and the feedback copy all run in the callback handed
            // to Animations.BtnPress rather than immediately.
            Animations.BtnPress(messageTxt.GetComponentInParent<RectTransform>(), delegate
            {
                SoundManager.Instance.PlaySound(Sound.Tap);
                notificationConnection.sendNotification(_notification);
                // Clones the pressed text under this object, keeping its world position, then
                // fades the clone's text to transparent over 2 seconds and destroys it.
                GameObject messageFeedback = Instantiate(messageTxt.gameObject, transform, worldPositionStays: true) as GameObject;
                messageFeedback.GetComponentInChildren<TextMeshProUGUI>().DOFade(0, 2).OnComplete(() => { Destroy(messageFeedback); });
            });
        }
        catch
        {
            global::ZentaRa.Debug.Log("Not a valid message");
        }
        // Toggles the send panel whether or not a preset was found.
        ShowSendMessage();
	}

	public void SetOpponentMessage(int _badgeId, int _masterPoints, int _userId, string _name, int chatMessage)
	{
		// A missing sprite is only logged and the previous badge stays in place.
		Sprite badgeSprite = Resources.Load<Sprite>(pathSprites + "imgBadgeSmall" + _badgeId);
		if (badgeSprite) {
			opponentBadgeImg.sprite = badgeSprite;
		} else {
			global::ZentaRa.Debug.Log("Sprite not found: " + pathSprites + "imgBadgeSmall" + _badgeId.ToString(), this);
		}

		// -1 means no master points and hides the rank icon; any other value picks the sprite
		// through Atlas.MasterPointsToSprite.
		if (_masterPoints != -1) {
			Sprite[] rangeIconsSheet = Resources.LoadAll<Sprite>(ResolutionManager.Instance.AssetsPath + "General/masterRanges");
			opponentRangeIcon.sprite = FenroTor.Tools.Atlas.MasterPointsToSprite(_masterPoints);
			opponentRangeIcon.gameObject.SetActive(true);
		} else {
			opponentRangeIcon.gameObject.SetActive(false);
		}

		opponentNameText.text = _name;
		// Uses the same chat.message.Notification keys as the six send buttons, so a received
		// number shows the same localized phrase.
		opponentMessageText.text = LocalizationManager.instance.GetTextValue("chat.message.Notification." + chatMessage.ToString());

		ShowMessage(opponentMessageHolder);
	}
    /// <summary>
    /// Treats genericMessageLabel as a localization key, unlike SetGenericMessage, which shows its
    /// string as is; badge and rank are only set when their arguments are not -1.
    /// </summary>
    public void SetGenericMessageLabel(string genericMessageLabel, int _badgeId = -1, int _userId = -1, string _name = null, int masterPoints = -1)
    {
        if (_badgeId != -1)
        {
            Sprite badgeSprite = Resources.Load<Sprite>(pathSprites + "imgBadgeSmall" + _badgeId);
            if (badgeSprite)
            {
                opponentBadgeImg.sprite = badgeSprite;
            }
            else
            {
                global::ZentaRa.Debug.Log("Sprite not found: " + pathSprites + "imgBadgeSmall" + _badgeId.ToString(), this);
            }
        }

        if (masterPoints != -1)
        {
            Sprite[] rangeIconsSheet = Resources.LoadAll<Sprite>(ResolutionManager.Instance.AssetsPath + "General/masterRanges");
            // The rank from MasterPointsToRange, cast to int, indexes the masterRanges sprite
            // sheet loaded just above.
            opponentRangeIcon.sprite = rangeIconsSheet[((int)FenroTor.Tools.Master.MasterPointsToRange(masterPoints))];
        }
        else
        {
            opponentRangeIcon.gameObject.SetActive(false);
        }

        genericMessageText.text = LocalizationManager.instance.GetTextValue(genericMessageLabel);

        ShowMessage(masterMessageHolder);
    }
    public void SetGenericMessage(string genericMessage, int _badgeId = -1, int _userId = -1, string _name = null, int masterPoints = -1)
    {
        if (_badgeId != -1)
        {
            Sprite badgeSprite = Resources.Load<Sprite>(pathSprites + "imgBadgeSmall" + _badgeId);
            if (badgeSprite)
            {
                opponentBadgeImg.sprite = badgeSprite;
            }
            else
            {
                global::ZentaRa.Debug.Log("Sprite not found: " + pathSprites + "imgBadgeSmall" + _badgeId.ToString(), this);
            }
        }

        if (masterPoints != -1)
        {
            Sprite[] rangeIconsSheet = Resources.LoadAll<Sprite>(ResolutionManager.Instance.AssetsPath + "General/masterRanges");
            opponentRangeIcon.sprite = rangeIconsSheet[((int)FenroTor.Tools.Master.MasterPointsToRange(masterPoints))];
        }
        else
        {
            opponentRangeIcon.gameObject.SetActive(false);
        }

        genericMessageText.text = genericMessage;

        ShowMessage(masterMessageHolder);
    }
    void ShowMessage(RectTransform _rectTrans)
	{
		// A message is in view for about 4 seconds: 0.5 s sliding to zero with OutExpo, 3 s held,
		// then 0.5 s back to the resting offset.
		Sequence notifications = DOTween.Sequence();
		notifications.Append(_rectTrans.DOAnchorPos(new Vector2(0, 0), 0.5f).SetEase(Ease.OutExpo));
		notifications.AppendInterval(3.0f);
		notifications.Append(_rectTrans.DOAnchorPos(new Vector2(0, messagesDisplacement), 0.5f).SetEase(Ease.InExpo));
	}

	public void ShowSendMessage()
	{
		ShowSendMessage(!isSendMessageVisible);
	}
	public void ShowSendMessage(bool _show)
	{
		// Activation happens before the fade-in, while deactivation waits for the fade-out to
		// complete, so the panel stays visible during both 0.2 s fades.
		if (_show) {
			messagesHolder.gameObject.SetActive(true);
		}
		isSendMessageVisible = _show;
		closeSendBtn.gameObject.SetActive(_show);
		messagesHolder.GetComponent<CanvasGroup>().DOFade((_show) ? 1 : 0, 0.2f).OnComplete(() => { if (!_show) {
				messagesHolder.gameObject.SetActive(false);
			}
		});
	}
		

	public void LoadLanguage()
	{
        global::ZentaRa.Debug.Log(tracePrefix + "Loading language...");
        // Sets the six preset labels; OnChangeLanguage runs this again whenever the language
        // switches.
        LocalizationManager.SetTraslation(notification1Text, "chat.message.Notification.1");
        LocalizationManager.SetTraslation(notification2Text, "chat.message.Notification.2");
        LocalizationManager.SetTraslation(notification3Text, "chat.message.Notification.3");
        LocalizationManager.SetTraslation(notification4Text, "chat.message.Notification.4");
        LocalizationManager.SetTraslation(notification5Text, "chat.message.Notification.5");
        LocalizationManager.SetTraslation(notification6Text, "chat.message.Notification.6");
	}
    public void OnChangeLanguage(LanguageManager languageManager)
    {
        LoadLanguage();
    }
}
