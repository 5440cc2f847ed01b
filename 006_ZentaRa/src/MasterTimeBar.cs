/*
 * Counts down the time left in the current master game and shows it as a three-part bar and a
 * minutes/seconds label. The remaining seconds come from the server whenever the app resumes, and
 * at Start in the bidding and card play scenes. LoadData fades the bar in and draws it. Update
 * then subtracts the frame time and redraws every frame while the count is not negative. The bar
 * colors follow the app color setting.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using System;
using FenroTor.Values;
using DG.Tweening;
using ZentaRa;

public class MasterTimeBar : MonoBehaviour
{
	/// <summary>
	/// Time the full bar represents, in seconds: 60 × 60 / 5 = 720, which is 12 minutes.
	/// </summary>
	private const float TIME_TOTAL = 60.0f * 60 / 5;
	private const float animationLength = 2.0f;

	[Header("Mast Time Data")]
	public TextMeshProUGUI timeText;
	public Image clockIcon;

	[Header("Mast Time Progress Bars")]
	public Image progressBarLeft;
	public Image progressBarCenter;
	public Image progressBarRight;


	private float timeActual;
	private float percentage;
	private float sidePercentage;
	private float centerPercentage;
	private float percentageFillLeft;
	private float percentageFillCenter;
	private float percentageFillRight;

	private TimeRemainingConnection timeRemainingConnection;

	void Start()
	{
        this.timeRemainingConnection = new TimeRemainingConnection();
		this.InitLayout();
		this.SetColor();

		// Unity calls OnApplicationPause only when the pause state changes, so it is invoked here
		// to fetch the remaining time once when these scenes open.
		if (NavigationManager.ActualScene == FenroTor.Scenes. SceneBridge.Bidding || NavigationManager.ActualScene == FenroTor.Scenes.SceneBridge.Cardplay)
			this.OnApplicationPause(false);
	}

	void Update()
    {
        this.timeActual -= Time.deltaTime;
        // Once the count drops below zero, the bar and text are no longer redrawn and keep their
        // last values.
        if (this.timeActual >= 0)
        {
            this.GetPercentage();
            this.FillBar();
            this.SetText();
        }
	}

	void OnApplicationPause(bool pauseStatus)
	{
		if (!pauseStatus)
		{
			int id = mmHelper.Instance.idGame;
            // The server lookup is asynchronous; LoadData runs in its callback with the seconds
            // left for the game id held by mmHelper.
            this.timeRemainingConnection.getTimeLeft(id, delegate(int time)
			{
				this.LoadData(time);
			});
		}
	}

	/// <summary>
	/// Inicia el progessbar
	/// </summary>
	void InitLayout()
	{
		float totalImagesWidth = progressBarLeft.GetPixelAdjustedRect().width + progressBarCenter.GetPixelAdjustedRect().width + progressBarRight.GetPixelAdjustedRect().width;
		this.sidePercentage = progressBarLeft.GetPixelAdjustedRect().width * 100 / totalImagesWidth;
		this.centerPercentage = progressBarCenter.GetPixelAdjustedRect().width * 100 / totalImagesWidth;
	}

	/// <summary>
	/// Carga los datos del progreso actual del puntos
	/// </summary>
	public void LoadData(int _timeRemaining)
	{
		this.timeActual = _timeRemaining;
		this.ShowBar(true);
		this.GetPercentage();
		this.FillBar();
		this.SetText();
	}

	/// <summary>
	/// Muestra/oculta el timer
	/// </summary>
	void ShowBar(bool _show, bool _immediately = false)
	{
		// The object is activated before it fades in and is deactivated only after a fade-out
		// completes; _immediately makes the fade take no time. A CanvasGroup must be on the same
		// object.
		if (_show) this.gameObject.SetActive(true);
		this.GetComponent<CanvasGroup>().DOFade(_show ? 1 : 0, _immediately ? 0 : 1.0f).SetEase(Ease.OutSine).OnComplete(
			delegate
			{
				if (!_show) this.gameObject.SetActive(false);
			}
		);
	}

    /// <summary>
    /// Calcula el porcentage solo en la zona del center
    /// </summary>
    private void GetPercentage()
    {
        // Example: 360 seconds left gives 50 percent, which the same segment split used by the
        // rank bar then turns into fill amounts.
        this.percentage = (this.timeActual * 100) / TIME_TOTAL;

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
	/// Rellena la barra con los valores actuales
	/// </summary>
	private void FillBar()
	{
        this.progressBarLeft.fillAmount = this.percentageFillLeft;
		this.progressBarCenter.fillAmount = this.percentageFillCenter;
		this.progressBarRight.fillAmount = this.percentageFillRight;
    }

	/// <summary>
	/// Pasa los segundos a texto para mmostrar
	/// </summary>
	private void SetText()
	{
		TimeSpan timeSpan = TimeSpan.FromSeconds(timeActual);
		this.timeText.text = string.Empty;

		// Minutes are shown only when at least one full minute remains; 125 seconds reads "02m
		// 05s" with bold numbers, and 45 seconds reads "45s".
		if (timeSpan.Minutes > 0)
			this.timeText.text = "<b>" + (timeSpan.Minutes < 10 ? "0" : string.Empty) + timeSpan.Minutes.ToString() + "</b>m ";
		this.timeText.text += "<b>" + (timeSpan.Seconds < 10 ? "0" : string.Empty) + timeSpan.Seconds.ToString() + "</b>s";
	}

	/// <summary>
	/// Establece los color de la barra de tiempo y la del texto
	/// </summary>
	private void SetColor()
	{
		Color barColor = Color.white;
		Color textColor = this.timeText.color;
 
		// Each listed app color gets its own lightening amount for the bar, and any other value
		// leaves the bar white; only grey also changes the text color.
		switch(DataStorage.gameSettings.AppColor)
		{
			case AppColor.Blue:
				barColor =  Colors.LightenColor(Colors.appColors[DataStorage.gameSettings.AppColor], 0.75f) ;
				break;
			case AppColor.Green:
				barColor =  Colors.LightenColor(Colors.appColors[DataStorage.gameSettings.AppColor], 0.7f) ;
				break;
			case AppColor.Grey:
				barColor =  Colors.LightenColor(Colors.appColors[DataStorage.gameSettings.AppColor], 1.0f) ;
				textColor = Colors.LightenColor(Color.black, 0.1f);
				break;
			case AppColor.Red:
				barColor =  Colors.LightenColor(Colors.appColors[DataStorage.gameSettings.AppColor], 0.75f) ;				
				break;
		}
		barColor.a = 0.9f;

		this.progressBarLeft.color = barColor;
		this.progressBarCenter.color = barColor;
		this.progressBarRight.color = barColor;
		this.timeText.color = textColor;
	}

	/// <summary>
	/// OnChange para cambio de colores
	/// </summary>
	public void UpdateColor()
	{
		this.SetColor();
	}
}
