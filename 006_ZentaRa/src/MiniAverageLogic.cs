/*
 * Animates a vertical average bar over the stats histogram of the mini results screen. The bar
 * starts at the histogram's bottom edge, tweens up to the height for the user's average
 * percentage, and on each frame shows the percentage read back from its own position. Start asks
 * the ranked-game helper for the user rank asynchronously and stores the average and league,
 * setSpritesCategories places the top and bottom league markers, and startAnimate runs the tween.
 * Marker transparency follows the counted value, so a marker turns opaque or faded as the bar
 * passes its threshold. Awake must run first, since every position is derived from the histogram
 * container it caches.
 */
using FenroTor.Sound;
using ZentaRa.Client;
using ZentaRa.ConnectionManager;
using ZentaRa.Model;
using DG.Tweening;
using Holoville.HOTween;
using Holoville.HOTween.Core;
using System;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using ZentaRa;
using GameUtils;
using Debug = ZentaRa.Debug;

public class MiniAverageLogic : MonoBehaviour {

	private const float top = 2.11f;

	private const float bottom = -0.16f;

	public GameObject averageText;

	public Image topCategory;

	public Image botCategory;
    /// <summary>
    /// Tween duration for an average of 100%. startAnimate scales it linearly, so an average of 50%
    /// takes 1 second.
    /// </summary>
    public const float TIMEANIMATION = 2.0f; 

	private TextMeshProUGUI avgPercText;



	private RectTransform histContainer;

	private float average; //El valor real del average

	private LeagueType actualCategory;

	private Color alphaLeague;

	private Color noAlphaLeague;

	public GameObject label0;

	public GameObject label100;

	/// <summary>
	/// Marker thresholds in percent. setSpritesCategories stores them and setColorCategory compares
	/// the counted value against them.
	/// </summary>
	private float percentageTop;

	private float percentageBot;

    private LeagueRank leagueR;
	void Awake(){
		// The histogram's parent rect defines the 0–100% range: its vertical centre minus half its
		// height is the 0% line.
		histContainer = ResultsMiniManagerRefs.statsHistogramLogic.transform.parent.GetComponent<RectTransform>();

	}

	void Start(){
		setInitialPosition();
		avgPercText = averageText.GetComponent<TextMeshProUGUI>();

		// Both the faded and the opaque variant copy the top marker's colour, so the bottom marker
		// also takes that tint after Start.
		alphaLeague = topCategory.color;
		alphaLeague.a = 0.5f;
		noAlphaLeague = topCategory.color;
		noAlphaLeague.a = 1;

		topCategory.color = alphaLeague;
		botCategory.color = noAlphaLeague;

		// The rank arrives in a callback, so average and actualCategory keep their defaults until
		// it fires. A startAnimate call made before then animates to 0, because reset finds no
		// cached rank.
		RankedGame<MiniHelper>.Instance.getUserRankAsync(
            delegate(LeagueRank rank){
                this.leagueR = rank;
                this.actualCategory = ConnectionHelper<UserHelper>.Instance.userInfo.LeagueTypeEnum;

                average = 0;

                // Any exception while reading AvgPercentage is only logged, and average stays at
                // 0.
                try {
                    this.average = (float)this.leagueR.AvgPercentage + 6;
                } catch {
                    Debug.Log ("Error cogiendo el average");
                }

                avgPercText.text = "0%";

            }, delegate(Exception e) {
			}
		);
	}


	/// <summary>
	/// Re-reads the league from the user info and the average from the cached rank (0 while no rank
	/// is cached), then returns the bar to the 0% line. animateBar calls it before every tween.
	/// </summary>
	public void reset(){
		actualCategory = ConnectionHelper<UserHelper>.Instance.userInfo.LeagueTypeEnum;


		average = 0;

		if (this.leagueR != null) {
			average = (float)this.leagueR.AvgPercentage;
		}


		setInitialPosition();

		averageText.GetComponent<TextMeshProUGUI> ().text = "0%";
	}
	/**
         * Coloca la barra en la posicion inicial (0)
         */
	public void setInitialPosition(){


		label0.SetActive (false);


		// Keeps x and z and sets y to the histogram's bottom edge. For example, a container at y 0
		// with height 400 puts the bar at -200.
		this.transform.localPosition = new Vector3(this.transform.localPosition.x, histContainer.localPosition.y - histContainer.rect.height/2, this.transform.localPosition.z);

		// avgPercText is assigned only after the call from Start, so that first call skips the
		// text.
		if (avgPercText != null) {
			avgPercText.text = "0%";
		}
	}

	/**
         * Calcula la posición donde colocar el sprite y colorea
         */
	public void setSpritesCategories(float percentageTop, float percentageBot){
		this.percentageTop = percentageTop;
		this.percentageBot = percentageBot;

		// The C league shows only the top marker, BB only the bottom one, and every other
		// league shows both.
		if (actualCategory == LeagueType.C) {
			botCategory.gameObject.SetActive (false);


			// The icon sprite path is built from the league value plus one.
			topCategory.transform.Find ("icon").GetComponent<Image>().SetSprite ("Sprites/1Dp/General/leagueIcon" + (actualCategory + 1));
			topCategory.transform.localPosition = new Vector3 (topCategory.transform.localPosition.x, positionForTopCategory(percentageTop), 0);

		} else if (actualCategory == LeagueType.BB) {
			topCategory.gameObject.SetActive (false);

			botCategory.transform.Find ("icon").GetComponent<Image>().SetSprite ("Sprites/1Dp/General/leagueIcon" + (actualCategory + 1));
			botCategory.transform.localPosition = new Vector3 (botCategory.transform.localPosition.x, positionForBotCategory(percentageBot), 0);
		} else {
			topCategory.transform.Find ("icon").GetComponent<Image>().SetSprite ("Sprites/1Dp/General/leagueIcon" + (actualCategory + 1));
			topCategory.transform.localPosition = new Vector3 (topCategory.transform.localPosition.x, positionForTopCategory(percentageTop), 0);

			botCategory.transform.Find ("icon").GetComponent<Image>().SetSprite ("Sprites/1Dp/General/leagueIcon" + (actualCategory + 1));
			botCategory.transform.localPosition = new Vector3 (botCategory.transform.localPosition.x, positionForBotCategory(percentageBot), 0);
		}

		// A threshold of -1, or one at the chart's own end (0 for bottom, 100 for top), hides that
		// marker whatever the league.
		if (this.percentageBot == 0 || this.percentageBot == -1) {
			botCategory.gameObject.SetActive (false);
		}

		if (this.percentageTop == 100 || this.percentageTop == -1) {
			topCategory.gameObject.SetActive (false);
		}
	}

	/// <summary>
	/// The top marker stays faded until the value reaches percentageTop. The bottom marker is
	/// opaque only while the value is under percentageBot. With thresholds 70 and 30, a value of 50
	/// fades both markers.
	/// </summary>
	private void setColorCategory(float average){
		if (average < percentageTop) {
			setAlphaCategory (topCategory,true);
		} else {
			setAlphaCategory (topCategory,false);
		}

		if (average >= percentageBot) {
			setAlphaCategory(botCategory, true);
		} else {
			setAlphaCategory(botCategory, false);
		}
	}

	private void setAlphaCategory(Image image, bool semiTransparent){
		Color h = image.color;
		if (semiTransparent) {
			h.a = 0.5f;
		} else {
			h.a = 1;
		}
		image.color = h;
	}

	private int calculatePercentByPos(){
		// Inverse of positionForPercentage, rounded up. With the container centred at 0 and 400
		// high, a bar at y 0 gives (0 - 200 - 0) * -100 / 400 = 50.
		return Mathf.CeilToInt ((histContainer.localPosition.y - histContainer.rect.height / 2 - this.transform.localPosition.y) * -100f / histContainer.rect.height);
	}

	/**
         * Calcula la posicion de la barra en función del porcentaje
         */
	private float positionForBotCategory(float percentage){
		// Shifts the marker down by half its own height from the threshold line. The top marker is
		// shifted up by the same amount.
		return positionForPercentage(percentage) - botCategory.rectTransform.rect.height / 2;
	}

	private float positionForTopCategory(float percentage){
		return positionForPercentage(percentage) + topCategory.rectTransform.rect.height / 2;
	}

	private float positionForPercentage(float percentage){
		// Maps 0–100 linearly onto the container height. With centre 0 and height 400, 25% gives
		// -200 + 100 = -100.
		return histContainer.localPosition.y - histContainer.rect.height / 2 + (histContainer.rect.height * percentage / 100);
	}

	/**
         * Calcula el porcentaje de la posición actual de la barra y lo muestra en pantalla
         */
	private void countBar(){

		// Runs on every tween update, so the text and marker colours follow the moving bar rather
		// than the final average.
		int currentPerc = calculatePercentByPos ();
		avgPercText.text = String.Format("{0:0}%", currentPerc);

		// label0 hides under 10% and shows above it. At exactly 10 its state is left as it was.
		if (currentPerc < 10) {
			label0.SetActive (false);
		} else if (currentPerc > 10) {
            label0.SetActive (true);
		}

		if (currentPerc > 90) {
			label100.SetActive (false);
		}

		setColorCategory (currentPerc);
	}

    private void setAvgEnd(){
        avgPercText.text = String.Format("{0:0}%", this.calculatePercentByPos ());
    }

    private void repositionBar(){
        avgPercText.text = String.Format ("{0:0}%", this.calculatePercentByPos ());
    }
	/**
         * Cuando se complete la animación, la barra tendrá el valor REAL y se muestra en pantalla
         * Cuando se complete la animacion, se mostrara la sprite y color correspondiente a
         * su categoria
         */
	private void setRealAVG(){
		// The final text and colours use the stored average instead of the position-derived value,
		// so countBar's upward rounding does not stay on screen.
		avgPercText.text = String.Format("{0:0}%", average);
		setColorCategory (average);
	}
	/**
         * Anima la barra en función del valor indicado
         */
	private void animateBar(float timeAnimation){
		// reset returns the bar to 0% and refreshes average before the target height is computed
		// from it.
		reset ();

		TweenParms par = new TweenParms ();
		par.Prop ("localPosition", new Vector3(this.transform.localPosition.x, positionForPercentage(average), this.transform.localPosition.z));
		par.OnUpdate (countBar);
		par.OnComplete (setRealAVG);

        // HOTween moves localPosition from the reset position to the target over timeAnimation
        // seconds. It calls countBar on each update and setRealAVG at the end.
        HOTween.To (this.transform, timeAnimation, par);
	}

    public void startAnimate(){
        // Duration is proportional to average at call time. 75% gives 2 * 75 / 100 = 1.5 s, and 0
        // gives an instant tween.
        this.animateBar (MiniAverageLogic.TIMEANIMATION * average / 100);
    }
}
