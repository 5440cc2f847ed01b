using System;
using System.Collections;
using System.Collections.Generic;
using FenroTor.Definitions;
using ZentaRa.ConnectionManager;
using ZentaRa.Model;
using ZentaRa.Play;
using DG.Tweening;
using GameUtils;
using SmartLocalization;
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using ZentaRa.Utilities;
using Debug = ZentaRa.Debug;
using Suit = ZentaRa.Model.Suit;
using LocalizationManager = FenroTor.Localization.LocalizationManager;
using ZentaRa;

public class Score : MonoBehaviour, FenroTor.Localization.ILocalization, IConnectionCallback
{
	private const string tracePrefix = "[SCORE] ";
	private gamesMode _gameMode;

	public gamesMode GameMode
	{
		// Every read replaces the backing field with the play manager's current mode, so a value
		// given to the setter lasts only until the next read.
		get { return _gameMode = PlayManagerRefs.playManager.gameMode; }
		set { _gameMode = value; }
	}

	private ZentaRa.Play.Play _play;

	public ZentaRa.Play.Play Play
	{
		// Same as GameMode: each read reloads the play from the play manager and discards any
		// value set here.
		get { return _play = PlayManagerRefs.playManager.Play; }
		set { _play = value; }
	}

	private ZentaRa.Client.Deal _deal;

	public ZentaRa.Client.Deal Deal
	{
		get
		{
			// The deal is fetched once, on first read, and then kept, so a later change to
			// DealPlayed is not seen here unless Deal is set again.
			if (_deal == null)
			{
				_deal = PlayManagerRefs.playManager.DealPlayed;
				return _deal;
			}
			else
			{
				return _deal;
			}
		}
		set { _deal = value; }
	}

	private ZentaRa.Model.Position _declarer;

	public ZentaRa.Model.Position Declarer
	{
		get { return _declarer; }
		set { _declarer = value; }
	}

	private ZentaRa.Model.Position _dealer;

	public ZentaRa.Model.Position Dealer
	{
		get { return _dealer; }
		set { _dealer = value; }
	}

	private bool isBestContractsLoaded;

	private mmCardplayConnection mmCardplay;

	//RECT TRANSFORM DEL SCORE ENTERO (scoreHolder) y componentes
	public GameObject scoreHolder;
	public VerticalLayoutGroup scoreHolderVlg;
	public ContentSizeFitter scoreHolderCsf;

	//HORIZONTAL LAYOUT GROUP DE LA FILA DEL BESTCONTRACT (contiene el texto de bestcontract + losangulos + boton)
	public HorizontalLayoutGroup scoreAbstract;

	//LAYLOUT ELEMENT DE LA PILA COLAPSABLE
	//CONDICION: DEBE SER HIJO DIRECTO DE scoreHolder
	public GameObject score;

	public Image scoreBg;

	//LAYLOUT ELEMENT DE CADA FILA COLAPSABLE
	//COND: DEBE SER HIJO DIRECTO DE scoreHolder
	public GameObject playScoreRow;
	//HABRA TANTAS FILAS COMO PUNTUACIONES NECESITEMOS
	public GameObject resultsRow;

	public VerticalLayoutGroup scoreHeaderVlg;

	public GameObject scoreFooter;
	public GameObject footerBlitz;
	public GameObject footerLeague;
	public TextMeshProUGUI totalBlitz; //VARIABLE PARA LA PUNTUACION TOTAL
	public TextMeshProUGUI totalLeague; //VARIABLE PARA LA PUNTUACION TOTAL
	private TextMeshProUGUI total; //REFERENCIA A LA PUNTUACION TOTAL (BLITZ, LEAGUE)
	public TextMeshProUGUI totalBlitzLabel;
	public TextMeshProUGUI totalLeagueLabel;


	//RECT TRANSFORM PARA LOS MAXIMUM (para cambiar la anchura en el footer)
	public RectTransform maximumRt;
	public VerticalLayoutGroup maximumVlg;
	public ContentSizeFitter maximumCsf;
	public VerticalLayoutGroup maximumContentVlg;

	public VerticalLayoutGroup maximumHeaderVlg;

	public TextMeshProUGUI[] maximumPositionLabels;

	//GROUP DE LOS BOTONES "CONTINUE" y "SHOW CARDS"
	public VerticalLayoutGroup scoreBtnsVlg;

	public TextMeshProUGUI labelShowCards;
	public TextMeshProUGUI labelContinue;
	public TextMeshProUGUI labelReplayHand;

	public Image scoreAbstractBg;
	public Image scoreContract;
	public Image scoreContractDoubled;
	public TextMeshProUGUI contractTxt;
	public TextMeshProUGUI scoreDeclarer;
	public TextMeshProUGUI scoreTricks;
	public GameObject maxTricksN;
	public GameObject maxTricksE;
	public GameObject maxTricksS;
	public GameObject maxTricksW;
	public GameObject loadingBestScore;


	public TextMeshProUGUI mpPercentage;
	public Transform percentageMarkerRotation;
	public RectTransform btnShowCardsRt;
	public RectTransform btnReplayHandRt;

	//Posiciones de los N S E W para marcar la vulnerabilidad (tawny y teal)
	public TextMeshProUGUI labelN, labelE, labelS, labelW;

	public Dictionary<ZentaRa.Model.Position, Dictionary<Suit, Vector3[]>> showCardsPositions;

	public GameObject maximum;
	public GameObject scoreButtons;

	public Camera cardsCamera;
	public Image playerBg;


	void Awake()
	{
		FenroTor.Localization.LocalizationManager.instance.OnChangeLanguage += OnChangeLanguage;
		showCardsPositions = new Dictionary<ZentaRa.Model.Position, Dictionary<Suit, Vector3[]>>();
	}

	void OnDestroy()
	{
		FenroTor.Localization.LocalizationManager.instance.OnChangeLanguage -= OnChangeLanguage;
	}


	void InitResultLayout()
	{
		IterateLes(score.transform);
	}

	void InitMaximumLayout()
	{
		IterateLes(maximum.transform);
	}

	void InitButtonsLayout()
	{
		IterateLes(scoreButtons.transform);
	}

	//COND: Cada elemento debe tener un LayoutElement en el editor con anchura mínima y preferida 0
	void IterateLes(Transform _parent)
	{
		// Depth first: a child's LayoutElement gets its size before its parent's does.
		foreach (Transform t in _parent)
		{
			if (t.childCount != 0)
			{
				IterateLes(t);
				SetLes(t);
			}
			else
			{
				SetLes(t);
			}
		}
	}

	void SetLes(Transform _element)
	{
		LayoutElement tempLayoutElement = _element.GetComponent<LayoutElement>();
		if (tempLayoutElement)
		{
			RectTransform tempRt = tempLayoutElement.GetComponent<RectTransform>();
			// Freezes the current laid-out size into the preferred size, so collapseResultScore
			// can tween each row from its real height down to 0.
			tempLayoutElement.preferredHeight = tempRt.rect.height;
			tempLayoutElement.preferredWidth = tempRt.rect.width;
		}
	}

	void InitResultFooter()
	{
		// Reads the session's mode rather than GameMode. Every mode other than league and
		// mini gets the blitz footer and total.
		if (DataStorage.gameDataSession.getGameMode() == gamesMode.league
		    || DataStorage.gameDataSession.getGameMode() == gamesMode.mini)
		{
			scoreFooter.transform.FindChild("scoreFooterBlitzGO").gameObject.SetActive(false);
			total = totalLeague;
		}
		else //en caso de que sea blitz por defecto...
		{
			scoreFooter.transform.FindChild("scoreFooterLeagueGO").gameObject.SetActive(false);
			total = totalBlitz;
		}
	}

	//Función que 'desactiva' la funcionalidad de los Layout Components para el score en la fase de Resultados y mostrar Bid
	void ConfigResultLayout()
	{
		Transform resultsRowT = scoreFooter.transform.Find("resultsRow");
		resultsRowT.GetComponent<VerticalLayoutGroup>().enabled = true;
		resultsRowT.GetComponent<ContentSizeFitter>().enabled = true;

		Transform scoreFooterT = score.transform.FindChild("scoreFooter");
		scoreFooterT.GetComponent<LayoutElement>().enabled = false;
		scoreFooterT.GetComponent<VerticalLayoutGroup>().enabled = true;
		scoreFooterT.GetComponent<ContentSizeFitter>().enabled = true;

		score.GetComponent<VerticalLayoutGroup>().enabled = true;
		score.GetComponent<ContentSizeFitter>().enabled = true;

		scoreAbstract.GetComponent<HorizontalLayoutGroup>().enabled = true;
	}

	void MaximumShowLoading(bool _value)
	{
		maximum.transform.Find("maximumContent").FindChild("loadingMaximum").gameObject.SetActive(_value);
	}


	//Función que 'desactiva' la funcionalidad de los Layout Components para el maximum en la fase de Resultados y mostrar Bid
	void ConfigMaximumLayout()
	{
		maximum.GetComponent<VerticalLayoutGroup>().enabled = true;
		maximum.GetComponent<ContentSizeFitter>().enabled = true;
	}

	void ConfigScoreLayout()
	{
		scoreHolderVlg.enabled = true;
		scoreHolderCsf.enabled = true;
		// Spacing is 10% of the maximum panel's height, e.g. a 200-unit panel gives 20 units
		// between items.
		scoreHolderVlg.spacing = maximum.GetComponent<RectTransform>().rect.height * 0.1f;
	}

	// Use this for initialization
	void Start()
	{
		//Inicializo los elementos del score footer en función del gamemode para mostrar los puntos totales
		InitResultFooter();

		//Inicializo el Layout del score (ejemplo: LayoutElements, etc)
		InitResultLayout();

		//Configuro el Layouting de los componentes del score en la Fase de mostrar Bid y finalizacion mano
		ConfigResultLayout();

		//Inicializo el Layout del maximum
		InitMaximumLayout();

		//Configuro el Layout del maximum en la Fase de mostrar Bid y finalizacion mano
		ConfigMaximumLayout();

		MaximumShowLoading(false);

		InitButtonsLayout();
	}

	public void InitScore()
	{
		InitLabels();

		InitScoreBtns();

		ConfigScoreLayout();
	}

	void InitLabels()
	{
		scoreHeaderVlg.gameObject.transform.FindChild("labelResult").GetComponent<TextMeshProUGUI>().text = LocalizationManager.GetText("play.Score.Result").ToUpper();
		maximumHeaderVlg.gameObject.transform.FindChild("labelHeader").GetComponent<TextMeshProUGUI>().text = LocalizationManager.GetText("play.Score.MaxTricks").ToUpper();
		totalBlitzLabel.text = LocalizationManager.GetText("play.Score.Total");
		totalLeagueLabel.text = LocalizationManager.GetText("play.Score.Total");
		// Only the first letter of each localized compass name is shown. Substring(0, 1) throws if
		// a translation is empty.
		labelE.text = LocalizationManager.GetText("bid.East").Substring(0, 1);
		labelS.text = LocalizationManager.GetText("bid.South").Substring(0, 1);
		labelW.text = LocalizationManager.GetText("bid.West").Substring(0, 1);
		labelN.text = LocalizationManager.GetText("bid.North").Substring(0, 1);
	}

	void InitScoreBtns()
	{
		labelContinue.text = LocalizationManager.GetText("play.Score.Continue").ToUpper();
		labelShowCards.text = LocalizationManager.GetText("play.Score.ShowCards").ToUpper();
		labelReplayHand.text = LocalizationManager.GetText("general.ReplayHand").ToUpper();

		// The replay button stays only in league, practise, learning and replay modes and their
		// mini variants. ReplayHand loads a deal only for these modes.
		if (GameMode != gamesMode.league
				&& GameMode != gamesMode.mini
				&& GameMode != gamesMode.practise
				&& GameMode != gamesMode.practiseMini
				&& GameMode != gamesMode.learning
				&& GameMode != gamesMode.learningMini
				&& GameMode != gamesMode.replay
				&& GameMode != gamesMode.replayMini
		)
		{
			btnReplayHandRt.gameObject.SetActive(false);
		}
		HomogeneizeScoreBtns();
	}

	void HomogeneizeScoreBtns()
	{
		// Sizes must be read before auto-sizing is turned off, since they hold the size TextMesh
		// Pro chose for each label.
		float contTxtFontSizeTemp = labelShowCards.fontSize;
		float continueTxtFontSizeTemp = labelContinue.fontSize;
		float replayHandTxtFontSizeTemp = labelReplayHand.fontSize;

		labelContinue.enableAutoSizing = false;
		labelShowCards.enableAutoSizing = false;
		labelReplayHand.enableAutoSizing = false;

		if (contTxtFontSizeTemp < continueTxtFontSizeTemp
				&& contTxtFontSizeTemp < replayHandTxtFontSizeTemp)
		{
			labelContinue.fontSize = contTxtFontSizeTemp;
			labelReplayHand.fontSize = contTxtFontSizeTemp;
		}
		else if (continueTxtFontSizeTemp < contTxtFontSizeTemp
		         && continueTxtFontSizeTemp < replayHandTxtFontSizeTemp)
		{
			labelShowCards.fontSize = continueTxtFontSizeTemp;
			labelReplayHand.fontSize = continueTxtFontSizeTemp;
		}
		else
		{
			labelShowCards.fontSize = replayHandTxtFontSizeTemp;
			labelContinue.fontSize = replayHandTxtFontSizeTemp;
		}

		scoreBtnsVlg.spacing = maximum.GetComponent<RectTransform>().rect.height * 0.1f;
		scoreBtnsVlg.enabled = true;
		scoreBtnsVlg.GetComponent<ContentSizeFitter>().enabled = true;
	}

	public void StartCalculateMaxTricks()
	{
		// The "bestContracts" name must match the cases in onConnectionSuccess, onConnectionError,
		// showLoading and hideLoading.
		ConnectionManagerServer.Manager.addConnection(1000f, "bestContracts", this, calculateBestContracts);
	}

	void ActivateScoreBg()
	{
		scoreBg.gameObject.SetActive(true);
		scoreBg.enabled = true;
	}

	public IEnumerator ActivateResultBg()
	{
		// ShowCardsAnimation sets the depth back to 10 when the hands are shown.
		cardsCamera.depth = 0;
		ActivateScoreBg();
		yield return scoreBg.DOFade(1, 0.75f).WaitForCompletion();
	}

	public System.Collections.IEnumerator alertResult()
	{
		// The best contract calculation starts first, so it runs while the table fades out.
		StartCalculateMaxTricks();

		PlayManagerRefs.tableManager.DeleteBidding();
		PlayManagerRefs.tableManager.trickHolder.gameObject.SetActive(false);
		cardsCamera.gameObject.SetActive(false);

		playerBg.DOFade(0, 0.5f);
		PlayManagerRefs.dataBarManager.GetComponent<CanvasGroup>().DOFade(0, 0.5f);

		var reportHolder = GameObject.Find("reportHolder");
		if (reportHolder != null)
		{
			reportHolder.GetComponent<reportBtnBehaviour>().ShowReportBtn(false);
		}

		if (PlayManagerRefs.playManager.gameMode == gamesMode.master)
		{
			var chatHolder = GameObject.Find("chatHolder");
			if (chatHolder != null)
			{
				chatHolder.GetComponent<ChatBtn>().ShowChatButton(false);
			}
		}

		yield return PlayManagerRefs.tableManager.tableHolder.GetComponent<CanvasGroup>().DOFade(0, 0.5f).WaitForCompletion();

		//GUARDO LOS DATOS EN EL GAMEDATASESSION
		try
		{
			// The result is uploaded in every mode except practise, learning and replay, and their
			// mini variants.
			if (GameMode != gamesMode.practise
			    && GameMode != gamesMode.practiseMini
					&& GameMode != gamesMode.learning
					&& GameMode != gamesMode.learningMini
					&& GameMode != gamesMode.replay
					&& GameMode != gamesMode.replayMini
			)
			{
				PlayManagerRefs.playManager.uploadResult();
			}

			// Mini modes skip the level and colour part of the line, so the contract line starts
			// at the suit sprite.
			if (GameMode != gamesMode.mini
			    && GameMode != gamesMode.practiseMini
				&& GameMode != gamesMode.learningMini
				&& GameMode != gamesMode.replayMini
			)
			{
				//AÑADO EL TRAMO LEV M
				contractTxt.text = "<b><color=#" + FenroTor.Values.Colors.RgbToHex(FenroTor.Values.Colors.bidSuitColors32[Deal.getContract().getSuit()]) + ">"
				                   + Deal.getContract().getValueContract() + "</color></b>";
			}

			//AÑADO EL TRAMO DE LA SUIT COMO ICONO
			contractTxt.text = contractTxt.text + "<sprite=" + FenroTor.Tools.Suit.BidSuitToAtlasId(Deal, GameMode) + ">";
		}
		catch (Exception esp)
		{
			Debug.Log("error en el primer tramo " + esp.ToString());
		}

		//AÑADIMOS EL SIMBOLO DE X O XX si existe
		try
		{
			// Each part of the contract line has its own try, so a failure in one part still
			// leaves the other parts on the line.
			if (Deal.getContract().isDouble())
			{
				contractTxt.text = contractTxt.text + "<sprite=5>";
			}else if(Deal.getContract().isReDouble())
			{
				contractTxt.text = contractTxt.text + "<sprite=6>";
			}
		}
		catch (Exception esp)
		{
			Debug.Log("ERROR on redouble " + esp.ToString());
		}

		//AÑADO EL DECLARER
		try
		{
			//Para el caso de que no sea Minimode
			if (GameMode != gamesMode.mini
			    && GameMode != gamesMode.practiseMini
					&& GameMode != gamesMode.learningMini
					&& GameMode != gamesMode.replayMini
			)
			{
				string tempColor = "";

				// The declarer's colour follows the declaring side's vulnerability: NS for North
				// or South, EW for any other position.
				if ((Declarer == ZentaRa.Model.Position.N
				     || Declarer == ZentaRa.Model.Position.S))
				{
					if (Deal.getVulnerability() == ZentaRa.Model.Vulnerability.All
					    || Deal.getVulnerability() == ZentaRa.Model.Vulnerability.NS)
					{
						tempColor = FenroTor.Values.Colors.RgbToHex(GameUtils.Values.vulnerabilityColors32[true]);
					}
					else
					{
						tempColor = FenroTor.Values.Colors.RgbToHex(GameUtils.Values.vulnerabilityColors32[false]);
					}
				}
				else
				{
					if (Deal.getVulnerability() == ZentaRa.Model.Vulnerability.All
					    || Deal.getVulnerability() == ZentaRa.Model.Vulnerability.EW)
					{
						tempColor = FenroTor.Values.Colors.RgbToHex(GameUtils.Values.vulnerabilityColors32[true]);
					}
					else
					{
						tempColor = FenroTor.Values.Colors.RgbToHex(GameUtils.Values.vulnerabilityColors32[false]);
					}
				}

				contractTxt.text = contractTxt.text + "<b><color=#" + tempColor + "> " + Deal.getDeclarer().ToString() +
				                   "</color></b> ";
			}
			else
			{
				contractTxt.text = contractTxt.text + " ";
			}
		}
		catch (Exception esp)
		{
			Debug.Log("ERROR on declarer " + esp.ToString());
		}

		int overTricks = 0;
		//AÑADO EL NUMERO DE OVERTRICKS
		try
		{
			// For example, a 4-level contract with 9 tricks won gives 9 - (4 + 6) = -1, shown as
			// "-1". With 11 tricks it shows "+1", and with exactly 10 it shows "=".
			overTricks = Play.numWinTricks(Deal.getDeclarer()) - (Deal.getContract().getValueContract() + 6); //ej 7 teórico + 9
			if (overTricks < 0)
			{
				contractTxt.text = contractTxt.text + "-" + Math.Abs(overTricks);
			}
			else if (overTricks > 0)
			{
				contractTxt.text = contractTxt.text + "+" + overTricks;
			}
			else
			{
				contractTxt.text = contractTxt.text + "=";
			}
		}
		catch (Exception esp)
		{
			Debug.Log("Error on overticks " + esp.ToString());
		}

		//CREACIÓN DE LAS FILAS DEL RESULTADO DEL SCORE
		//creamos RESULTADO ENTERO es play.getScoreSummary
		Dictionary<string, int> scoreSummary = Play.getScoreSummary();
		int totalScore = 0;

		int totalUndertrick = 0;
		int totalUndertrickPoint = 0;



		//Recorremos el diccionario donde tenemos MAX SCORE para cada uno de ellos
		foreach (KeyValuePair<string, int> kvp in scoreSummary)
		{
			// Keys are checked in this order: "total" sets the counter target, "undertrick"
			// entries are merged into one row, and every other key gets its own row.
			if (kvp.Key.ToLower().Contains("total"))
			{
				totalScore = kvp.Value;

				//SI EL DECLARER ES EW EL VALOR DE TOTAL NEGATIVO
				if(Utils.isTeam(Play.getDeclarer(), ZentaRa.Model.Position.W))
				{
					// When the declarer is on West's side, the total is negated so it is counted
					// down from 0.
					totalScore = totalScore * -1;
				}
			}
			else if(kvp.Key.ToLower().Contains("undertrick"))
			{
				// Undertrick entries are counted and their absolute values summed. For example,
				// 100 and 200 give "x 2" with 300 points, shown as -300.
				totalUndertrick++;
				if(kvp.Value >= 0)
				{
					totalUndertrickPoint += kvp.Value;
				}else
				{
					totalUndertrickPoint -= kvp.Value;
				}
			}
			else
			{
				//Creamos la fila para el score
				GameObject rowTemp = Instantiate(playScoreRow);

				//Asignamos el nombre
				rowTemp.name = kvp.Key;

				//Colocamos la fila en la pila correspondiente (todas parten de 1 variable estatica que será la pila scorePile)
				rowTemp.transform.SetParent(resultsRow.transform, false);

				//Creamos la "etiqueta de texto para comentar de que trata la puntuación" (contract, overtricks...)
				TextMeshProUGUI rowLabel = rowTemp.transform.FindChild("labelRow").GetComponent<TextMeshProUGUI>();
				rowLabel.text = formatScoreSummary(kvp.Key);

				// The "xN" multiplier is added only when there is more than one overtrick.
				if(kvp.Key.ToLower().Contains("overtrick") && overTricks > 1)
				{
					rowLabel.text = rowLabel.text + " x" + overTricks.ToString();
				}

				TextMeshProUGUI rowPoints = rowTemp.transform.FindChild("txtPoints").GetComponent<TextMeshProUGUI>();
				rowPoints.text = kvp.Value.ToString();

				if (Utils.isTeam(Play.getDeclarer(), ZentaRa.Model.Position.W))
				{
					// For an East-West declarer, each row shows the negative of the value's
					// magnitude, whatever sign the value has.
					rowPoints.text = "-" + Math.Abs(kvp.Value).ToString();
				}
			}
		}

		if(totalUndertrick > 0)
		{
			//Creamos la fila para el score
			GameObject rowTemp = Instantiate(playScoreRow);

			//Asignamos el nombre
			rowTemp.name = "undertricks";

			//Colocamos la fila en la pila correspondiente (todas parten de 1 variable estatica que será la pila scorePile)
			rowTemp.transform.SetParent(resultsRow.transform, false);

			//Creamos la "etiqueta de texto para comentar de que trata la puntuación" (contract, overtricks...)
			TextMeshProUGUI rowLabel = rowTemp.transform.FindChild("labelRow").GetComponent<TextMeshProUGUI>();


			rowLabel.text = FenroTor.Localization.LocalizationManager.instance.GetTextValue("play.Score.Undertrick") + " X " + totalUndertrick.ToString();

			TextMeshProUGUI rowPoints = rowTemp.transform.FindChild("txtPoints").GetComponent<TextMeshProUGUI>();
			rowPoints.text = totalUndertrickPoint.ToString();

			rowPoints.text = (-1 * totalUndertrickPoint).ToString();
		}


		//UNA VEZ DOBLAMOS TODOS LOS COMPONENTES, DESACTIVAMOS LA FILA SCORE
		playScoreRow.SetActive(false);

		//COLOCAMOS LA PILA FUERA DE LA PANTALLA Y LA HACEMOS VISIBLE E INTERACTIVA
		scoreHolder.GetComponent<RectTransform>().anchoredPosition = new Vector2(0, -Screen.height);
		scoreHolder.GetComponentInParent<CanvasGroup>().alpha = 1;
		scoreHolder.GetComponentInParent<CanvasGroup>().blocksRaycasts = true;
		scoreHolder.GetComponentInParent<CanvasGroup>().interactable = true;

		//HACEMOS QUE SE ANIME LA PILA HASTA SU POSICION
		yield return scoreHolder.GetComponent<RectTransform>().DOAnchorPos(Vector2.zero, 0.3f).SetEase(Ease.OutSine).WaitForCompletion();
		// A total of exactly 0 plays the bad result sound.
		if (totalScore > 0)
		{
			try
			{
				SoundManager.Instance.PlaySound(FenroTor.Sound.Sound.GoodResult);
			}
			catch (Exception Ex)
			{
			}
		}
		else
		{
			try
			{
				SoundManager.Instance.PlaySound(FenroTor.Sound.Sound.BadResult);
			}
			catch (Exception Ex)
			{

			}
		}

		//Ponemos el total puntuación a 0
		int tempCounter = 0;

		//RECORREMOS 
		if (totalScore >= 0)
		{
			// The counter steps by 100 while more than 500 remain, then by 10. For 1430 it goes
			// 100, 200 … 1000, then 1010 … 1430. It stops at the first value not below totalScore.
			while (tempCounter < totalScore)
			{
				if (totalScore - tempCounter > 500)
				{
					tempCounter = tempCounter + 100;
					total.text = tempCounter.ToString();
					// WaitForSeconds always waits at least one frame, so this shows roughly one
					// counter step per frame.
					yield return new WaitForSeconds(0.001f);
				}
				else
				{
					tempCounter = tempCounter + 10;
					total.text = tempCounter.ToString();
					yield return new WaitForSeconds(0.001f);
				}
			}
		}
		else
		{
			while (tempCounter > totalScore)
			{
				// tempCounter is negative here, so this sum is the distance still left. For a
				// total of -800 with the counter at -200 it is 600, so the step is 100.
				if (Math.Abs(totalScore) + tempCounter > 500)
				{
					tempCounter = tempCounter - 100;
					total.text = tempCounter.ToString();
					yield return new WaitForSeconds(0.001f);
				}
				else
				{
					tempCounter = tempCounter - 10;
					total.text = tempCounter.ToString();
					yield return new WaitForSeconds(0.001f);
				}
			}
		}

		//Esperamos un momento al terminar el contador
		yield return new WaitForSeconds(0.35f);
	}

	//función donde formateamos el texto para mostrar por pantalla el score
	string formatScoreSummary(string s)
	{
		if (s.ToLower().Contains("contract"))
		{
			return LocalizationManager.GetText("play.Score.Contract");
		}
		else if (s.ToLower().Contains("grandslam"))
		{
			return LocalizationManager.GetText("play.Score.GSlam");
		}
		else if (s.ToLower().Contains("smallslam"))
		{
			return LocalizationManager.GetText("play.Score.SSlam");
		}
		else if (s.ToLower().Contains("gamebonus"))
		{
			return LocalizationManager.GetText("play.Score.GameBonus");
		}
		else if (s.ToLower().Contains("partscore"))
		{
			return LocalizationManager.GetText("play.Score.Partscore");
		}
		else if (s.ToLower().Contains("overtrick"))
		{
			return LocalizationManager.GetText("play.Score.Overtrick");
		}
		else if (s.ToLower().Contains("undertrick"))
		{
			return LocalizationManager.GetText("play.Score.Undertrick");
		}
		else if (s.ToLower().Contains("redoublebonus"))
		{
			return LocalizationManager.GetText("play.Score.RedoubleBonus");
		}
		else if (s.ToLower().Contains("doublebonus"))
		{
			return LocalizationManager.GetText("play.Score.DoubleBonus");
		}
		else
		{
			return s;
		}

	}

	public void animateMPScore()
	{
		double percentage;
		double endPercentage = 0;

		// Only league modes have an MP gauge to animate. Other modes leave it untouched.
		if (GameMode == gamesMode.league || GameMode == gamesMode.mini)
		{

			percentage = Deal.getMyMP().Percentage;

			// Maps 0–100% onto 0 to -180 degrees, e.g. 50% gives -90.
			endPercentage = -(percentage * 180) / 100;
			if (endPercentage != 0)
			{
				percentageMarkerRotation.DOLocalRotate(new Vector3(0, 0, (float)endPercentage), 0.75f).OnUpdate(() =>
				{
					// localEulerAngles.z reads back in 0–360, so -90 reads as 270, and (360 - 270)
					// * 100 / 180 gives 50.
					mpPercentage.text = (Math.Round(((360 - percentageMarkerRotation.localEulerAngles.z) * 100) / 180, 2)).ToString() + " %";

				});
			}
			else
			{
				// At exactly 0% the marker wobbles to -15 and back, with the text fixed at "0 %".
				percentageMarkerRotation.DOLocalRotate(new Vector3(0, 0, -15), 0.75f).SetLoops(2, LoopType.Yoyo)
					.SetEase(Ease.OutSine).OnUpdate(() => { mpPercentage.text = "0" + " %"; });
			}

		}
	}

	void MarkVulnerabilityBestContract(Vulnerability vul)
	{
		// Labels at indices 0 and 2 belong to North-South and 1 and 3 to East-West, so the array
		// needs four entries. Values other than All, NS and EW leave the labels unchanged.
		switch (vul)
		{
			case Vulnerability.All:
				foreach (TextMeshProUGUI tm in maximumPositionLabels)
				{
					tm.color = GameUtils.Values.vulnerabilityColors[true];
					tm.fontStyle = FontStyles.Underline;
				}
				break;
			case Vulnerability.NS:
				maximumPositionLabels[0].color = GameUtils.Values.vulnerabilityColors[true];
				maximumPositionLabels[2].color = GameUtils.Values.vulnerabilityColors[true];
				maximumPositionLabels[1].color = GameUtils.Values.vulnerabilityColors[false];
				maximumPositionLabels[3].color = GameUtils.Values.vulnerabilityColors[false];


				maximumPositionLabels[0].fontStyle = FontStyles.Underline;
				maximumPositionLabels[2].fontStyle = FontStyles.Underline;
				break;
			case Vulnerability.EW:
				maximumPositionLabels[0].color = GameUtils.Values.vulnerabilityColors[false];
				maximumPositionLabels[2].color = GameUtils.Values.vulnerabilityColors[false];
				maximumPositionLabels[1].color = GameUtils.Values.vulnerabilityColors[true];
				maximumPositionLabels[3].color = GameUtils.Values.vulnerabilityColors[true];


				maximumPositionLabels[1].fontStyle = FontStyles.Underline;
				maximumPositionLabels[3].fontStyle = FontStyles.Underline;
				break;
		}

	}

	/// <summary>
	/// Fills the best-contract columns (maxTricksN/E/S/W), one text per strain named after its
	/// BidSuit, with the level of the highest contract that makes for that declarer ("-" when none
	/// makes), and marks the vulnerable pairs on their labels.
	/// </summary>
	public void fillColumnsBestContract(MaxTricks _maxTricks)
	{
		Dictionary<ZentaRa.Model.Position, GameObject> columns = new Dictionary<ZentaRa.Model.Position, GameObject>()
		{
			{ZentaRa.Model.Position.N, maxTricksN},
			{ZentaRa.Model.Position.E, maxTricksE},
			{ZentaRa.Model.Position.S, maxTricksS},
			{ZentaRa.Model.Position.W, maxTricksW}
		};

		foreach (KeyValuePair<ZentaRa.Model.Position, GameObject> column in columns)
		{
			foreach (BidSuit suit in Enum.GetValues(typeof(BidSuit)))
			{
				int level = _maxTricks.MaxContract(suit, column.Key);
				column.Value.transform.Find(suit.ToString()).GetComponent<TextMeshProUGUI>().text = (level > 0) ? level.ToString() : "-";
			}
		}

		MarkVulnerabilityBestContract(Deal.getVulnerability());
		isBestContractsLoaded = true;
	}

	public void calculateBestContracts()
	{
		MaxTricks tempMaxTricks;
		// Best contracts are cached per game mode. They are recalculated when the mode has no
		// entry, or when the entry is for another deal. Practise reuses any entry it already has.
		bool foundMaxTrick = DataStorage.gameDataSession.maxTricks.TryGetValue(GameMode, out tempMaxTricks);
		if (!foundMaxTrick)
		{
			updateMaxTrick();
		}
		else if (GameMode != gamesMode.practise
			&& tempMaxTricks.idDeal != Deal.getId()
			)
		{
			updateMaxTrick();
		}
	}

	private void updateMaxTrick()
	{
		Debug.Log("Calculando nuevo best contract");

		// Dealer is never assigned in this class, so it must hold the deal's dealer before this
		// runs.
		BestContract tempBestContract = new BestContract(
			DataStorage.gameDataSession.DealToPlay.getHand(),
			Dealer,
			new DDSSolver()
		);

		// Overwrites the entry for this mode. onConnectionSuccess reads it back by the same key.
		DataStorage.gameDataSession.maxTricks[GameMode] = new MaxTricks(
			tempBestContract, // aqui va el resultado del DDsCalc con todos los puntos del cliente
			Deal,
			GameMode
			);


	}

	public IEnumerator collapseResultScore()
	{
		float duration = 0;
		Sequence collapseSequence = DOTween.Sequence();
		foreach (Transform row in resultsRow.transform)
		{

			if (row.GetComponent<LayoutElement>() != null)
			{

				// Every row is inserted at time 0, so all rows collapse together over 0.2 s. Rows
				// without a LayoutElement are left as they are.
				collapseSequence.Insert(0, row.GetComponent<LayoutElement>().DOPreferredSize(new Vector2(row.GetComponent<LayoutElement>().preferredWidth, 0f), 0.2f).SetEase(Ease.OutSine));
				duration += 0.2f;
			}

		}
		// Once the footer has collapsed, its sprite moves to the abstract row and the footer is
		// hidden.
		collapseSequence.Insert(0, scoreFooter.GetComponent<LayoutElement>().DOPreferredSize(new Vector2(scoreFooter.GetComponent<LayoutElement>().preferredWidth, 0f), 0.2f).SetEase(Ease.OutSine).OnComplete(() =>
		{
			//reemplazamos la imagen de la parte superior scoreabstract bg (fondo) por el de la parte inferior
			scoreAbstract.GetComponent<Image>().sprite = scoreFooter.GetComponent<Image>().sprite;
			//desactivamos el resultado entero
			scoreFooter.SetActive(false);


		}));
		yield return collapseSequence.WaitForCompletion();

	}

	public void showCards()
	{
				SoundManager.Instance.PlaySound(FenroTor.Sound.Sound.Tap);
		     FenroTor.Functions.Animations.BtnPress(btnShowCardsRt, ShowCardsWrapper);
	}

	void ShowCardsWrapper()
	{
		StartCoroutine(ShowCardsAnimation());
	}

	IEnumerator ShowCardsAnimation()
	{
		// The button is hidden first so it cannot start a second animation while this one runs.
		btnShowCardsRt.gameObject.SetActive(false);

		yield return StartCoroutine(collapseResultScore());

		for (int i = 0; i < PlayManagerRefs.playManager.Players.Count; i++)
		{
			// Casts the index to Position, so Position values must run from 0 to Players.Count -
			// 1.
			PlayManagerRefs.playManager.Players[(ZentaRa.Model.Position)i].ShowPlayer(false);
		}

		Dictionary<ZentaRa.Model.Position, List<Card>> hand = Deal.getHand();

		foreach (KeyValuePair<ZentaRa.Model.Position, List<Card>> cards in hand)
		{
			// Card order is reversed in every mode except practise, practiseMini and learning.
			if (GameMode != gamesMode.practise
					&& GameMode != gamesMode.practiseMini
					&& GameMode != gamesMode.learning)
			{
				cards.Value.Reverse();
			}

			//Colección de suits con contador a 0
			Dictionary<ZentaRa.Model.Suit, int> positionCounter = new Dictionary<Suit, int>()
			{
				{Suit.C,0},
				{Suit.D,0},
				{Suit.H,0},
				{Suit.S,0}
			};

			foreach (ZentaRa.Model.Card c in cards.Value)
			{
				GameObject tempCard = PathologicalGames.PoolManager.Pools["playcards"].Spawn("PlayCard").gameObject; //gameobject de la prefab PlayCard para el pooling

				tempCard.GetComponent<PlayCardReal>().Card = c;
				tempCard.GetComponent<PlayCardReal>().ActivateCardElements(true);

				if ((cards.Key == ZentaRa.Model.Position.W || cards.Key == ZentaRa.Model.Position.E))
					//si la posición es Oeste o Este el sentido de la lectura sera el inverso
				{
					//las cartas se posicionan con un transform, ocultando el nombre del palo en los diferentes suits
					if (positionCounter[c.Suit] != showCardsPositions[cards.Key][c.Suit].Length - 1)
					{
						tempCard.GetComponent<PlayCardReal>().ShowSuit(false);
					}
				}
				else
				{
					tempCard.GetComponent<PlayCardReal>().ShowSuit(false);
					if (positionCounter[c.Suit] == 0)
					{
						tempCard.GetComponent<PlayCardReal>().ShowSuit(true);
					}
				}

				// showCardsPositions must have an entry for every position and suit, with at least
				// as many slots as that hand holds cards of that suit.
				tempCard.transform.position = showCardsPositions[cards.Key][c.Suit][positionCounter[c.Suit]];
				positionCounter[c.Suit]++;
			}


		}
		cardsCamera.gameObject.SetActive(true);
		cardsCamera.depth = 10;
	}

	public void ReplayHand()
	{
		FenroTor.Functions.Animations.BtnPress(btnReplayHandRt, delegate
		{
			string tempSceneReplay = string.Empty;
			// The Bidding scene is loaded in every case. Full modes switch to replay and mini
			// modes to replayMini, rebuilding the deal from its PBN with the same vulnerability
			// and dealer.
			tempSceneReplay = FenroTor.Scenes.Scenes.SceneData[FenroTor.Scenes.SceneBridge.Bidding].Name;

			var tempDeal = new ZentaRa.Client.Deal(
					ZentaRa.Utilities.Utils.DictionaryToPBN(Deal.getHand(), Deal.getDealer()),
					Deal.getVulnerability(),
					Deal.getDealer()
			);

			//Aqui depende si es mini mode o no
			if (GameMode == gamesMode.practise
					|| GameMode == gamesMode.league
					|| GameMode == gamesMode.replay //a priori nunca debería llegar aquí
					|| GameMode == gamesMode.learning
							) //gameMode actual
			{
				ConnectionHelper<DealManager>.Instance.loadDeal(
						gamesMode.replay, //modo al que queremos saltar
						delegate { }, delegate { }, tempDeal);
			}
			else if (GameMode == gamesMode.practiseMini
			         || GameMode == gamesMode.mini
			         || GameMode == gamesMode.replayMini //aqui si que podría llegar a atenderlo
					 || GameMode == gamesMode.learningMini
			)
			{
				ConnectionHelper<DealManager>.Instance.loadDeal(
					gamesMode.replayMini,
					delegate { }, delegate { }, tempDeal
				);
			}

			// The scene loads straight after loadDeal returns. Its success and error callbacks are
			// empty.
			Application.LoadLevel(tempSceneReplay);
		});


	}

	public void onConnectionSuccess(string functionName)
	{
		switch (functionName)
		{
			case "bestContracts":
				// The entry is present, because calculateBestContracts either found it or wrote it
				// before this callback.
				PlayManagerRefs.scoreManager.fillColumnsBestContract(DataStorage.gameDataSession.maxTricks[GameMode]);
				break;
		}
	}

	public void onConnectionError(string functionName, Exception e)
	{
		switch (functionName)
		{
			case "bestContracts":
				Debug.Log("ERROR CALCULATING BEST CONTRACTS");
				isBestContractsLoaded = false;
				break;
		}
	}

	public void showLoading(string functionName)
	{
		if (functionName == "bestContracts")
		{
			loadingBestScore.SetActive(true);
		}
	}

	public void hideLoading(string functionName)
	{
		if (functionName == "bestContracts")
		{
			loadingBestScore.SetActive(false);
		}
	}

	public void LoadLanguage()
	{
		InitLabels();
	}

	public void OnChangeLanguage(LanguageManager languagueManager)
	{
		LoadLanguage();
	}
}
