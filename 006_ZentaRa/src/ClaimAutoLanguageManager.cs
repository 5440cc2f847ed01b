/*
 * Keeps the single auto-claim prompt label in the current language. Awake subscribes to
 * LocalizationManager's change event and sets the text, each change sets it again, and OnDestroy
 * unsubscribes so the singleton stops calling a destroyed component.
 */
using UnityEngine;
using TMPro;
using ZentaRa;
using FenroTor.Localization;
using FenroTor.Scenes;
using Debug = ZentaRa.Debug;

public class ClaimAutoLanguageManager : MonoBehaviour, ILocalization
{
    private const string tracePrefix = "[CLAIM AUTO LANG.MANAGER] ";

    public TextMeshProUGUI labelClaimAuto;

	void Awake()
	{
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
        
        LocalizationManager.SetTraslation (labelClaimAuto, "play.Claim.AskDeclarer");
    }

    // Set language text
    public void  OnChangeLanguage(SmartLocalization.LanguageManager languagueManager)
    {
        LoadLanguage();
    }
}
