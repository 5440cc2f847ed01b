/*
 * Shows the details of whichever histogram bar its trigger collider touches, and opens that deal's
 * results on request.
 */
using static FenroTor.Tools;
using System;
using UnityEngine;

public class ResultsMiniStatsInfoBar : MonoBehaviour
{
	public TMPro.TextMeshProUGUI idBarText;
	public TMPro.TextMeshProUGUI percentText;
	public TMPro.TextMeshProUGUI contractText;
	public TMPro.TextMeshProUGUI resultText;
	public TMPro.TextMeshProUGUI scoreText;
	
	[HideInInspector()]
	public int idDeal;

	#region BaseMonoBehaviour
	/// <summary>
	/// Sizes the collider, then blanks the labels and hides the contract until a bar is touched.
	/// </summary>
	private void Start()
	{
		ResizeBarCollider();
		idBarText.text = String.Empty;
		percentText.text = String.Empty;
		contractText.gameObject.SetActive(false);
		resultText.text = String.Empty;
		scoreText.text = String.Empty;
	}
	#endregion

	#region InfoLogic
	private void ResizeBarCollider()
	{
		// The collider is 0.75% of screen width by 20% of height, for example 8.1 × 384 px on a
		// 1080 × 1920 screen.
		GetComponent<BoxCollider2D>().size = new Vector2(ResolutionManager.Instance.ScreenSizePx.x * 0.0075f, ResolutionManager.Instance.ScreenSizePx.y * 0.20f);
	}
	#endregion

	#region Collisions
	private void OnTriggerEnter2D(Collider2D col)
	{
		// Only colliders named exactly "BarHistogram" are read, and their ScaleScript supplies
		// every value shown.
		if (col.name=="BarHistogram")
		{
			ScaleScript colScaleScript = col.GetComponent<ScaleScript>();
			
			idDeal = colScaleScript.idDeal;

			idBarText.text = colScaleScript.idBar.ToString();
			// One decimal with at least one integer digit, so 12.34 gives "12.3%".
			percentText.text = String.Format("{0:#0.0}%", colScaleScript.percent);
			contractText.text = "<sprite=" + Atlas.BidSuitMiniToAtlasId(colScaleScript.contract.getSuit(), colScaleScript.contract.getValueContract() == 1) + ">";
			contractText.gameObject.SetActive(true);
			// Zero shows "=", positive results get a "+" (2 gives "+2"), and negative results keep
			// their own minus sign.
			resultText.text = (colScaleScript.result==0)? "=" : (colScaleScript.result>0)? "+" + colScaleScript.result : colScaleScript.result.ToString();
			scoreText.text = colScaleScript.score.ToString();
		}
	}
	#endregion

	#region LinksLogic
	/// <summary>
	/// Opens the Results section for the deal of the last bar touched.
	/// </summary>
	public void loadDealResults()
	{		
		ResultsMiniManagerRefs.miniResultsLogic.SetSection(ResultsMini.MiniResultsSections.Results, idDeal);
	}

	#endregion
}
