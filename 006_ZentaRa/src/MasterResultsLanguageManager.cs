/*
 * Translates the Master results screen's rank, results and stats tabs and refreshes them when the
 * language changes, subscribing in Awake and unsubscribing in OnDestroy. Each tab gets its button
 * label and a two-line error message. The rank and stats tabs also ask their logic, reached
 * through ResultsMasterManagerRefs, to reload filters when that logic exists. Tab buttons and
 * filter labels are upper case, while the stats descriptions keep the case stored in the
 * translations.
 */
using UnityEngine;
using TMPro;

public class MasterResultsLanguageManager : MonoBehaviour, FenroTor.Localization.ILocalization {

    private const string tracePrefix = "[MASTER RES. LANG.MANAGER] ";

    /// <summary>
    /// Inspector-assigned labels, grouped by tab: rank, then results, then stats and the find
    /// label.
    /// </summary>
    public TextMeshProUGUI btnRank;
    public TextMeshProUGUI errorRank;
    public TextMeshProUGUI following;
    public TextMeshProUGUI allRank;
    public TextMeshProUGUI btnResults;
    public TextMeshProUGUI errorResults;
    public TextMeshProUGUI btnStats;
    public TextMeshProUGUI errorStats;
    public TextMeshProUGUI currentMP;
    public TextMeshProUGUI bestMP;
    public TextMeshProUGUI last50Played;
    public TextMeshProUGUI allPlayedGames;
    public TextMeshProUGUI last50;
    public TextMeshProUGUI allStats;
    public TextMeshProUGUI find;

    void Awake(){
        FenroTor.Localization.LocalizationManager.instance.OnChangeLanguage += OnChangeLanguage;
        LoadLanguage();
    }

    void OnDestroy(){
        FenroTor.Localization.LocalizationManager.instance.OnChangeLanguage -= OnChangeLanguage;
    }

    // Función para identificar los elementos a traducir de la pantalla de resultados de Master
    public void LoadLanguage(){
        ZentaRa.Debug.Log(tracePrefix + "Loading language...");
        // Rank
        FenroTor.Localization.LocalizationManager.SetTraslationUpper(this.btnRank, "results.Rank");
        // The not-loaded message and the retry prompt joined with a newline; errorResults and
        // errorStats get the same text.
        this.errorRank.text = FenroTor.Localization.LocalizationManager.GetText("error.NotDataLoad") + "\n" + FenroTor.Localization.LocalizationManager.GetText("error.TapRetry");
        FenroTor.Localization.LocalizationManager.SetTraslationUpper(this.following , "profile.Follow.Following");
        FenroTor.Localization.LocalizationManager.SetTraslationUpper(this.allRank , "results.League.All");
        // Skipped while rankLogic is null, so the labels are still translated.
        if (ResultsMasterManagerRefs.rankLogic != null){
            ResultsMasterManagerRefs.rankLogic.ReloadFilter();
        }
        // Results
        FenroTor.Localization.LocalizationManager.SetTraslationUpper(this.btnResults, "results.Results");
        this.errorResults.text = FenroTor.Localization.LocalizationManager.GetText("error.NotDataLoad") + "\n" + FenroTor.Localization.LocalizationManager.GetText("error.TapRetry");
        // Stats
        FenroTor.Localization.LocalizationManager.SetTraslationUpper(this.btnStats, "results.Stats");
        this.errorStats.text = FenroTor.Localization.LocalizationManager.GetText("error.NotDataLoad") + "\n" + FenroTor.Localization.LocalizationManager.GetText("error.TapRetry");
        // Stats descriptions, set without forcing upper case.
        FenroTor.Localization.LocalizationManager.SetTraslation(this.currentMP, "results.Master.CurrentMP");
        FenroTor.Localization.LocalizationManager.SetTraslation(this.bestMP, "results.Master.BestMP");
        FenroTor.Localization.LocalizationManager.SetTraslation(this.last50Played, "results.Master.Last50");
        FenroTor.Localization.LocalizationManager.SetTraslation(this.allPlayedGames, "results.Master.AllPlayedGames");
        // Fixed text that is not looked up, so it reads the same in every language.
        last50.text = "LAST 50";
        FenroTor.Localization.LocalizationManager.SetTraslationUpper(allStats, "results.League.All");
        if (ResultsMasterManagerRefs.statsLogic != null){
            ResultsMasterManagerRefs.statsLogic.ReloadFilter();
        }
        // The find-players label reuses a key from the profile follow section.
        FenroTor.Localization.LocalizationManager.SetTraslationUpper(find, "profile.Follow.FindPlayers");
    }

    public void OnChangeLanguage(SmartLocalization.LanguageManager languageManager){
        LoadLanguage();
    }
}
