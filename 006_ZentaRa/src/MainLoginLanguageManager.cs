/*
 * Translates the login screen and refreshes it when the language changes, subscribing in Awake and
 * unsubscribing in OnDestroy. Only the sign-in button is forced to upper case; the other texts
 * keep the case stored in the translations.
 */
using UnityEngine;
using TMPro;
using UnityEngine.UI;

public class MainLoginLanguageManager : MonoBehaviour, FenroTor.Localization.ILocalization {

	private const string tracePrefix = "[MAIN LOGIN LANG.MANAGER] ";

	public TextMeshProUGUI labelAccount;
	public TextMeshProUGUI labelRemember;
	public TextMeshProUGUI labelForgot;
	public TextMeshProUGUI labelSignIn;
	public TextMeshProUGUI labelOrLogin;
	/// <summary>
	/// The username and password labels are UnityEngine.UI.Text, which LocalizationManager handles
	/// with its own SetTraslation overload.
	/// </summary>
	public UnityEngine.UI.Text labelUsername;
	public UnityEngine.UI.Text labelPass;

	void Awake() {
		FenroTor.Localization.LocalizationManager.instance.OnChangeLanguage += OnChangeLanguage;
		LoadLanguage();
	}

	void OnDestroy() {
		FenroTor.Localization.LocalizationManager.instance.OnChangeLanguage -= OnChangeLanguage;
	}

	// Función para identificar los elementos a traducir de la pantalla de login
	public void LoadLanguage() {
		// The overload is chosen by each label's type, TextMeshProUGUI or Text, and SetTraslation
		// leaves the case unchanged.
		FenroTor.Localization.LocalizationManager.SetTraslation(labelAccount, "login.Account");
		FenroTor.Localization.LocalizationManager.SetTraslation(labelRemember, "login.RememberEmptyPass");
		FenroTor.Localization.LocalizationManager.SetTraslation(labelForgot, "login.ForgotPass");
		FenroTor.Localization.LocalizationManager.SetTraslationUpper(labelSignIn, "login.SignIn");
		FenroTor.Localization.LocalizationManager.SetTraslation(labelOrLogin, "login.LoginFacebook");
		FenroTor.Localization.LocalizationManager.SetTraslation(labelUsername, "login.EmptyUserId");
		FenroTor.Localization.LocalizationManager.SetTraslation(labelPass, "login.EmptyPass");
	}

	public void OnChangeLanguage(SmartLocalization.LanguageManager languageManager){
		LoadLanguage();
	}
}
