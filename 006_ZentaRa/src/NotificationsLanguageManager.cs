/*
 * Translates the notifications screen's error and empty-list labels. It refreshes them on each
 * language change while subscribed to the shared LanguageManager.
 */
using UnityEngine;
using TMPro;

public class NotificationsLanguageManager : MonoBehaviour, FenroTor.Localization.ILocalization {

    private const string tracePrefix = "[NOTIFICATIONS LANG.MANAGER] ";

    public TextMeshProUGUI errorLabel;
    public TextMeshProUGUI noNotificationsLabel;

    void Awake(){
        FenroTor.Localization.LocalizationManager.instance.OnChangeLanguage += OnChangeLanguage;
        LoadLanguage();
    }

    void OnDestroy(){
        FenroTor.Localization.LocalizationManager.instance.OnChangeLanguage -= OnChangeLanguage;
    }

    public void LoadLanguage(){
        // Both labels keep the stored case; errorLabel shows only the not-loaded message, without
        // the retry line used on other screens.
        FenroTor.Localization.LocalizationManager.SetTraslation(errorLabel, "error.NotDataLoad");
        FenroTor.Localization.LocalizationManager.SetTraslation(noNotificationsLabel, "notifications.noNewNotifications");
    }

    public void OnChangeLanguage(SmartLocalization.LanguageManager languageManager){
        LoadLanguage();
    }
}
