using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using System;
using ZentaRa.ConnectionManager;
using ZentaRa.Client;
using TMPro;
using FenroTor.Localization;

/// <summary>
/// Shows the player's deal scores and total beside the daily top scores, reloading from the server
/// on language change.
/// </summary>
public class BlitzResultsLogic : MonoBehaviour, ILocalization {
    private const string tracePrefix = "[BLITZ RESULTS] ";

    public CanvasGroup resultsHolderCV;

    public TextMeshProUGUI totalScore;
    private List<Deal> dealsResults;

    public GameObject panelTopScores;
    public GameObject[] rowsResults;

    private List<BlitzRank> blitzRank;

    public GameObject errorResults;

    void Awake()
    {
        // Unsubscribed in OnDestroy so the localization singleton does not call a destroyed
        // object.
        LocalizationManager.instance.OnChangeLanguage += OnChangeLanguage;
    }

    void OnDestroy()
    {
        LocalizationManager.instance.OnChangeLanguage -= OnChangeLanguage;
    }

    public void LoadResults () {
        // Hide the results
        ShowResults(false);

        // Starts the loading
        PopupManager.Instance.ShowLoading(LoadingSize.Small, LoadingColor.Black);

        // Set the error as deactivate
        errorResults.SetActive(false);

        // Pending blitz deals are checked for upload before the results are fetched.
        ConnectionHelper<DealManager>.Instance.checkIfPendingDealToUpload(FenroTor.Definitions.gamesMode.blitz);

        // The deals are requested only after the daily ranking arrives, and printResults needs
        // both. A failure in either shows errorResults and hides the loading.
        ConnectionHelper<BlitzHelper>.Instance.getBlitzDailyRanking(rank => {
            blitzRank = rank;

            // Reload the results
            ConnectionHelper<BlitzHelper>.Instance.getCurrentDeals(deals => {
                errorResults.SetActive(false);
                PopupManager.Instance.HideLoading();

                dealsResults = deals;

                printResults();
            }, e => {
                ZentaRa.Debug.Log(tracePrefix + e.ToString());
                PopupManager.Instance.HideLoading();
                errorResults.SetActive(true);
            });
        }, e => {
                ZentaRa.Debug.Log(tracePrefix + e.ToString());
                PopupManager.Instance.HideLoading();
                errorResults.SetActive(true);
            });
    }

    private void printResults() {
        int i = 0;
        int userPoints = 0;
        int yourRank = 0;

        // Check if the results are empty

        if (dealsResults.Count() <= 0)
        {
            // With no deals, every row is given null.
            foreach (GameObject row in rowsResults)
            {
                row.GetComponent<blitzRowResults>().setData(null);
            }
        }
        else
        {
            // First deal is not played
            if (dealsResults.First().isPlayed() == false)
            {
                yourRank = 0;
            }
            // Not the first deal, count the points
            else
            {
                // A score of -1 marks a deal with no score. actualScore ends as the last real
                // score, e.g. scores 10, 20, -1 give userPoints 30, actualScore 20 and yourRank
                // 10.
                int actualScore = 0; // Variable to count actual score, and remove it from total score. 
                foreach (Deal deal in dealsResults)
                {
                    if (deal.getScore() != -1)
                    {
                        actualScore = deal.getScore();
                        userPoints += deal.getScore();
                    }
                }
                yourRank = userPoints - actualScore;
            }

            // Results are not empty
            foreach (GameObject row in rowsResults)
            {
                // Rows are filled by index, so dealsResults must have at least as many entries as
                // rowsResults.
                row.GetComponent<blitzRowResults>().setData(dealsResults.ElementAt(i));
                i++;
            }
        }

        // Print the total score anyway
        totalScore.text = userPoints.ToString();

        ShowResults(true);

        // Load the ranking panel
        panelTopScores.GetComponent<blitzTopScores>().setDataBlitzTopScores(blitzRank, yourRank, userPoints);
    }

    // For some instances, we want to hide the results table (another connection sequence going on that also displays the visual indicator)
    private void ShowResults(bool _show) {
        // Only alpha changes, so the rows stay active while hidden.
        resultsHolderCV.alpha = _show ? 1f : 0f;
    }

    /// <summary>
    /// A language change refetches everything, which refreshes the localized row text.
    /// </summary>
    public void LoadLanguage()
    {
        LoadResults();
    }

    public void OnChangeLanguage(SmartLocalization.LanguageManager languageManager)
    {
        LoadLanguage();
    }
}
