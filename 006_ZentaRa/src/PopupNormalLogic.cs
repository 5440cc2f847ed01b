/*
 * Sets up a one-button popup with a title, body text, header icon and character image. It wires
 * the button to a close callback when one is given, sizes the background and plays a bounce-in
 * scale.
 */
using UnityEngine;
using FenroTor.Localization;
using UnityEngine.UI;
using UnityEngine.Events;
using DG.Tweening;
using TMPro;

public class PopupNormalLogic : MonoBehaviour {

	public Image iconHeader;
	public TextMeshProUGUI titleTxt;
	public TextMeshProUGUI bodyTxt;
	public Image iconCharacter;
	public Button popupBtn;
	public RectTransform contentHolder;

	public void InitPopup(Icontoppopup _icontop, PopupCharacter _iconbot, string _title, string _text, PopupManager.execute _codeClose)
    {
		
		titleTxt.text = _title;
		bodyTxt.text = _text;

        // The enum value's name completes the resource path, so the header sprite is
        // imgPopupTitle_ followed by the member name.
        iconHeader.sprite = Resources.Load<Sprite>("Sprites/Common/Popups/imgPopupTitle_"+_icontop);
        iconCharacter.sprite = Resources.Load<Sprite>("Sprites/Common/Popups/imgPopup_"+_iconbot);
        
		if (_codeClose != null) {
			//close button
			popupBtn.onClick.AddListener (() => {
				_codeClose.Invoke();
			});
		}

		SetPopupSize ();

		transform.DOScale (Vector3.zero, 0.5f).From ().SetEase (Ease.OutBounce);
	}

	void SetPopupSize() {
		RectTransform bg = transform.FindChild("Pop").GetComponent<RectTransform>();
		// Height is the content height plus a quarter of the character image height, e.g. 400 +
		// 0.25 × 200 = 500.
		bg.sizeDelta = new Vector2(0f, contentHolder.rect.height + iconCharacter.GetComponent<RectTransform>().rect.height*0.25f);
	}

	public void ClosePopup() {
		PopupManager.Instance.hidePopUp ();
	}

	public void SendReport() {
		
	}
}
