/*
 * Localizes the credits screen's section headings. Awake hooks LocalizationManager's
 * language-change event and fills every label, and each later change refills them. OnDestroy
 * removes the hook. Loading here writes no trace message.
 */
using UnityEngine;
using TMPro;
using ZentaRa;
using FenroTor.Localization;
using FenroTor.Scenes;


public class CreditsLanguageManager : MonoBehaviour, ILocalization
{
    private const string tracePrefix = "[CREDITS LANG.MANAGER] ";

    public TextMeshProUGUI labelVersion;
    public TextMeshProUGUI labelDesign;
    public TextMeshProUGUI labelBrain;
    public TextMeshProUGUI labelDoubleDummy;
    public TextMeshProUGUI labelFrontend;
    public TextMeshProUGUI labelCoding1;
    public TextMeshProUGUI labelCoding2;
    public TextMeshProUGUI labelCoding3;
    public TextMeshProUGUI labelCoding4;
    public TextMeshProUGUI labelBackend;
    public TextMeshProUGUI labelOffline;
    public TextMeshProUGUI labelOnline;
    public TextMeshProUGUI labelFeedback;
    public TextMeshProUGUI labelTesters;
    public TextMeshProUGUI labelTranslations;

	void Awake()
	{
        // Subscribing before LoadLanguage means a language change after the first fill still
        // reaches this component.
        LocalizationManager.instance.OnChangeLanguage += OnChangeLanguage;

        LoadLanguage();
    }

    void OnDestroy()
    {
        // Removing the handler keeps the long-lived singleton from calling this component after it
        // is destroyed.
        LocalizationManager.instance.OnChangeLanguage -= OnChangeLanguage;//removed listener
    }
	
    public void LoadLanguage()
    {
        // The version line is built from a translated caption, a space and
        // DataStorage.bundleVersion, so it is rebuilt on every language change as well.
        labelVersion.text = LocalizationManager.GetText ("credits.Version") + " " + DataStorage.bundleVersion;
        LocalizationManager.SetTraslation (labelDesign, "credits.Design");
        LocalizationManager.SetTraslation (labelBrain, "credits.Logic");
        // This heading is a fixed literal and stays the same in every language.
        labelDoubleDummy.text = "Double Dummy";
        LocalizationManager.SetTraslation (labelFrontend, "credits.Frontend");
        // The four coding labels share one key, so each shows the same heading.
        LocalizationManager.SetTraslation (labelCoding1, "credits.Coding");
        LocalizationManager.SetTraslation (labelCoding2, "credits.Coding");
        LocalizationManager.SetTraslation (labelCoding3, "credits.Coding");
        LocalizationManager.SetTraslation (labelCoding4, "credits.Coding");
        LocalizationManager.SetTraslation (labelBackend, "credits.Backend");
        LocalizationManager.SetTraslation (labelOffline, "credits.OffMarket");
        LocalizationManager.SetTraslation (labelOnline, "credits.OnMarket");
        LocalizationManager.SetTraslation (labelFeedback, "credits.Feedback");
        LocalizationManager.SetTraslation (labelTesters, "credits.Testers");
        LocalizationManager.SetTraslation (labelTranslations, "credits.Translations");
    }

    // Set language text
    public void  OnChangeLanguage(SmartLocalization.LanguageManager languageManager)
    {
        LoadLanguage();
    }
}
