/*
 * Fills the sign-in, new user, practise and basic guide labels of the main home screen with
 * upper-case translations. It refreshes them on each language change for as long as the component
 * is alive.
 */
using UnityEngine;
using TMPro;

public class MainHomeLanguageManager : MonoBehaviour, FenroTor.Localization.ILocalization {

	private const string tracePrefix = "[MAIN HOME LANG.MANAGER] ";

	public TextMeshProUGUI labelSignIn;
	public TextMeshProUGUI labelNewUser;
	public TextMeshProUGUI labelPractise;
	public TextMeshProUGUI labelBasicGuide;

	/// <summary>
	/// Requires LocalizationManager.instance to be set before this runs; it subscribes and then
	/// fills the labels at once.
	/// </summary>
	void Awake() {
		FenroTor.Localization.LocalizationManager.instance.OnChangeLanguage += OnChangeLanguage;
		LoadLanguage();
	}

	void OnDestroy() {
		FenroTor.Localization.LocalizationManager.instance.OnChangeLanguage -= OnChangeLanguage;
	}

	public void LoadLanguage() {
		FenroTor.Localization.LocalizationManager.SetTraslationUpper(labelSignIn, "login.SignIn");
		FenroTor.Localization.LocalizationManager.SetTraslationUpper(labelNewUser, "login.NewUser");
		FenroTor.Localization.LocalizationManager.SetTraslationUpper(labelPractise, "home.Practise");
		FenroTor.Localization.LocalizationManager.SetTraslationUpper(labelBasicGuide, "home.BasicGuide");
	}

	public void OnChangeLanguage(SmartLocalization.LanguageManager languageManager){
		LoadLanguage();
	}
}
