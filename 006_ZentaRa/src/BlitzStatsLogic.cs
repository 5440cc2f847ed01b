/*
 * Loads a player's Blitz score history and best and average stats from the connection helpers,
 * then draws the history as a two-sided bar histogram and fills the text labels. LoadStatsAsync
 * drives everything: it shows a loading popup and requests the history. On success it keeps the
 * list, drops a trailing entry whose Score is -1, reads the best-score record, and calls
 * PrintHistogram then PrintItemsStats; on failure it shows errorStats. PrintHistogram clears the
 * old bars, splits the panel height between the positive and negative halves by score range, and
 * adds one bar pair per entry. Language changes re-run PrintItemsStats so localized text
 * refreshes.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using TMPro;
using static FenroTor.Tools;
using FenroTor.Localization;
using ZentaRa;
using ZentaRa.Client;
using ZentaRa.ConnectionManager;
using UnityEngine.UI;

using System.Linq;

public class BlitzStatsLogic : MonoBehaviour , ILocalization {

	#region EVALUATION

	private const int NUMBARS = 25;
	private const string tracePrefix = "[BLITZ STATS] ";

	#endregion

	#region PRIVATE VARIABLES
	// User info
	private Best bestScores;

	// Live order of bars to build the histogram after score is saved
	// The list is stored as First Test - Last Test
	private List<HistoricScore> barsHistogram;
	#endregion

	#region PUBLIC VARIABLES
	// The script that manages the Blitz itself
	public Blitz blitz;

	// The main object that contains all the bars
	public GameObject histogram;

	// Number of games played
	private int totalBlitzPlayed;

	// Storage for the highest and lowest bars in a histogram
	private float maxScore;
	/// <summary>
	/// Both are set by LocateZeroPosition and read by PopulateHistogram to scale bars, so
	/// LocateZeroPosition must run first.
	/// </summary>
	private float minScore;

	// Objects to print the data
	public TextMeshProUGUI topScore;
	public TextMeshProUGUI botScore;
	public TextMeshProUGUI bestScoreTxt;
	public TextMeshProUGUI bestRankTxt;
	public TextMeshProUGUI averageScoreTxt;
	public TextMeshProUGUI averageRankTxt;
	public TextMeshProUGUI dateBestScoreTxt;
	public TextMeshProUGUI dateBestRankTxt;
	public TextMeshProUGUI numGamesAverageScoreTxt;
	public TextMeshProUGUI numGamesAverageRankTxt;

	public SwitchBgResize bestScoreBg;
	public SwitchBgResize averageScoreBg;

    //error text
    public GameObject errorStats;

	#endregion

	#region unity callbacks

	void Awake(){

		// Subscribed here and removed in OnDestroy; the removal works because delegates for the
		// same method and target compare equal, even when they are newly constructed.
		LocalizationManager.instance.OnChangeLanguage += new SmartLocalization.ChangeLanguageEventHandler (OnChangeLanguage);
	}

	void Start () {
        errorStats.SetActive(false);
	}

	void OnDestroy(){
		LocalizationManager.instance.OnChangeLanguage -= new SmartLocalization.ChangeLanguageEventHandler (OnChangeLanguage);
	}

	#endregion

	#region public methods
    public void LoadStatsAsync(){
		
        errorStats.SetActive(false);
     
        PopupManager.Instance.ShowLoading (LoadingSize.Small, LoadingColor.Black, false);

        ConnectionHelper<BlitzHelper>.Instance.getHistoric((List<HistoricScore> historic) => {
            PopupManager.Instance.HideLoading ();
            
            // Only the first successful load stores the history and the total played; later calls
            // reuse the stored list and ignore the newly received one.
            if(barsHistogram == null)
			{
				barsHistogram = historic;
				totalBlitzPlayed = ConnectionHelper<BlitzHelper>.Instance.blitzPlayedTotal;
			}
			// Last() throws on an empty list, so at least one entry is expected here.
			if(barsHistogram.Last().Score == -1) barsHistogram.Remove(barsHistogram.Last());
			bestScores    = ConnectionHelper<UserHelper>.Instance.userInfo.BestScore;
            errorStats.SetActive(false);
            PrintHistogram ();
            PrintItemsStats();
        },(Exception e)=>{
            PopupManager.Instance.HideLoading();
            errorStats.SetActive(true);
        }
        );
    }
	#endregion

	#region  private methods
	
	/// Print the histogram
	private void PrintHistogram()
	{
		// Order matters: old bars are removed, then the min and max used for scaling are computed,
		// then the new bars are built.
		EmptyHistogram ();
		LocateZeroPosition ();
		PopulateHistogram ();
	}


	private void EmptyHistogram(){
		
		Transform topBar = histogram.transform.FindChild("PositiveHis").transform;
		Transform botBar = histogram.transform.FindChild("NegativeHis").transform;
		if (topBar != null)
		{
			foreach (Transform child in topBar) 
			{
				GameObject.Destroy(child.gameObject);
			}
			// Destroy only takes effect at the end of the frame, so detaching now keeps the old
			// bars out of the layout while new ones are added in the same call.
			topBar.DetachChildren();
		}
		if (botBar != null)
		{
			foreach (Transform child in botBar) 
			{
				GameObject.Destroy(child.gameObject);
			}
			botBar.DetachChildren();
		}
	}

	/// Estimate where the separation line of positive total and negative total must be placed
	private void LocateZeroPosition()
	{
		// Max and Min throw on an empty list.
		List<int> scores = barsHistogram.Select(x =>x.Score).ToList();
		maxScore = scores.Max();
		minScore = scores.Min ();
		ZentaRa.Debug.Log (string.Format ("MinScore {0}, MaxScore{1}", minScore, maxScore));

		float topPercentage = 0.0f;

		// Example: max 30 and min -10 give 30 / 40 = 0.75, so the positive half takes three
		// quarters of the flexible height and the negative half a quarter. Only positive scores
		// give 1 and only negative scores give 0.
		if (minScore > 0) topPercentage = 1.0f;
		else if (maxScore < 0) topPercentage = 0f;
		else topPercentage = maxScore / (maxScore - minScore);// Percentage of top over all the bars
		ZentaRa.Debug.Log (string.Format ("topPercentage {0}", topPercentage));

		histogram.transform.FindChild ("PositiveHis").GetComponent<LayoutElement> ().flexibleHeight = topPercentage;
		histogram.transform.FindChild ("NegativeHis").GetComponent<LayoutElement> ().flexibleHeight = 1f - topPercentage;
			
		// A half that no score reaches is labelled "0"; other values are truncated to int.
		topScore.text = maxScore <= 0.0f ? "0" : ((int)maxScore).ToString();
		botScore.text = minScore >= 0.0f ? "0" : ((int)minScore).ToString();
	}

	/// Creates the bars of the histogram
	/// The style is: Score - Score Bottom bars are not showed when they are 0
	private void PopulateHistogram()
	{
		// Bar prefabs are loaded by name from a Resources folder.
		GameObject defaultTopBack = (GameObject)Resources.Load ("BlitzBarHistogramTop");
		GameObject defaultBottomBack = (GameObject)Resources.Load ("BlitzBarHistogramBot");
		Transform topBar = histogram.transform.FindChild("PositiveHis");
		Transform botBar = histogram.transform.FindChild("NegativeHis");
		float score = 0;
		float percentageSize;
		foreach(var scoreEntry in barsHistogram)
		{
			score = scoreEntry.Score;
			ZentaRa.Debug.Log ("Score-> "+score.ToString());
			GameObject barTop = GameObject.Instantiate (defaultTopBack);
			GameObject barBot = GameObject.Instantiate (defaultBottomBack);
			// Every entry gets a bar in both halves so columns line up; the half it does not use
			// gets top 1 and bottom 0, leaving it empty.
			barTop.transform.parent = topBar;
			barBot.transform.parent = botBar;
			
			if (score >= 0){
				// Example: score 15 with max 30 gives 0.5, so the top spacer and the bottom fill
				// each get 0.5. A score of 0 is forced to 0 rather than divided.
				percentageSize = score == 0 ? 0.0f : (score)/maxScore;
				barTop.transform.FindChild ("top").GetComponent<LayoutElement> ().flexibleHeight = 1f-percentageSize;
				barTop.transform.FindChild ("bottom").GetComponent<LayoutElement> ().flexibleHeight = percentageSize;
				barBot.transform.FindChild ("top").GetComponent<LayoutElement> ().flexibleHeight = 1;
				barBot.transform.FindChild ("bottom").GetComponent<LayoutElement> ().flexibleHeight = 0;
			}
			else{
				// Both values are negative, so the ratio is positive: -5 with min -10 gives 0.5.
				percentageSize = score/minScore;
				barBot.transform.FindChild ("top").GetComponent<LayoutElement> ().flexibleHeight = 1f-percentageSize;
				barBot.transform.FindChild ("bottom").GetComponent<LayoutElement> ().flexibleHeight = percentageSize;
				barTop.transform.FindChild ("top").GetComponent<LayoutElement> ().flexibleHeight = 1f;
				barTop.transform.FindChild ("bottom").GetComponent<LayoutElement> ().flexibleHeight = 0;
			}
		}
		
	}

	/// <summary>
	/// Needs bestScores, which only a successful LoadStatsAsync sets; it also runs on every
	/// language change.
	/// </summary>
	private void PrintItemsStats()
	{
		///printItems

		bestScoreTxt.text = bestScores.BestBlitzScore.ToString();
		bestScoreBg.UpdateSize (false);
		bestRankTxt.text = bestScores.BestBlitzPos.ToString();//rank


		averageScoreBg.UpdateSize (false);
		averageScoreTxt.text = bestScores.AvgBlitzScore.ToString();
		averageRankTxt.text = bestScores.AvgBlitzPos.ToString();//rank
		// Dates are formatted as day, full month name and year before passing through
		// Date.MonthTranslate.
		dateBestScoreTxt.text = Date.MonthTranslate(string.Format("{0:dd MMMM yyyy}",bestScores.BestBlitzScoreDate));
		dateBestRankTxt.text = Date.MonthTranslate(string.Format("{0:dd MMMM yyyy}",bestScores.BestBlitzPosDate));
		// The count is followed by the localized text for the key; both labels get the same
		// string.
		numGamesAverageRankTxt.text = string.Format("{0} " + FenroTor.Localization.LocalizationManager.GetText("results.Blitz.BlitzsPlayed") , totalBlitzPlayed);
		numGamesAverageScoreTxt.text = string.Format("{0} " + FenroTor.Localization.LocalizationManager.GetText("results.Blitz.BlitzsPlayed") , totalBlitzPlayed);
	}
	#endregion


	public void LoadLanguage(){
		PrintItemsStats ();
	}

	/// <summary>
	/// The language manager argument is not used; the labels are simply rebuilt.
	/// </summary>
	public void OnChangeLanguage(SmartLocalization.LanguageManager languageManager){
		LoadLanguage ();
	}
}
