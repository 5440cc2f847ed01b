/*
 * Drives the info bar that slides over a league stats histogram and shows the details of whichever
 * bar it touches. At start the texts are blanked and the contract label is hidden until the first
 * contact. When the bar's trigger enters a collider named BarHistogram, the deal and bar ids,
 * share of answers, contract with suit sprite, declarer and result are copied from that bar's
 * ScaleScript. loadDealResults later opens the results section for the last deal touched.
 */
using static FenroTor.Tools;
using FenroTor.Values;
using ZentaRa.Model;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class ResultsLeagueStatsInfoBar : MonoBehaviour {

    public TextMeshProUGUI idBarText, contractText, declarerText, resultText, scoreText, percentText;

    public int idDeal;

    private void Start() {
        ResizeBarCollider();
        idBarText.text = string.Empty;
        percentText.text = string.Empty;
        contractText.gameObject.SetActive(false);
        resultText.text = string.Empty;
        scoreText.text = string.Empty;
    }

    /// <summary>
    /// The collider is sized from the screen: 0.75% of the width by 20% of the height. On a
    /// 1080×1920 screen that is 8.1 by 384.
    /// </summary>
    private void ResizeBarCollider() {
        GetComponent<BoxCollider2D>().size = new Vector2(ResolutionManager.Instance.ScreenSizePx.x * 0.0075f, 
                                                         ResolutionManager.Instance.ScreenSizePx.y * 0.2f);
    }
    
    private void OnTriggerEnter2D(Collider2D col) {
        if (col.name == "BarHistogram") {
            ScaleScript scaleBar = col.GetComponent<ScaleScript>();

            idDeal = scaleBar.idDeal;
            idBarText.text = scaleBar.idBar.ToString();
            // One decimal and at least one integer digit: 7.26 shows as "7.3%", 0.04 as "0.0%".
            percentText.text = string.Format("{0:#0.0}%", scaleBar.percent);

            contractText.text = scaleBar.contract.getValueContract().ToString() + "<sprite=" + Atlas.BidSuitToAtlasId(scaleBar.contract.getSuit()) + ">";
            contractText.color = Colors.bidSuitColors[scaleBar.contract.getSuit()];
            contractText.gameObject.SetActive(true);

            // A double and a redouble are exclusive here; if both flags were set, only the double
            // sprite would be added.
            if (scaleBar.contract.isDouble()) {
                contractText.text += "<sprite=" + Atlas.DoubleToAtlasId() + ">";
            } else if (scaleBar.contract.isReDouble()) {
                contractText.text += "<sprite=" + Atlas.RedoubleToAtlasId() + ">";
            }

            declarerText.text = scaleBar.declarer.ToString();
            // The declarer's color is chosen by the vulnerability flag, which is used as the key
            // into vulnerabilityColors.
            declarerText.color = Colors.vulnerabilityColors[scaleBar.vul];

            // A made contract shows "=", overtricks get a leading plus and undertricks keep their
            // minus sign. For example, 2 shows "+2" and -1 shows "-1".
            resultText.text = scaleBar.result == 0 ? "=" : scaleBar.result > 0 ? "+" + scaleBar.result.ToString() : scaleBar.result.ToString();

            scoreText.text = scaleBar.score.ToString();
        } 
    }

    /// <summary>
    /// idDeal stays 0 until a bar has been touched, so this call passes 0 before any contact.
    /// </summary>
    public void loadDealResults() {
        ResultsLeagueManagerRefs.leagueResultsLogic.SetSection(ResultsLeague.LeagueResultsSections.Results, idDeal);
    }
}
