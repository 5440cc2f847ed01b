/*
 * Sets up a two-button popup with title, body, header icon and character image, binding accept to
 * codeYes and cancel to codeNo. It then sizes the background from the content and plays a
 * bounce-in scale from zero over half a second.
 */
using UnityEngine;
using UnityEngine.UI;
using FenroTor.Localization;
using DG.Tweening;
using TMPro;
using ZentaRa;

public class PopupYesNoLogic : MonoBehaviour {

	public Image iconHeader;
	public TextMeshProUGUI titleTxt;
	public TextMeshProUGUI bodyTxt;
	public Image iconCharacter;
	public Button cancelBtn;
	public Button acceptBtn;
	public RectTransform contentHolder;

	public void InitPopup(Icontoppopup _icontop, PopupCharacter _iconbot, string _title, string _text, PopupManager.execute codeYes, PopupManager.execute codeNo) {

		titleTxt.text = _title;
		bodyTxt.text = _text;
        
		iconHeader.sprite = Resources.Load <Sprite> ("Sprites/Common/Popups/imgPopupTitle_"+_icontop);
		iconCharacter.sprite = Resources.Load <Sprite> ("Sprites/Common/Popups/imgPopup_"+_iconbot);

		// Listeners are added without clearing, so calling InitPopup twice on one instance runs
		// both sets of callbacks.
		acceptBtn.onClick.AddListener(() => {
			codeYes();
		});
		cancelBtn.onClick.AddListener(() => {
			codeNo();
		});

		SetPopupSize ();

		transform.DOScale (Vector3.zero, 0.5f).From ().SetEase (Ease.OutBounce);
	}

	void SetPopupSize() {
		RectTransform bg = transform.FindChild("Pop").GetComponent<RectTransform>();
		bg.sizeDelta = new Vector2(0f, contentHolder.rect.height + iconCharacter.GetComponent<RectTransform>().rect.height*0.25f);
	}
}
