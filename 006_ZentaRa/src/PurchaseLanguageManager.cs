using ZentaRa;
using FenroTor.Localization;
using FenroTor.Scenes;
using SmartLocalization;
using TMPro;
using UnityEngine.UI;

/// <summary>
/// The manager of the localization of the Payments screen.
/// </summary>
public class PurchaseLanguageManager : UnityEngine.MonoBehaviour
{
    #region VARIABLES
    // Log file: 
    private const string tracePrefix = "[PURCHASE LANG.MANAGER] ";

    // Payment labels:
    public TextMeshProUGUI oneMonth;
    public TextMeshProUGUI oneMonthDescription;
    public TextMeshProUGUI threeMonths;
    public TextMeshProUGUI threeMonthsDescription;
    public TextMeshProUGUI sixMonths;
    public TextMeshProUGUI sixMonthsDescription;
    public TextMeshProUGUI oneYear;
    public TextMeshProUGUI oneYearDescription;

    // Redemption code:
    public Text promotionalCode;
    /// <summary>
    /// promotionalCode is a Unity UI Text, while redeem is TextMeshPro; both go through the same
    /// setter calls below.
    /// </summary>
    public TextMeshProUGUI redeem;
    /// <summary>
    /// Background behind the redeem button, resized in LoadLanguage to fit the translated text.
    /// </summary>
    public SwitchBgResize redeemBackground;   
    
    // Bottom labels:
    public TextMeshProUGUI subscriptionActiveUntil;
    public TextMeshProUGUI daysRemaining;
    public TextMeshProUGUI purchaseAclaration;
    #endregion VARIABLES

    #region EVENTS
    /// <summary>
    /// This class does not implement ILocalization and LoadLanguage is private, so the text is
    /// refreshed only from Awake and the language event.
    /// </summary>
    private void Awake()
    {
        //Listen for the language change
        LocalizationManager.instance.OnChangeLanguage += OnChangeLanguage;

        //Load text
        LoadLanguage();
    }    

    /// <summary>
    /// Unsubscribe, or the shared event keeps calling into this destroyed component.
    /// </summary>
    private void OnDestroy()
    {
        //Stop listening when we change the scene
        LocalizationManager.instance.OnChangeLanguage -= OnChangeLanguage;
    }
    #endregion EVENTS

    #region METHODS
    /// <summary>
    /// Loads all the localized text into the Payments screen.
    /// </summary>
    private void LoadLanguage()
    {
        Debug.Log(tracePrefix + "Loading language...");

        //Labels:
        LocalizationManager.SetTraslation(oneMonth, "buy.OneMonth");
        LocalizationManager.SetTraslation(oneMonthDescription, "buy.OneMonthDescription");
        LocalizationManager.SetTraslation(threeMonths, "buy.ThreeMonth");
        LocalizationManager.SetTraslation(threeMonthsDescription, "buy.ThreeMonthDescription");
        LocalizationManager.SetTraslation(sixMonths, "buy.SixMonth");
        LocalizationManager.SetTraslation(sixMonthsDescription, "buy.SixMonthDescription");
        LocalizationManager.SetTraslation(oneYear, "buy.Oneyear");
        LocalizationManager.SetTraslation(oneYearDescription, "buy.OneYearDescription");

        //Redeem:
        LocalizationManager.SetTraslation(promotionalCode, "account.PromoCode");
        // The redeem text must be set before redeemBackground.UpdateSize runs, since the
        // background is sized to the localized text. Swapping the order would size it to the old
        // language.
        LocalizationManager.SetTraslationUpper(redeem, "account.Redeem");
        
        //Adjust the background depending on the localized text:
        redeemBackground.UpdateSize(false);

        //Bottom labels:
        LocalizationManager.SetTraslation(subscriptionActiveUntil, "account.SubscriptionActiveUntil");
        // Only the key text is set here; no day count is inserted by this method.
        LocalizationManager.SetTraslation(daysRemaining, "buy.Daysremaining");
        LocalizationManager.SetTraslation(purchaseAclaration, "buy.message");
    }

    /// <summary>
    /// Call to load the correct langauge when the user changes the language.
    /// </summary>
    /// <param name="languageManager"></param>
    public void OnChangeLanguage(LanguageManager languageManager)
    {
        LoadLanguage();
    }
    #endregion METHODS
}
