/*
 * Drives the password-recovery popup. Start fills localized texts, fixed icons and button actions,
 * and accept queues a recover request on ConnectionManagerServer with this object as the callback.
 * The callback methods then report progress and results in the body text.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using DG.Tweening;
using FenroTor.Scenes;
using FenroTor.Sound;
using FenroTor.Localization;
using TMPro;
using ZentaRa.ConnectionManager;


public class PopupForgotLogic : MonoBehaviour, IConnectionCallback
{
    public Image iconHeader;
    public TextMeshProUGUI titleTxt;
    public TextMeshProUGUI bodyTxt;
    public Image iconCharacter;
    public Transform input;
    public Button cancelBtn;
    public Button acceptBtn;
    public RectTransform contentHolder;

    void Start()
    {
        titleTxt.text = FenroTor.Localization.LocalizationManager.instance.GetTextValue("popup.Title.ForgotPass");
        bodyTxt.text = LocalizationManager.instance.GetTextValue("popup.Body.ForgotPass");

        iconHeader.sprite = Resources.Load<Sprite>("Sprites/Common/Popups/imgPopupTitle_" + Icontoppopup.warning.ToString());
        iconCharacter.sprite = Resources.Load<Sprite>("Sprites/Common/Popups/imgPopup_" + PopupCharacter.scientist.ToString());

        acceptBtn.onClick.AddListener(() =>
        {
            SendPassRecover();
        });

        cancelBtn.onClick.AddListener(() =>
        {
            PopupManager.Instance.hidePopUp();
        });

        SetPopupSize();
        gameObject.transform.DOScale(Vector3.zero, 0.5f).From().SetEase(Ease.OutBounce);
    }
    void SetPopupSize()
    {
        // Height is the content plus a quarter of the character icon's height: 400 and 200 give
        // 450.
        transform.FindChild("Pop").GetComponent<RectTransform>().sizeDelta = new Vector2(0, contentHolder.rect.height + iconCharacter.GetComponent<RectTransform>().rect.height * 0.25f);
    }
    public void ClosePopup()
    {
        PopupManager.Instance.hidePopUp();
    }
    public void SendPassRecover()
    {
        // Reads the displayed text of the input's Text child; an empty string sends nothing and
        // gives no feedback.
        string email = input.Find("Text").GetComponent<Text>().text;

        if (!string.IsNullOrEmpty(email))
        {
            ConnectionManagerServer.Manager.addConnection("send pass recover", this, delegate
            {
                global::ZentaRa.Client.User.rememberPassword(email);
            });
        }
    }

    public void onConnectionSuccess(string functionName)
    {
        bodyTxt.text = "Sended!";
        PopupManager.Instance.hidePopUp();
        // Success closes this popup and opens a normal popup with the forgotpasssend text.
        PopupManager.Instance.showPopupNormal(TextTag.forgotpasssend, PopupCharacter.bandit);
    }

    public void onConnectionError(string functionName, System.Exception e)
    {
        // Only the exception text is checked: one containing "user not found" gets the not-found
        // message, and everything else gets the generic error.
        if (e.ToString().Contains("user not found"))
        {
            bodyTxt.text = "Email not found in our database.";
        }
        else
        {
            bodyTxt.text = "Error sending...";
        }
    }

    public void showLoading(string functionName)
    {
        bodyTxt.text = "Sending...";
    }

    /// <summary>
    /// Left empty, so the last progress or result text stays in the body.
    /// </summary>
    public void hideLoading(string functionName)
    {
    }
}
