/*
 * Fills the bidding screen's labels from localization keys as soon as the component wakes, and
 * fills them again each time LocalizationManager raises its language-change event. Awake
 * subscribes before the first LoadLanguage call, and OnDestroy removes the same handler.
 */
using UnityEngine;
using TMPro;
using ZentaRa;
using FenroTor.Localization;
using FenroTor.Scenes;
using Debug = ZentaRa.Debug;

public class BiddingLanguageManager : MonoBehaviour, ILocalization
{  
    private const string tracePrefix = "[BIDDING LANG.MANAGER] ";

    public TextMeshProUGUI labelHelp;

    public TextMeshProUGUI tricksLabel;
    public TextMeshProUGUI bonusLabel;

    public TextMeshProUGUI NHpLabel;
    public TextMeshProUGUI WHpLabel;
    public TextMeshProUGUI SHpLabel;
    public TextMeshProUGUI EHpLabel;

    public TextMeshProUGUI partialLabel;
    public TextMeshProUGUI gameLabel;

    public TextMeshProUGUI labelSystem;
    public TextMeshProUGUI labelHand;
    public TextMeshProUGUI labelPractise;

	void Awake()
	{
        // Subscribing here ties the handler to the singleton's lifetime, so OnDestroy must remove
        // it or the event would keep calling into a destroyed component.
        LocalizationManager.instance.OnChangeLanguage += OnChangeLanguage;

        LoadLanguage();
    }

    void OnDestroy()
    {
        LocalizationManager.instance.OnChangeLanguage -= OnChangeLanguage;//removed listener
    }
	
    public void LoadLanguage()
    {
        Debug.Log(tracePrefix + "Loading language...");

        LocalizationManager.SetTraslationUpper (labelHelp, "bid.Help");

        LocalizationManager.SetTraslation (tricksLabel, "general.Tricks");
        LocalizationManager.SetTraslationUpper (bonusLabel, "general.Bonus");

        // All four seat labels take the same key, so every seat shows identical text.
        LocalizationManager.SetTraslationUpper (NHpLabel, "bid.Hp");
        LocalizationManager.SetTraslationUpper (WHpLabel, "bid.Hp");
        LocalizationManager.SetTraslationUpper (SHpLabel, "bid.Hp");
        LocalizationManager.SetTraslationUpper (EHpLabel, "bid.Hp");

        LocalizationManager.SetTraslationUpper (partialLabel, "general.Partial");
        LocalizationManager.SetTraslationUpper (gameLabel, "general.Game");
    }

    // Set language text
    public void  OnChangeLanguage(SmartLocalization.LanguageManager languageManager)
    {
        // The language manager argument is ignored, and LoadLanguage reads every label again
        // through LocalizationManager.
        LoadLanguage();
    }
}
