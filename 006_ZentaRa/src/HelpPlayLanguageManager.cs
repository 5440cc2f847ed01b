/*
 * Fills the help screen for the play phases with translated text and refreshes it whenever the
 * language changes. Awake subscribes to the shared SmartLocalization LanguageManager held in
 * LocalizationManager.instance and fills every label at once. OnChangeLanguage repeats that fill,
 * and OnDestroy removes the subscription. LoadLanguage sends each text through SetTraslationUpper,
 * so every label on this screen shows its translation in upper case. LocalizationManager.instance
 * has to be set by LocalizationManager's Awake before this Awake runs, since both the subscription
 * and the lookups read it.
 */
using UnityEngine;
using TMPro;

public class HelpPlayLanguageManager : MonoBehaviour, FenroTor.Localization.ILocalization {

	private const string tracePrefix = "[HELP PLAY LANG.MANAGER] ";

	/// <summary>
	/// Labels assigned in the Unity inspector; LoadLanguage gives each one the translation of a
	/// single key.
	/// </summary>
	public TextMeshProUGUI labelTapToPlay;
	public TextMeshProUGUI labelTouchHold;
	public TextMeshProUGUI labelShowLast;
	public TextMeshProUGUI labelClaim;
	public TextMeshProUGUI labelWinLost;
	public TextMeshProUGUI leadSignalsLabel;
	public TextMeshProUGUI sequenceLabel;
	public TextMeshProUGUI singletonLabel;
	public TextMeshProUGUI doubletonLabel;
	public TextMeshProUGUI secondLabel;
	public TextMeshProUGUI fourthLabel;
	/// <summary>
	/// highestCardLabel1 and highestCardLabel2 are separate labels that show the same key,
	/// help.Play.HighestCard.
	/// </summary>
	public TextMeshProUGUI highestCardLabel1;
	public TextMeshProUGUI thirdLabel;
	public TextMeshProUGUI fifthLabel;
	public TextMeshProUGUI highestCardLabel2;
	public TextMeshProUGUI partnerLabel;
	public TextMeshProUGUI playSignalsLabel;
	public TextMeshProUGUI likeLabel;
	public TextMeshProUGUI dislikeLabel;
	public TextMeshProUGUI oddLabel;
	public TextMeshProUGUI evenLabel;
	public TextMeshProUGUI labelTapHere;

	/// <summary>
	/// Subscribes before the first fill, so any language change after this point also reaches this
	/// screen.
	/// </summary>
	void Awake() {
		FenroTor.Localization.LocalizationManager.instance.OnChangeLanguage += OnChangeLanguage;
		LoadLanguage();
	}

	/// <summary>
	/// Unsubscribing stops the long-lived LanguageManager from calling LoadLanguage on a destroyed
	/// component.
	/// </summary>
	void OnDestroy() {
		FenroTor.Localization.LocalizationManager.instance.OnChangeLanguage -= OnChangeLanguage;
	}

	// Función para identificar los elementos a traducir de la pantalla de ayuda de las fases de Play
	public void LoadLanguage() {
		ZentaRa.Debug.Log(tracePrefix + "Loading language...");
		FenroTor.Localization.LocalizationManager.SetTraslationUpper(this.labelTapToPlay, "help.Play.Tap");
		FenroTor.Localization.LocalizationManager.SetTraslationUpper(this.labelTouchHold, "help.Play.ReviewBid");
		FenroTor.Localization.LocalizationManager.SetTraslationUpper(this.labelShowLast, "help.Play.LastTrick");
		FenroTor.Localization.LocalizationManager.SetTraslationUpper(this.labelClaim, "help.Play.Claim");
		FenroTor.Localization.LocalizationManager.SetTraslationUpper(this.labelWinLost , "help.Play.WonLost");
		FenroTor.Localization.LocalizationManager.SetTraslationUpper(this.leadSignalsLabel, "help.Play.LeadSignal");
		FenroTor.Localization.LocalizationManager.SetTraslationUpper(this.sequenceLabel, "help.Play.Sequence");
		FenroTor.Localization.LocalizationManager.SetTraslationUpper(this.singletonLabel, "help.Play.Singleton");
		FenroTor.Localization.LocalizationManager.SetTraslationUpper(this.doubletonLabel, "help.Play.Doubleton");
		FenroTor.Localization.LocalizationManager.SetTraslationUpper(this.secondLabel, "help.Play.Second");
		FenroTor.Localization.LocalizationManager.SetTraslationUpper(this.fourthLabel, "help.Play.Fourth");
		FenroTor.Localization.LocalizationManager.SetTraslationUpper(this.highestCardLabel1, "help.Play.HighestCard");
		FenroTor.Localization.LocalizationManager.SetTraslationUpper(this.thirdLabel, "help.Play.Third");
		FenroTor.Localization.LocalizationManager.SetTraslationUpper(this.fifthLabel, "help.Play.Fifth");
		FenroTor.Localization.LocalizationManager.SetTraslationUpper(this.highestCardLabel2, "help.Play.HighestCard");
		FenroTor.Localization.LocalizationManager.SetTraslationUpper(this.partnerLabel, "help.Play.Partner");
		FenroTor.Localization.LocalizationManager.SetTraslationUpper(this.playSignalsLabel, "help.Play.PlaySignal");
		FenroTor.Localization.LocalizationManager.SetTraslationUpper(this.likeLabel, "help.Play.Like");
		FenroTor.Localization.LocalizationManager.SetTraslationUpper(this.dislikeLabel, "help.Play.Dislike");
		FenroTor.Localization.LocalizationManager.SetTraslationUpper(this.oddLabel, "help.Play.Odd");
		FenroTor.Localization.LocalizationManager.SetTraslationUpper(this.evenLabel, "help.Play.Even");
		// This label reads a general help key rather than one under help.Play.
		FenroTor.Localization.LocalizationManager.SetTraslationUpper(this.labelTapHere, "help.Anytime");
	}

	/// <summary>
	/// Handler for LanguageManager.OnChangeLanguage; it ignores the manager passed in and rereads
	/// every key through LocalizationManager.
	/// </summary>
	public void OnChangeLanguage(SmartLocalization.LanguageManager languagueManager) {
		LoadLanguage();
	}
}
