/*
 * Fills the home screen buttons with upper-case translations. Awake subscribes to the shared
 * LanguageManager so that OnChangeLanguage refills them after each language switch, and OnDestroy
 * unsubscribes.
 */
using UnityEngine;
using TMPro;

public class HomeLanguageManager : MonoBehaviour, FenroTor.Localization.ILocalization {

	private const string tracePrefix = "[HOME LANG.MANAGER] ";

    public TextMeshProUGUI labelPlay;
    public TextMeshProUGUI labelPractise;
    public TextMeshProUGUI labelBanditsPoints;
    public TextMeshProUGUI labelLessons;

    /// <summary>
    /// The Mini, Master, League and Blitz labels each read their own key under home.
    /// </summary>
    public TextMeshProUGUI labelMini;
    public TextMeshProUGUI labelMaster;
    public TextMeshProUGUI labelLeague;
    public TextMeshProUGUI labelBlitz;

    /// <summary>
    /// Requires LocalizationManager.instance to be set already; the labels are filled right after
    /// subscribing.
    /// </summary>
    void Awake(){
		FenroTor.Localization.LocalizationManager.instance.OnChangeLanguage += OnChangeLanguage;
		LoadLanguage();
	}

	void OnDestroy(){
		FenroTor.Localization.LocalizationManager.instance.OnChangeLanguage -= OnChangeLanguage;
	}

	public void LoadLanguage(){
        FenroTor.Localization.LocalizationManager.SetTraslationUpper(this.labelPlay, "home.Play");
		FenroTor.Localization.LocalizationManager.SetTraslationUpper(this.labelPractise, "home.Practise");
		// The bandit points label reads a key from the profile section, and the lessons label
		// reads a top-level key.
		FenroTor.Localization.LocalizationManager.SetTraslationUpper(this.labelBanditsPoints , "profile.Me.BanditPoints");
		FenroTor.Localization.LocalizationManager.SetTraslationUpper(this.labelLessons, "lessons");

		FenroTor.Localization.LocalizationManager.SetTraslationUpper(this.labelMini, "home.Mini");
		FenroTor.Localization.LocalizationManager.SetTraslationUpper(this.labelMaster, "home.Master");
		FenroTor.Localization.LocalizationManager.SetTraslationUpper(this.labelLeague, "home.League");
		FenroTor.Localization.LocalizationManager.SetTraslationUpper(this.labelBlitz, "home.Blitz");
	}

	public void OnChangeLanguage(SmartLocalization.LanguageManager languageManager){
		LoadLanguage();
	}

}
