using System;
using FenroTor.Sound;
using UnityEngine;
using UnityEngine.UI;
using ZentaRa.ConnectionManager;
using ZentaRa.Client;

/// <summary>
/// Purchase screen controller: redeems the promotional code typed in its field, buys the
/// subscriptions of its four buttons from the app store and shows the user's subscription.
/// </summary>
public class PurchaseLogic : MonoBehaviour {
    // The store's products, one a subscription button.
    private const string oneMonthProduct = "subscription_1month";
    private const string threeMonthsProduct = "subscription_3months";
    private const string sixMonthsProduct = "subscription_6months";
    private const string oneYearProduct = "subscription_1year";

    public InputField promotionalCodeInput;
    public TMPro.TextMeshProUGUI activeUntilTxt;
    public TMPro.TextMeshProUGUI daysRemainingTxt;

    void Start() {
        ShowSubscription(ConnectionHelper<UserHelper>.Instance.userInfo);
    }

    /// <summary>
    /// The days left as the server gives them (a negative count shown as 0), and the day they
    /// reach.
    /// </summary>
    void ShowSubscription(UserInfo userInfo) {
        int days = userInfo.DaysLeft < 0 ? 0 : userInfo.DaysLeft;
        activeUntilTxt.text = DateTime.Today.AddDays(days).ToString("d");
        daysRemainingTxt.text = days.ToString();
    }

    /// <summary>
    /// The user's data read again from the server (the hands a code or a purchase added), then shown.
    /// </summary>
    void ReloadUserInfo() {
        ConnectionHelper<UserHelper>.Instance.forceUpdateUserInfo();
        ConnectionHelper<UserHelper>.Instance.getUserInfo(ShowSubscription, delegate { });
    }

    /// <summary>
    /// An empty field sends nothing. A code already redeemed was redeemed by this player when the
    /// player's codes hold it, else used up by another.
    /// </summary>
    public void RedeemButton() {
        string code = promotionalCodeInput.text;
        if (string.IsNullOrEmpty(code)) {
            return;
        }
        SoundManager.Instance.PlaySound(Sound.Tap);
        User user = ConnectionHelper<UserHelper>.Instance.User;
        ServerResponse response = null;
        PromoCode redeemedByYou = null;
        ConnectionManagerServer.Manager.addConnection("redeem code", delegate {
            try {
                response = user.redeemCode(code);
            } catch (ServerException e) {
                if (e.Code == 409) {
                    redeemedByYou = user.getPromoCodes().Find(x => string.Equals(x.CodeName, code, StringComparison.OrdinalIgnoreCase));
                }
                throw;
            }
        }, delegate {
            ReloadUserInfo();
            PopupManager.Instance.showPopupCodeSuccess(response.Description, null);
        }, delegate (Exception e) {
            int error = e is ServerException ? ((ServerException)e).Code : 0;
            if (redeemedByYou != null) {
                PopupManager.Instance.showPopupCodeUsedYou(redeemedByYou.DateRedeem);
            } else if (error == 409) {
                PopupManager.Instance.showPopupCodeUsed();
            } else if (error == 404) {
                PopupManager.Instance.showPopupCodeInvalid();
            } else {
                PopupManager.Instance.showPopupCodeError();
            }
        });
    }

    public void BuyOneMonthButton() { Buy(oneMonthProduct); }

    public void BuyThreeMonthsButton() { Buy(threeMonthsProduct); }

    public void BuySixMonthsButton() { Buy(sixMonthsProduct); }

    public void BuyOneYearButton() { Buy(oneYearProduct); }

    void Buy(string productId) {
        SoundManager.Instance.PlaySound(Sound.Tap);
        StoreManager.Manager.BuyProductID(productId, ReloadUserInfo, delegate (Exception e) {
            ZentaRa.Debug.Log("Error while buying " + productId + ": " + e.ToString());
            PopupManager.Instance.showPopupNormal(TextTag.genericerror, PopupCharacter.scientist);
        });
    }
}
