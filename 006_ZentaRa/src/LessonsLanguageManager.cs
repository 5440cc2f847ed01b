/*
 * Shows the translated load-error and retry prompt on the lessons screen. It refreshes that text
 * on each language change through the LanguageManager subscription made in Awake and removed in
 * OnDestroy.
 */
using UnityEngine;
using TMPro;

public class LessonsLanguageManager : MonoBehaviour, FenroTor.Localization.ILocalization
{
    private const string tracePrefix = "[LESSONS LANG.MANAGER] ";

    public TextMeshProUGUI tapRetry;

    void Awake(){
        FenroTor.Localization.LocalizationManager.instance.OnChangeLanguage += OnChangeLanguage;
        LoadLanguage();
    }

    void OnDestroy(){
        FenroTor.Localization.LocalizationManager.instance.OnChangeLanguage -= OnChangeLanguage;
    }

    // Función para identificar los elementos a traducir de la pantalla de lecciones
    public void LoadLanguage(){
        // Two keys joined by a newline, with the case as stored.
        tapRetry.text = FenroTor.Localization.LocalizationManager.GetText("error.NotDataLoad") + "\n" + FenroTor.Localization.LocalizationManager.GetText("error.TapRetry");
    }

    public void OnChangeLanguage(SmartLocalization.LanguageManager languageManager){
        LoadLanguage();
    }
}
