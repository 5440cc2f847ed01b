/*
 * Localizes the Blitz results screen: the tab buttons, their load-failure messages, the score
 * captions and the stats block. Awake subscribes to LocalizationManager's language-change event
 * and fills every label at once. Each later change refills the labels, and OnDestroy unsubscribes.
 */
using UnityEngine;
using TMPro;
using ZentaRa;
using FenroTor.Localization;
using FenroTor.Scenes;
using Debug = ZentaRa.Debug;

public class BlitzResultsLanguageManager : MonoBehaviour, ILocalization
{
    private const string tracePrefix = "[BLITZ RES. LANG.MANAGER] ";
    public TextMeshProUGUI btnRank;
    public TextMeshProUGUI errorRank;
    public TextMeshProUGUI btnResults;
    public TextMeshProUGUI errorResults;
    public TextMeshProUGUI btnStats;
    public TextMeshProUGUI errorStats;

    public TextMeshProUGUI infoCompared;
    public TextMeshProUGUI total;
    public TextMeshProUGUI topScoreTitle;
    public TextMeshProUGUI play;
    public TextMeshProUGUI lastBlitzScores;

    // Stats
    public TextMeshProUGUI bestScore;
    public TextMeshProUGUI avScore;
    public TextMeshProUGUI bestRank;
    public TextMeshProUGUI avRank;

	void Awake()
	{
        // Subscribing before the first fill means a later language change is not missed, and the
        // matching removal in OnDestroy keeps the singleton from calling a destroyed object.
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

        LocalizationManager.SetTraslationUpper (btnRank, "results.Rank");
        // Error texts join two looked-up strings with a newline, so they are built here and
        // assigned to text directly, because each SetTraslation call shown takes a single key.
        errorRank.text = LocalizationManager.GetText ("error.NotDataLoad") + "\n" + LocalizationManager.GetText ("error.TapRetry");

        LocalizationManager.SetTraslationUpper (btnResults, "results.Results");
        errorResults.text = LocalizationManager.GetText ("error.NotDataLoad") + "\n" + LocalizationManager.GetText ("error.TapRetry");

        LocalizationManager.SetTraslationUpper (btnStats, "results.Stats");
        errorStats.text = LocalizationManager.GetText ("error.NotDataLoad") + "\n" + LocalizationManager.GetText ("error.TapRetry");

        // These captions use SetTraslation, while the buttons and titles above use the Upper
        // variant. Which variant a label gets is fixed in this method, whatever the language.
        LocalizationManager.SetTraslation (infoCompared, "results.Blitz.AbsPoints");
        LocalizationManager.SetTraslation (total, "play.Score.Total");
        LocalizationManager.SetTraslationUpper (topScoreTitle, "results.Blitz.RankProgress");
        LocalizationManager.SetTraslationUpper (play, "home.Play");

        LocalizationManager.SetTraslation (lastBlitzScores, "results.Blitz.PrevScores");

        // Stats
        LocalizationManager.SetTraslation (bestScore, "results.Blitz.BestScore");
        LocalizationManager.SetTraslation (avScore, "results.Blitz.AvScore");
        LocalizationManager.SetTraslation (bestRank, "results.Blitz.BestRank");
        LocalizationManager.SetTraslation (avRank, "results.Blitz.AvRank");
    }

    // Set language text
    public void  OnChangeLanguage(SmartLocalization.LanguageManager languageManager)
    {
        LoadLanguage();
    }
}
