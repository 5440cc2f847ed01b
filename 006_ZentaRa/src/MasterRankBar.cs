/*
 * Shows the player's master points as a three-part progress bar between the current and next
 * master rank icons. LoadData reads the points and works out the current and next ranges. It turns
 * the progress into a 0–100 percentage, maps that onto fill amounts for the left, center and right
 * images, and tweens those fills one after another. The width shares used for the mapping are
 * measured by InitLayout in Start, so LoadData must run after Start.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using static FenroTor.Tools;
using FenroTor.Functions;
using FenroTor.Values;
using FenroTor.Definitions;
using TMPro;
using DG.Tweening;
using ZentaRa.ConnectionManager;

public class MasterRankBar : MonoBehaviour
{
	/// <summary>
	/// Seconds the tweens take to fill the whole bar; each segment gets the slice of this time that
	/// matches its share of the total width.
	/// </summary>
	private const float animationLength = 1.5f;

    [Header("Master Rank Images")]
    public Image rankActual;
    public Image rankNext;

    [Header("Master Progress Bars")]
    public Image progressBarLeft;
    public Image progressBarCenter;
    public Image progressBarRight;

    [Header("Bars Backgrounds")]
	public Image[] background;

    private int pointsActual;
    private int pointsNext;
    private MasterRange rangeActual;
    private MasterRange rangeNext;

    private float percentage;
    /// <summary>
    /// Share of the total bar width, from 0 to 100, taken by the left image; the right segment
    /// reuses it, so the left and right images are treated as equal in width.
    /// </summary>
    private float sidePercentage;
    private float centerPercentage;
    private float percentageFillLeft;
    private float percentageFillCenter;
    private float percentageFillRight;

    void Start()
    {
        InitLayout();
        SetBackgroundColor();
    }

    /// <summary>
    /// Inicia el progessbar
    /// </summary>
    void InitLayout()
    {
        // Example: image widths of 100, 200 and 100 give sidePercentage 25 and centerPercentage
        // 50.
        float totalImagesWidth = progressBarLeft.GetPixelAdjustedRect().width + progressBarCenter.GetPixelAdjustedRect().width + progressBarRight.GetPixelAdjustedRect().width;
        this.sidePercentage = progressBarLeft.GetPixelAdjustedRect().width * 100 / totalImagesWidth;
        this.centerPercentage =  progressBarCenter.GetPixelAdjustedRect().width * 100 / totalImagesWidth;
    }

    /// <summary>
    /// Carga los datos del progreso actual del puntos
    /// </summary>
    public void LoadData()
    {
        this.SetRanges();
        this.GetPercentage();
        this.AnimateBar();
    }

    /// <summary>
    /// Asigna valores en los rangos del center de progreso
    /// </summary>
    private void SetRanges()
    {
        this.pointsActual = ConnectionHelper<ZentaRa.ConnectionManager.UserHelper>.Instance.userInfo.MasterPoints;
        this.rangeActual = Master.MasterPointsToRange(this.pointsActual);
        this.rangeNext = Master.NextRange(this.rangeActual);
        // The next range's enum value is used as the point threshold for reaching it.
        this.pointsNext = (int)this.rangeNext;

		this.rankActual.sprite = Atlas.MasterPointsToSprite(this.pointsActual);
        // When NextRange gives back the same range, there is no higher rank to show, so the
        // next-rank icon is hidden.
        if (this.rangeActual != this.rangeNext)
            this.rankNext.sprite = Atlas.MasterPointsToSprite(this.pointsNext);
        else
            this.rankNext.gameObject.SetActive(false);
    }

    /// <summary>
    /// Calcula el porcentage solo en la zona del center
    /// </summary>
    private void GetPercentage()
    {
        MasterRange[] values = (MasterRange[])Enum.GetValues(this.rangeActual.GetType());
        int actualIndex = Array.IndexOf(values, this.rangeActual);

        // In the first range, progress runs from zero; the operands are ints, so the division
        // truncates, and 75 of 200 points gives 37.
        if (actualIndex == 0)
        {
            this.percentage = this.pointsActual * 100 / this.pointsNext;
        }
        else
        {
            ZentaRa.Debug.Log(((int)this.rangeActual).ToString() + " - " + this.pointsActual.ToString() + " / " + ((int)this.rangeNext).ToString() + " - " + ((int)this.rangeActual).ToString());  

            // In later ranges, progress is measured from the previous range's value up to the
            // current range's value; for example, 150 points between 100 and 200 gives 50.
            this.percentage = (this.pointsActual - (int)Master.PrevRange(this.rangeActual)) * 100 / ((int)this.rangeActual - (int)Master.PrevRange(this.rangeActual));
        }


        // The percentage is mapped onto the three segments: the segment it falls in is partly
        // filled, the ones before it are full and the ones after it are empty. With side 25 and
        // center 50, a percentage of 60 gives left 1, center 0.7 and right 0.
        if (this.percentage < this.sidePercentage)
        {
            this.percentageFillLeft = this.percentage * 100 / this.sidePercentage / 100;
            this.percentageFillCenter = 0;
            this.percentageFillRight = 0;
        }
        else if (this.percentage > this.sidePercentage && this.percentage < this.sidePercentage + this.centerPercentage)
        {
            this.percentageFillLeft = 1.0f;
            this.percentageFillCenter = (this.percentage - this.sidePercentage) * 100 / this.centerPercentage / 100;
            this.percentageFillRight = 0;
        }
        else if (this.percentage > this.sidePercentage + this.centerPercentage)
        {
            this.percentageFillLeft = 1.0f;
            this.percentageFillCenter = 1.0f;
            this.percentageFillRight = (this.percentage - (this.sidePercentage + this.centerPercentage)) * 100 / this.sidePercentage / 100;
        }
    }

    /// <summary>
    /// Anima la barra cuando cambian los valores
    /// </summary>
    private void AnimateBar()
    {
		Sequence s = DOTween.Sequence();

        // The segments tween in sequence, each lasting 1.5 s times its width share, so filling the
        // full bar takes about 1.5 s in total.
        s.Append(this.progressBarLeft.DOFillAmount(this.percentageFillLeft, animationLength * (this.sidePercentage / 100)));
		s.Append(this.progressBarCenter.DOFillAmount(this.percentageFillCenter, animationLength * (this.centerPercentage / 100)));
		s.Append(this.progressBarRight.DOFillAmount(this.percentageFillRight, animationLength * (this.sidePercentage / 100)));

		s.SetEase (Ease.OutSine);
    }

    /// <summary>
    /// Establece los color a los background de los pointsbar
    /// </summary>
    private void SetBackgroundColor()
    {
		// The current app color at half opacity is applied to every background image.
		Color backgroundColor = Colors.appColors[DataStorage.gameSettings.AppColor];
		backgroundColor.a = 0.5f;
        for(int i = 0; i < this.background.Length; i++)
            this.background[i].color = backgroundColor;
    }
}
