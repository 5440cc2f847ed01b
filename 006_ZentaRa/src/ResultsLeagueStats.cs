/*
 * Fills the league statistics section: it highlights the user's current league category, writes
 * the best position and average percentage for each non-mini league into its matching marker, and
 * draws the histogram of played deals. loadStats first hides everything and resets the bars, then
 * a single request for the played deals decides whether the section or a localized message is
 * shown; the best scores are printed on every successful reply.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using FenroTor.Definitions;
using FenroTor.Localization;
using ZentaRa;
using ZentaRa.Client;
using ZentaRa.ConnectionManager;
using UnityEngine;
using UnityEngine.UI;

public class ResultsLeagueStats : MonoBehaviour
{
    public GameObject sectionStats;
    public TMPro.TextMeshProUGUI errorLoading;
    public GameObject histogram;
    public GameObject statusGO;
    HistogramLogic histogramScript;
    ResultsLeagueStats bestScript;
    public Image[] categories;
    public GameObject[] points;
    List<BestLeague> listBestLeague;

    /// <summary>
    /// Caches the histogram logic from the shared references; loadStats resets the bars through the
    /// shared reference directly.
    /// </summary>
    void Awake()
    {
        histogramScript = ResultsLeagueManagerRefs.statsHistogramLogic;
    }

    /// <summary>
    /// Uses the user's league enum value as an index into categories: that image gets alpha 1 and
    /// all others 0.5, and every image takes the RGB of categories[0]. For example, a value of 2
    /// fully lights categories[2].
    /// </summary>
    void printBest()
    {
        int enumUserLeague = ((int)ConnectionHelper<UserHelper>.Instance.userInfo.LeagueTypeEnum);

        Color colorAlfaFull = categories[0].color;
        colorAlfaFull.a = 1f;
        Color colorAlfaNormal = categories[0].color;
        colorAlfaNormal.a = .5f;

        for (int i = 0; i < categories.Length; i++)
        {
            if (i == enumUserLeague)
            {
                categories[i].color = colorAlfaFull;
            }
            else
            {
                categories[i].color = colorAlfaNormal;
            }

        }

        foreach (BestLeague itemLeague in listBestLeague)
        {
            if (!itemLeague.IsMini)
            {
                for (int i = 0; i < points.Count(); i++)
                {
                    // Points are matched by a GameObject name equal to the league type's enum
                    // name; the first text child gets the position, and the second gets the
                    // average with a percent sign.
                    if (itemLeague.GetLeagueType.ToString() == points[i].name)
                    {
                        //posición
                        string pos = itemLeague.GetLeagueRank.Position.ToString();
                        string avg = itemLeague.GetLeagueRank.AvgPercentage.ToString();

                        points[i].GetComponentsInChildren<TMPro.TextMeshProUGUI>()[0].text = pos;
                        points[i].GetComponentsInChildren<TMPro.TextMeshProUGUI>()[1].text = avg + "%";
                    }
                }
            }
        }

    }

    /// <summary>
    /// Starts from a hidden state so nothing stale shows while the request runs.
    /// </summary>
    public void loadStats()
    {
        ResultsLeagueManagerRefs.statsHistogramLogic.resetBars();
        errorLoading.gameObject.SetActive(false);
        sectionStats.SetActive(false);

        PopupManager.Instance.ShowLoading(LoadingSize.Small, LoadingColor.Black, false);

        RankedGame<LeagueHelper>.Instance.currentDealsPlayed((deals) =>
        {
            PopupManager.Instance.HideLoading();

            listBestLeague = ConnectionHelper<UserHelper>.Instance.userInfo.BestScore.BestLeagueList;
            printBest();

            // If the user has not joined, or has played no deals, the section stays hidden and the
            // not-played message is shown.
            if (RankedGame<LeagueHelper>.Instance.isJoined())
            {
                int length = deals.Count;
                if (length > 0)
                {
                    sectionStats.SetActive(true);
                    errorLoading.gameObject.SetActive(false);
                    // Prepares the retry text on the hidden label while the section is shown.
                    errorLoading.text = LocalizationManager.instance.GetTextValue("error.NotDataLoad") + "\n" + LocalizationManager.instance.GetTextValue("error.TapRetry");
                    histogramScript.printBars(deals);
                }
                else
                {
                    sectionStats.SetActive(false);
                    errorLoading.gameObject.SetActive(true);
                    errorLoading.text = LocalizationManager.instance.GetTextValue("results.NotPlayed");
                }

            }
            else
            {
                sectionStats.SetActive(false);
                errorLoading.gameObject.SetActive(true);
                errorLoading.text = LocalizationManager.instance.GetTextValue("results.NotPlayed");
            }




        }, (e) =>
        {
            // Any failure hides the section and shows the retry message.
            PopupManager.Instance.HideLoading();

            sectionStats.SetActive(false);
            errorLoading.gameObject.SetActive(true);
            errorLoading.text = LocalizationManager.instance.GetTextValue("error.NotDataLoad") + "\n" + LocalizationManager.instance.GetTextValue("error.TapRetry");
        });
    }
}
