/*
 * Fills an error-report popup with a title, a body and icons named after enum members. It wires
 * accept to email the typed comment and cancel to the supplied delegate, then sizes the popup and
 * bounces it in.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using DG.Tweening;
using FenroTor.Scenes;
using FenroTor.Sound;
using FenroTor.Localization;
using TMPro;
using FenroTor;


public class PopupErrorReportLogic : MonoBehaviour
{
    public Image iconHeader;
    public TextMeshProUGUI titleTxt;
    public TextMeshProUGUI bodyTxt;
    public Image iconCharacter;
	public Text comment;
    public Button cancelBtn;
    public Button acceptBtn;
	public RectTransform contentHolder;
	

    public void InitPopup(Icontoppopup _icontop, PopupCharacter _iconbot, string _title, string _text, PopupManager.execute codeNo)
    {
        titleTxt.text = _title;
        bodyTxt.text = _text;

        // Sprite paths end with the enum member's name, so each Icontoppopup and PopupCharacter
        // value needs a matching asset under Sprites/Common/Popups.
        iconHeader.sprite = Resources.Load<Sprite>("Sprites/Common/Popups/imgPopupTitle_" + _icontop.ToString());
        iconCharacter.sprite = Resources.Load<Sprite>("Sprites/Common/Popups/imgPopup_" + _iconbot.ToString());

		reportBtnBehaviour btnBeha = new reportBtnBehaviour();

		acceptBtn.onClick.AddListener(() => {
            btnBeha.sendEmail(comment.text);
		});

		cancelBtn.onClick.AddListener(() => {
			   
			codeNo();
		});
		
		SetPopupSize();
		// From() makes the tween start at zero scale and grow back to the current scale over 0.5
		// s.
		gameObject.transform.DOScale(Vector3.zero, 0.5f).From().SetEase(Ease.OutBounce);
    }
	
	void SetPopupSize()
    {
        transform.FindChild("Pop").GetComponent<RectTransform>().sizeDelta = new Vector2(0, contentHolder.rect.height);
	}
    public void ClosePopup()
    {
        PopupManager.Instance.hidePopUp();
    }
}
