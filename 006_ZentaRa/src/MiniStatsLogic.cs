/*
 * Loads the stats section. It resets the histogram, hides both the stats panel and the message
 * text, and asks the ranked game for the deals played so far. The callback then shows the stats
 * and draws the bars, shows a not-played message, or, on error, shows a retry message.
 */
using System;
using System.Collections.Generic;
using ZentaRa.ConnectionManager;
using ZentaRa.Client;
using ZentaRa.Utilities;
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using FenroTor.Sound;

public class MiniStatsLogic : MonoBehaviour {
	public GameObject sectionStats;
	public TextMeshProUGUI errorLoading;

	public GameObject histogram;
	public GameObject statusGO;

	private MiniHistogramLogic histogramScript;

	private List<BestLeague> listBestLeague;

	private string section = string.Empty;

	/// <summary>
	/// Write-only; loadStats sets it to "stats", and the callback checks it again when the response
	/// arrives.
	/// </summary>
	public string Section {
		set { 
			section = value;
		}
	}

	// Use this for initialization
	void Awake () {
		histogramScript = ResultsMiniManagerRefs.statsHistogramLogic;
	}

	void Start () {
		
	}


	//////////////////////////////////////////////STATS CHART METHODS///////////////////////////////////
	public void loadStats(){
		histogramScript.resetBars ();

		section = "stats";

		errorLoading.gameObject.SetActive(false);
		sectionStats.SetActive(false);

		PopupManager.Instance.ShowLoading (LoadingSize.Small, LoadingColor.Black, false);
		RankedGame<MiniHelper>.Instance.currentDealsPlayed (deals => {
			PopupManager.Instance.HideLoading ();

			if (RankedGame<MiniHelper>.Instance.isJoined()) {

				// With no deals, or when the player has not joined the ranked game, the not-played
				// message is shown instead.
				int numHands = deals.Count;

				if (numHands > 0) {
					ZentaRa.Debug.Log ("SECTION TIENE: " + section);

					// If section was changed before the response arrived, both the panel and the
					// message stay hidden.
					if (section.Equals ("stats")) {
						sectionStats.SetActive (true);
						errorLoading.gameObject.SetActive (false);
						// Prepares the retry text while the label is still hidden.
						errorLoading.text = FenroTor.Localization.LocalizationManager.instance.GetTextValue ("error.NotDataLoad")
													+ "\n" + FenroTor.Localization.LocalizationManager.instance.GetTextValue ("error.TapRetry");
						histogramScript.printBars ();
					} 
				} else {
					sectionStats.SetActive (false);
					errorLoading.gameObject.SetActive (true);
					errorLoading.text = FenroTor.Localization.LocalizationManager.instance.GetTextValue ("results.NotPlayed");
				}
			} else {
				sectionStats.SetActive (false);
				errorLoading.gameObject.SetActive (true);
				errorLoading.text = FenroTor.Localization.LocalizationManager.instance.GetTextValue ("results.NotPlayed");
			}

		}, e => {
			PopupManager.Instance.HideLoading ();

			sectionStats.SetActive (false);
			errorLoading.gameObject.SetActive (true);
			errorLoading.text = FenroTor.Localization.LocalizationManager.instance.GetTextValue ("error.NotDataLoad")
				+ "\n" + FenroTor.Localization.LocalizationManager.instance.GetTextValue ("error.TapRetry");
		});
	}
}
