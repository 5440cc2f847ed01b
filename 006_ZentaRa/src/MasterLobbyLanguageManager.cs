/*
 * Translates the Master lobby's matchmaking texts and its play and cancel buttons in upper case.
 * It refills them whenever the shared LanguageManager reports a language change and unsubscribes
 * when destroyed.
 */
using UnityEngine;
using TMPro;

public class MasterLobbyLanguageManager : MonoBehaviour, FenroTor.Localization.ILocalization {

	private const string tracePrefix = "[MASTER LOBBY LANG.MANAGER] ";

	public TextMeshProUGUI labelLookingForMatch;
	public TextMeshProUGUI labelMatchFound;
	public TextMeshProUGUI labelPlay;
	public TextMeshProUGUI labelCancel;

	/// <summary>
	/// Depends on LocalizationManager.instance already being set; the labels are filled right after
	/// subscribing.
	/// </summary>
	void Awake() {
		FenroTor.Localization.LocalizationManager.instance.OnChangeLanguage += OnChangeLanguage;
		LoadLanguage();
	}

	void OnDestroy() {
		FenroTor.Localization.LocalizationManager.instance.OnChangeLanguage -= OnChangeLanguage;
	}

	// Función para identificar los elementos a traducir de la pantalla del lobby de Master
	public void LoadLanguage() {
		FenroTor.Localization.LocalizationManager.SetTraslationUpper(this.labelLookingForMatch, "lobby.Master.LookingForMatch");
		FenroTor.Localization.LocalizationManager.SetTraslationUpper(this.labelMatchFound, "lobby.Master.MatchFound");
		// The play button reuses the home screen's home.Play key.
		FenroTor.Localization.LocalizationManager.SetTraslationUpper(this.labelPlay, "home.Play");
		FenroTor.Localization.LocalizationManager.SetTraslationUpper(this.labelCancel, "lobby.Master.Cancel");
	}

	public void OnChangeLanguage(SmartLocalization.LanguageManager languageManager){
		LoadLanguage();
	}
}
