/*
 * Translates the League results screen, with its rank, results and stats tabs, and keeps it in
 * step with the current language. Awake subscribes to the shared LanguageManager and fills the
 * labels, OnChangeLanguage fills them again, and OnDestroy unsubscribes. LoadLanguage also asks
 * the rank and results logic of both the League and Mini result screens to reload their filters.
 * It reaches that logic through static references that may be null. Most labels are upper case;
 * handsPlayed keeps the stored case, and result is shortened.
 */
using System;
using UnityEngine;
using TMPro;

public class LeagueResultsLanguageManager : MonoBehaviour, FenroTor.Localization.ILocalization {

    private const string tracePrefix = "[LEAGUE RES. LANG.MANAGER] ";

    public TextMeshProUGUI labelRank;
    public TextMeshProUGUI labelResults;
    public TextMeshProUGUI labelStats;

    /// <summary>
    /// Labels for the three tabs: rank filters, then results columns and wall, then stats.
    /// </summary>
    public TextMeshProUGUI following;
    public TextMeshProUGUI all;
    public TextMeshProUGUI name;
    public TextMeshProUGUI contract;
    public TextMeshProUGUI wall;
    public TextMeshProUGUI addComment;
    public TextMeshProUGUI handsPlayed;
    public TextMeshProUGUI bestResults;
    public TextMeshProUGUI rank;
    public TextMeshProUGUI result;

    /// <summary>
    /// Error labels, one per tab, each showing two translated lines.
    /// </summary>
    public TextMeshProUGUI tapRetryResults;
    public TextMeshProUGUI tapRetryRank;
    public TextMeshProUGUI tapRetryStats;

    public TextMeshProUGUI labelPlay;

    void Awake(){
        FenroTor.Localization.LocalizationManager.instance.OnChangeLanguage += OnChangeLanguage;
        LoadLanguage();
    }

    void OnDestroy(){
        FenroTor.Localization.LocalizationManager.instance.OnChangeLanguage -= OnChangeLanguage;
    }

    // Función para identificar los elementos a traducir de la pantalla de resultados de League
    public void LoadLanguage(){
        ZentaRa.Debug.Log(tracePrefix + "Loading language...");

        FenroTor.Localization.LocalizationManager.SetTraslationUpper(this.labelRank, "results.Rank");
        FenroTor.Localization.LocalizationManager.SetTraslationUpper(this.labelResults, "results.Results");
        FenroTor.Localization.LocalizationManager.SetTraslationUpper(this.labelStats, "results.Stats");
        // Rank
        FenroTor.Localization.LocalizationManager.SetTraslationUpper(this.following , "profile.Follow.Following");
        FenroTor.Localization.LocalizationManager.SetTraslationUpper(this.all , "results.League.All");
        // Each reload is skipped while its logic reference is null, so this screen still gets
        // translated when those references are not set.
        if (ResultsLeagueManagerRefs.rankLogic != null){
            ResultsLeagueManagerRefs.rankLogic.ReloadFilter();
        }
        if (ResultsMiniManagerRefs.rankLogic != null){
            ResultsMiniManagerRefs.rankLogic.ReloadFilter();
        }
        // Results
        FenroTor.Localization.LocalizationManager.SetTraslationUpper(this.name , "profile.Edit.Name");
        FenroTor.Localization.LocalizationManager.SetTraslationUpper(this.contract , "results.League.Contract");
        FenroTor.Localization.LocalizationManager.SetTraslationUpper(this.wall , "results.League.Wall");
        FenroTor.Localization.LocalizationManager.SetTraslationUpper(this.addComment , "results.League.Wall.Add");
        if (ResultsLeagueManagerRefs.resultsLogic != null){
            ResultsLeagueManagerRefs.resultsLogic.ReloadFilter();
        }
        if (ResultsMiniManagerRefs.resultsLogic != null){
            ResultsMiniManagerRefs.resultsLogic.ReloadFilter();
        }
        // Unlike the labels around it, this one keeps the case stored in the translations.
        FenroTor.Localization.LocalizationManager.SetTraslation(this.handsPlayed , "results.League.HandsPlayed");
        FenroTor.Localization.LocalizationManager.SetTraslationUpper(this.bestResults , "results.League.BestRes");
        // Stats
        FenroTor.Localization.LocalizationManager.SetTraslationUpper(this.rank , "results.Rank");
        string translatedResult = FenroTor.Localization.LocalizationManager.GetText("results.League.Result");
        // Translations longer than six characters are cut to five and given a dot, so "Resultado"
        // (9 characters) becomes "RESUL.". A six-letter word stays whole, and the label never
        // shows more than six characters.
        result.text = (translatedResult.Length > 6) ? translatedResult.Substring(0, 5).ToUpper() + "." : translatedResult.ToUpper();

        // The not-loaded message and the tap-to-retry message are joined with a newline so they
        // show on two lines.
        tapRetryResults.text = FenroTor.Localization.LocalizationManager.GetText("error.NotDataLoad") + "\n" + FenroTor.Localization.LocalizationManager.GetText("error.TapRetry");
        tapRetryRank.text = FenroTor.Localization.LocalizationManager.GetText("error.NotDataLoad") + "\n" + FenroTor.Localization.LocalizationManager.GetText("error.TapRetry");
        tapRetryStats.text = FenroTor.Localization.LocalizationManager.GetText("error.NotDataLoad") + "\n" + FenroTor.Localization.LocalizationManager.GetText("error.TapRetry");

        FenroTor.Localization.LocalizationManager.SetTraslationUpper(this.labelPlay, "home.Play");
    }

    public void OnChangeLanguage(SmartLocalization.LanguageManager languagueManager) {
        LoadLanguage();
    }

}
