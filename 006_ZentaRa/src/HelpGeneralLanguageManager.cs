/*
 * Keeps the general help screen's labels in the active language by mapping each label to a
 * localization key. It follows the same lifecycle as the other help screens: subscribe to
 * LocalizationManager.instance.OnChangeLanguage in Awake, load immediately, and unsubscribe in
 * OnDestroy. Every reload rewrites the labels listed in LoadLanguage through
 * LocalizationManager.SetTraslationUpper, so the shown text depends only on the current language
 * and those keys.
 */
using UnityEngine;
using TMPro;
using FenroTor.Localization;
using SmartLocalization;
using ZentaRa;

public class HelpGeneralLanguageManager : MonoBehaviour, ILocalization
{
    private const string tracePrefix = "[HELP GEN. LANG.MANAGER] ";

    // All labels in Help general scene for localization
    public TextMeshProUGUI labelRef, labelWelcome, labelGoToProfile, labelDefineSystem, labelChoosePractise, 
        labelDeclarer, labelDefence, labelSlams, labelUnusual, labelPlayFree, labelChoosePlay, labelLeage,
        labelWeekly, labelBlitz, labelDaily, labelSuccess, labelBanditPoints, labelHowFar, labelWinHands, 
        labelKeepAccount, labelShare, labelTapHere;

    /// <summary>
    /// Subscribing before the first load means any later language change also triggers a reload,
    /// while the immediate call covers the language already active.
    /// </summary>
    private void Awake()
    {
        LocalizationManager.instance.OnChangeLanguage += OnChangeLanguage;
        LoadLanguage();
    }

    /// <summary>
    /// Removes the handler added in Awake so the singleton's event no longer calls into this
    /// component after it is destroyed.
    /// </summary>
    private void OnDestroy()
    {
        LocalizationManager.instance.OnChangeLanguage -= OnChangeLanguage;
    }

    public void LoadLanguage()
    {
        ZentaRa.Debug.Log(tracePrefix + "Loading language...");

        LocalizationManager.SetTraslationUpper(labelWelcome, "help.General.Welcome");
        LocalizationManager.SetTraslationUpper(labelGoToProfile, "help.General.Profile");
        LocalizationManager.SetTraslationUpper(labelDefineSystem, "help.General.System");
        LocalizationManager.SetTraslationUpper(labelChoosePractise, "help.General.Practise");
        // These labels reuse keys from the practise and home groups rather than help.General ones,
        // so they show the same strings as wherever those keys are used.
        LocalizationManager.SetTraslationUpper(labelDeclarer, "practise.Declarer");
        LocalizationManager.SetTraslationUpper(labelDefence, "practise.Defence");
        LocalizationManager.SetTraslationUpper(labelSlams, "practise.Slam");
        LocalizationManager.SetTraslationUpper(labelUnusual, "practise.Unusual");
        LocalizationManager.SetTraslationUpper(labelPlayFree, "help.General.Free");
        LocalizationManager.SetTraslationUpper(labelChoosePlay, "help.General.Play");
        LocalizationManager.SetTraslationUpper(labelLeage, "home.League");
        LocalizationManager.SetTraslationUpper(labelWeekly, "help.General.Weekly");
        LocalizationManager.SetTraslationUpper(labelBlitz, "home.Blitz");
        LocalizationManager.SetTraslationUpper(labelDaily, "help.General.Daily");
        LocalizationManager.SetTraslationUpper(labelSuccess, "help.General.Points");
        LocalizationManager.SetTraslationUpper(labelBanditPoints, "help.General.Unlock");
        LocalizationManager.SetTraslationUpper(labelHowFar, "help.General.Career");
        LocalizationManager.SetTraslationUpper(labelWinHands, "help.General.Win");
        LocalizationManager.SetTraslationUpper(labelKeepAccount, "help.General.Account");
        LocalizationManager.SetTraslationUpper(labelShare, "help.General.Share");
        LocalizationManager.SetTraslationUpper(labelTapHere, "help.Anytime");
    }

    /// <summary>
    /// Ignores the passed manager and reloads every label.
    /// </summary>
    public void OnChangeLanguage(LanguageManager languagueManager)
    {
        LoadLanguage();
    }
}
