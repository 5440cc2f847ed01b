using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using TMPro;
using ZentaRa.ConnectionManager;

/// <summary>
/// The popup of the PopupCanvas prefab. InitPopup fills its texts and character and shows the
/// buttons of its type: accept and cancel for a question or for saving the system settings, one
/// button per entry for custom buttons, the own content of the forgotten password and of the error
/// report, else one close button. The send-report button mails the last error shown.
/// </summary>
public class PopupLogic : MonoBehaviour {

	public Image iconHeader;
	public TextMeshProUGUI titleTxt;
	public TextMeshProUGUI bodyTxt;
	public Image iconCharacter;
	public Button closeBtn;
	public Button acceptBtn;
	public Button cancelBtn;
	// Template of a custom button: its Image takes the entry's sprite and its label the text.
	public Button customBtn;
	public Button sendReportBtn;

	/// <summary>
	/// The close button closes the popup, then runs _codeClose. The other callbacks run alone: they
	/// close the popup themselves when they need to. A custom-button key is {sprite path, label}.
	/// </summary>
	public void InitPopup(PopupType _type, string _title, string _text, PopupCharacter _character, PopupManager.execute _codeClose = null, PopupManager.execute _codeYes = null, PopupManager.execute _codeNo = null, Dictionary<string[], PopupManager.execute> _customBtns = null)
	{
		titleTxt.text = _title;
		bodyTxt.text = _text;

		iconHeader.sprite = Resources.Load<Sprite>("Sprites/Common/Popups/imgPopupTitle_" + Icontoppopup.warning);
		iconCharacter.sprite = Resources.Load<Sprite>("Sprites/Common/Popups/imgPopup_" + _character);

		closeBtn.gameObject.SetActive(false);
		acceptBtn.gameObject.SetActive(false);
		cancelBtn.gameObject.SetActive(false);
		customBtn.gameObject.SetActive(false);
		ShowSendReport(false);

		switch (_type) {
			case PopupType.YesNo:
			case PopupType.AutoClaim:
				acceptBtn.gameObject.SetActive(true);
				cancelBtn.gameObject.SetActive(true);
				acceptBtn.onClick.AddListener(() => { _codeYes(); });
				cancelBtn.onClick.AddListener(() => { _codeNo(); });
				break;
			case PopupType.CustomButtons:
			case PopupType.Reconnect:
				foreach (KeyValuePair<string[], PopupManager.execute> entry in _customBtns) {
					Button btn = Instantiate(customBtn, customBtn.transform.parent, false);
					btn.image.sprite = Resources.Load<Sprite>(entry.Key[0]);
					btn.GetComponentInChildren<TextMeshProUGUI>().text = entry.Key[1];
					btn.gameObject.SetActive(true);
					PopupManager.execute code = entry.Value;
					btn.onClick.AddListener(() => { code(); });
				}
				break;
			case PopupType.SaveSystem:
				// Accept sends the bidding system and its conventions to the player's account; either button leaves the screen.
				acceptBtn.gameObject.SetActive(true);
				cancelBtn.gameObject.SetActive(true);
				acceptBtn.onClick.AddListener(() => {
					PopupManager.Instance.hidePopUp();
					ConnectionManagerServer.Manager.addConnection("save system", () => {
						if (DataStorage.IsLoggedIn) ConnectionHelper<UserHelper>.Instance.User.sendSystemPref();
					}, NavigationManager.GoBack, e => PopupManager.Instance.showPopupNormal(e));
				});
				cancelBtn.onClick.AddListener(() => { PopupManager.Instance.hidePopUp(); NavigationManager.GoBack(); });
				break;
			case PopupType.ErrorReport:
				// The report's own content (PopupErrorReportLogic) takes the tester's comment and mails it.
				Instantiate(Resources.Load<GameObject>(FenroTor.Paths.prefabsFolder + "Popup/PopupErrorReport"), transform, false).GetComponent<PopupErrorReportLogic>()
					.InitPopup(Icontoppopup.warning, _character, _title, _text, PopupManager.Instance.hidePopUp);
				break;
			case PopupType.ForgotPass:
				// The forgotten password's own content (PopupForgotLogic) asks for the email and sends the reminder.
				Instantiate(Resources.Load<GameObject>(FenroTor.Paths.prefabsFolder + "Popup/PopupForgot"), transform, false);
				break;
			default:
				closeBtn.gameObject.SetActive(true);
				closeBtn.onClick.AddListener(() => {
					PopupManager.Instance.hidePopUp();
					if (_codeClose != null) {
						_codeClose();
					}
				});
				break;
		}

		sendReportBtn.onClick.AddListener(() => {
			ReportHelper.SendErrorReport(PopupManager.Instance.LastException);
			ShowSendReport(false);
		});

		// Pops in from zero scale with a bounce, like the other popups.
		transform.DOScale(Vector3.zero, 0.5f).From().SetEase(Ease.OutBounce);
	}

	public void ShowSendReport(bool _show)
	{
		sendReportBtn.gameObject.SetActive(_show);
	}
}
