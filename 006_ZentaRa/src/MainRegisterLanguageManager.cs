/*
 * Translates the user registration form and refreshes it on each language change through the
 * shared LanguageManager subscription. The form mixes TextMeshProUGUI and UnityEngine.UI.Text
 * labels, and LocalizationManager picks the matching overload for each. Two confirmation labels
 * are built from two keys instead of one, and only the accept button is upper case.
 */
using UnityEngine;
using TMPro;
using UnityEngine.UI;

public class MainRegisterLanguageManager : MonoBehaviour, FenroTor.Localization.ILocalization {

	private const string tracePrefix = "[MAIN REGISTER LANG.MANAGER] ";

	public TextMeshProUGUI RegisterLabel;
	public TextMeshProUGUI AcceptLabel;
	public UnityEngine.UI.Text RegisterUsernameLabel;
	public UnityEngine.UI.Text NameLabel;
	public UnityEngine.UI.Text SurnameLabel;
	public UnityEngine.UI.Text MailLabel;
	public UnityEngine.UI.Text MailConfirmationLabel;
	public UnityEngine.UI.Text RegisterPassLabel;
	public UnityEngine.UI.Text PassConfirmationLabel;
	public TextMeshProUGUI RegisterBtn;

	/// <summary>
	/// The subscription needs a live LocalizationManager.instance; the form is filled right after
	/// it.
	/// </summary>
	void Awake() {
		FenroTor.Localization.LocalizationManager.instance.OnChangeLanguage += OnChangeLanguage;
		LoadLanguage();
	}

	void OnDestroy() {
		FenroTor.Localization.LocalizationManager.instance.OnChangeLanguage -= OnChangeLanguage;
	}

	// Función para identificar los elementos a traducir de la pantalla de registro de usuario
	public void LoadLanguage() {
		// These lookups keep the case stored in the translations.
		FenroTor.Localization.LocalizationManager.SetTraslation(RegisterLabel, "register");
		FenroTor.Localization.LocalizationManager.SetTraslation(AcceptLabel, "login.Terms");
		FenroTor.Localization.LocalizationManager.SetTraslation(RegisterUsernameLabel, "register.ID");
		FenroTor.Localization.LocalizationManager.SetTraslation(NameLabel, "register.Name");
		FenroTor.Localization.LocalizationManager.SetTraslation(SurnameLabel, "register.Surname");
		FenroTor.Localization.LocalizationManager.SetTraslation(MailLabel, "register.Email");
		// Built as "<email> (<confirmation>)", so "Email" and "confirmación" give "Email
		// (confirmación)". The password confirmation label below follows the same pattern.
		MailConfirmationLabel.text = FenroTor.Localization.LocalizationManager.GetText("register.Email") + " (" + FenroTor.Localization.LocalizationManager.GetText("register.Confirmation") + ")";
		FenroTor.Localization.LocalizationManager.SetTraslation(RegisterPassLabel, "register.Password");
		PassConfirmationLabel.text = FenroTor.Localization.LocalizationManager.GetText("register.Password") + " (" + FenroTor.Localization.LocalizationManager.GetText("register.Confirmation") + ")";
		FenroTor.Localization.LocalizationManager.SetTraslationUpper(RegisterBtn, "register.Accept");
	}

	public void OnChangeLanguage(SmartLocalization.LanguageManager languageManager){
		LoadLanguage();
	}
}
