/*
 * Runs the bidding table panel of the bid scene. It writes localized North, East, South and West
 * labels, loads the table background for the app colour, fades the table in, and moves it down for
 * the mini game modes. It also sets up the help bulbs, the partner strength indicator and the turn
 * marker. `InitHelp` sets `helpType` and `helpNumber`, and `LoadHelpBulbs`, `UseHelp`,
 * `showFuerza` and `hideFuerza` then read them, so `LoadTable` runs `InitHelp` first. The four
 * mini modes (mini, practiseMini, learningMini, replayMini) get no help bulbs and no turn marker.
 * A language change rewrites the labels and rebuilds the mask quadrants.
 */
using UnityEngine;
using Resources = UnityEngine.Resources;
using SmartLocalization;
using System.Collections;
using FenroTor;
using FenroTor.Sound;
using ZentaRa.Model;
using ZentaRa.ConnectionManager;
using FenroTor.Localization;
using DG.Tweening;
using TMPro;
using Definitions = FenroTor.Definitions;

/// <summary>
/// Instancia en BidScene que contiene el panel de Bidding (la tabla)
/// </summary>
public partial class BidTableLogic : MonoBehaviour {

	/// <summary>
	/// Prefix added to this panel's debug log lines so they can be picked out.
	/// </summary>
	const string tracePrefix = "[BID TABLE] ";

	public UnityEngine.UI.Image imgSceneBg;
	public UnityEngine.UI.Image imgPlayerBg;

	public TurnMarkerLogic turnMarker;
	public TextMeshProUGUI[] positionLabels;

	public RectTransform tableDespRT;
	public RectTransform[] tableMaskHolder;
	public GameObject tableHolder;

	private Sprite helpBulbOff;

	public GameObject[] helpBulbs;
	public GameObject helpHolder;
	public GameObject hpMiniHolder;
	public GameObject partnerStrengthHolder;

	/// <summary>
	/// The int value of this help tier is used as the number of helps allowed: it sets how many
	/// bulbs stay visible and, when no saved count exists, the starting value of helpNumber.
	/// </summary>
	private bidHelpType helpType;

	/// <summary>
	/// Helps left to use. UseHelp lowers it by one, and InitHelp may restore it from an unfinished
	/// deal.
	/// </summary>
	private int helpNumber;

	public bidHelpType HelpType { get { return helpType; } }
	public int HelpNumber { get { return helpNumber; } }

	/// <summary>
	/// Size of the table holder's rect, captured once in Start.
	/// </summary>
	private Vector2 tableSize;
	public Vector2 TableSize { get { return tableSize; } }

	/// <summary>
	/// Subscribes in Awake and unsubscribes in OnDestroy, so the localization singleton stops
	/// calling back into a destroyed panel.
	/// </summary>
	void Awake() {
		//Lenguaje
		LocalizationManager.instance.OnChangeLanguage += OnChangeLanguage;
		LocalizatePositionLabels();
	}

	void OnDestroy() {
		LocalizationManager.instance.OnChangeLanguage -= OnChangeLanguage;
	}

	void Start() {
		GetTableSize();

		// Se mueven mais cedo ao iniciar jogo
		if (BidManagerRefs.bidManager.gameMode == Definitions.gamesMode.mini ||
			BidManagerRefs.bidManager.gameMode == Definitions.gamesMode.practiseMini ||
			BidManagerRefs.bidManager.gameMode == Definitions.gamesMode.learningMini ||
			BidManagerRefs.bidManager.gameMode == Definitions.gamesMode.replayMini)
		{
			// The mini modes move the table to its lowered spot as soon as the scene starts.
			MoveTable();
		}
	}

	// El TableHolder, que contiene toda la tabla, baja hasta el nivel de tapete

	private void GetTableSize() {
		tableSize = tableHolder.GetComponent<RectTransform>().rect.size;
        ZentaRa.Debug.Log(tracePrefix + "Table size: " + tableSize);
	}

	private void LocalizatePositionLabels() {
		// Labels are matched by GameObject name, so a label with any other name keeps its text.
		foreach (TextMeshProUGUI label in positionLabels) {
			switch (label.name) {
			case "labelN":
				label.text = LocalizationManager.instance.GetTextValue("bid.North").ToUpper();
				break;
			case "labelE":
				label.text = LocalizationManager.instance.GetTextValue("bid.East").ToUpper();
				break;
			case "labelS":
				label.text = LocalizationManager.instance.GetTextValue("bid.South").ToUpper();
				break;
			case "labelW":
				label.text = LocalizationManager.instance.GetTextValue("bid.West").ToUpper();
				break;
			}
		}
	}

	public void LoadTableBg()
	{
		// The AppColor setting is spliced into the path between "img" and "TableBg_Sliced". If no
		// such sprite exists, Resources.Load returns null and both images lose their sprite.
		Sprite _sprtBg = Resources.Load<Sprite>("Sprites/Common/Tables/img" + DataStorage.gameSettings.AppColor + "TableBg_Sliced");

		imgSceneBg.sprite = _sprtBg;
		imgPlayerBg.sprite = _sprtBg;
	}

	/// <summary>
	/// Coroutine that sets up help first, then the mask and buttons, then waits for the fade before
	/// it starts the turn marker.
	/// </summary>
	public IEnumerator LoadTable() {
		InitHelp();
		LoadHelpBulbs(HelpNumber);

		InitTableMask();

		// Found by name in the scene. If the holder is absent, the report button step is skipped.
		GameObject _reportHolder = GameObject.Find("reportHolder");
		if (_reportHolder != null) {
			_reportHolder.GetComponent<reportBtnBehaviour>().ShowReportBtn (true, 0.35f);
		}

		if (BidManagerRefs.bidManager.gameMode == Definitions.gamesMode.master) {
			GameObject _chatHolder = GameObject.Find ("chatHolder");
			if (_chatHolder != null) {
				_chatHolder.GetComponent<ChatBtn> ().ShowChatButton (true, 0.35f);
			}
		}

		// The coroutine yields until the 0.35 s fade ends. The mini HP holder is shown only after
		// the table is fully visible.
		yield return tableHolder.GetComponent<CanvasGroup>().DOFade(1f, 0.35f).SetEase(Ease.OutSine).OnComplete(() => {
			if (BidManagerRefs.bidManager.gameMode == Definitions.gamesMode.mini ||
				BidManagerRefs.bidManager.gameMode == Definitions.gamesMode.practiseMini ||
				BidManagerRefs.bidManager.gameMode == Definitions.gamesMode.learningMini ||
				BidManagerRefs.bidManager.gameMode == Definitions.gamesMode.replayMini)
			{
				hpMiniHolder.SetActive (true);
			}
		}).WaitForCompletion();

		// Outside the mini modes, the dealer is marked as the first player to act.
		if (BidManagerRefs.bidManager.gameMode != Definitions.gamesMode.mini &&
			BidManagerRefs.bidManager.gameMode != Definitions.gamesMode.practiseMini &&
			BidManagerRefs.bidManager.gameMode != Definitions.gamesMode.learningMini &&
			BidManagerRefs.bidManager.gameMode != Definitions.gamesMode.replayMini)
		{
			turnMarker.InitTurnMarker();
			MarkTurn(BidManagerRefs.bidManager.bidding.Dealer);
		}
	}

	private void MarkDealer() {
		if (BidManagerRefs.bidManager.gameMode != Definitions.gamesMode.mini &&
			BidManagerRefs.bidManager.gameMode != Definitions.gamesMode.practiseMini &&
			BidManagerRefs.bidManager.gameMode != Definitions.gamesMode.learningMini &&
			BidManagerRefs.bidManager.gameMode != Definitions.gamesMode.replayMini)
		{
			foreach (TextMeshProUGUI label in positionLabels) {
				// The label name is built from the dealer's Position name. For example, a dealer
				// whose name is N matches "labelN", and that label's text becomes the localized
				// Dealer word in bold.
				if (label.name == ("label" + BidManagerRefs.bidManager.bidding.Dealer.ToString())) {
					label.text = LocalizationManager.instance.GetTextValue("bid.Dealer").ToUpper();
					label.fontStyle = FontStyles.Bold;
					label.ForceMeshUpdate();
				}
			}
		}
	}

	/// <summary>
	/// Relies on the array order: indexes 0 and 2 are the North–South pair and 1 and 3 are
	/// East–West. The colour table is keyed by a vulnerable flag, and vulnerable seats also get a
	/// TMP underline tag. A second call wraps the text in a second pair of tags.
	/// </summary>
	private void MarkVulnerability(Vulnerability _vulnerability) {
		switch (_vulnerability) {
		case Vulnerability.All:
			for (int i = 0; i < positionLabels.Length; i++) {
				positionLabels[i].color = FenroTor.Values.Colors.vulnerabilityColors[true];
				positionLabels[i].text = "<u>" + positionLabels[i].text + "</u>";
			}
			break;
		case Vulnerability.NS:
			positionLabels[0].color = FenroTor.Values.Colors.vulnerabilityColors[true];
			positionLabels[1].color = FenroTor.Values.Colors.vulnerabilityColors[false];
			positionLabels[2].color = FenroTor.Values.Colors.vulnerabilityColors[true];
			positionLabels[3].color = FenroTor.Values.Colors.vulnerabilityColors[false];
			positionLabels[0].text = "<u>" + positionLabels[0].text + "</u>";
			positionLabels[2].text = "<u>" + positionLabels[2].text + "</u>";
			break;
		case Vulnerability.EW:
			positionLabels[0].color = FenroTor.Values.Colors.vulnerabilityColors[false];
			positionLabels[1].color = FenroTor.Values.Colors.vulnerabilityColors[true];
			positionLabels[2].color = FenroTor.Values.Colors.vulnerabilityColors[false];
			positionLabels[3].color = FenroTor.Values.Colors.vulnerabilityColors[true];
			positionLabels[1].text = "<u>" + positionLabels[1].text + "</u>";
			positionLabels[3].text = "<u>" + positionLabels[3].text + "</u>";
			break;
		case Vulnerability.None:
			for (int i = 0; i < positionLabels.Length; i++) {
				positionLabels[i].color = FenroTor.Values.Colors.vulnerabilityColors[false];
			}
			break;		
		}
	}

	private void InitHelp() {
		if (BidManagerRefs.bidManager.gameMode == Definitions.gamesMode.practise) {
			helpType = bidHelpType.Unlimited;
		}
		else if (BidManagerRefs.bidManager.gameMode == Definitions.gamesMode.mini ||
				 BidManagerRefs.bidManager.gameMode == Definitions.gamesMode.practiseMini ||
				 BidManagerRefs.bidManager.gameMode == Definitions.gamesMode.learningMini ||
				 BidManagerRefs.bidManager.gameMode == Definitions.gamesMode.replayMini)
		{
			helpType = bidHelpType.None; //Restringido a los helps
		}
		else {
			// A league not listed here leaves helpType as it was before the call.
			switch (ConnectionHelper<UserHelper>.Instance.userInfo.LeagueTypeEnum) {
			case LeagueType.C:
				helpType = bidHelpType.Unlimited;
				break;
			case LeagueType.D:
				helpType = bidHelpType.Limited3;
				break;
			case LeagueType.H:
				helpType = bidHelpType.Limited2;
				break;
			case LeagueType.S:
			case LeagueType.NT:
			case LeagueType.BB:
				helpType = bidHelpType.Limited1;
				break;
			}
		}

		// A negative saved value means no unfinished deal stored a count, so the tier's own
		// allowance is used.
		if (DataStorage.gameDataSession.getDealUnfinishedHelpRemaining(BidManagerRefs.bidManager.gameMode) >= 0) {
			helpNumber = DataStorage.gameDataSession.getDealUnfinishedHelpRemaining(BidManagerRefs.bidManager.gameMode);
		} else {
			helpNumber = (int)helpType;
		}
	}

	private void LoadHelpBulbs(int _HelpNumber) {
		if (helpType == bidHelpType.Unlimited || 
			helpType == bidHelpType.None ||
			BidManagerRefs.bidManager.gameMode == Definitions.gamesMode.practise ||
			BidManagerRefs.bidManager.gameMode == Definitions.gamesMode.mini ||
			BidManagerRefs.bidManager.gameMode == Definitions.gamesMode.practiseMini ||
			BidManagerRefs.bidManager.gameMode == Definitions.gamesMode.learningMini ||
			BidManagerRefs.bidManager.gameMode == Definitions.gamesMode.replayMini)
		{
			helpHolder.SetActive(false);
		} else if (helpType != bidHelpType.None) {
			// Walks the bulbs from last to first. For example, with four bulbs, an allowance of 3
			// and helpNumber 1: bulb 3 is hidden, bulbs 2 and 1 show the off sprite, and bulb 0
			// stays lit.
			for (int i = helpBulbs.Length - 1; i >= 0; i--) {
				if (i >= (int)helpType) {
					helpBulbs[i].SetActive(false);
				}
				else if (HelpNumber <= i) {
					helpBulbs[i].GetComponent<UnityEngine.UI.Image>().sprite = Resources.Load<Sprite>("Sprites/Common/Bidding/imgBidHelpOff");
				}
			}
		}
	}

	/// <summary>
	/// Turns off the highest lit bulb, then lowers the count. With helpNumber 2, bulb 1 goes off
	/// and the count becomes 1. Callers must check that helpNumber is above 0, or the index becomes
	/// -1.
	/// </summary>
	public void UseHelp() {
		// The off sprite is loaded only once and then cached.
		if (helpBulbOff == null) {
			helpBulbOff = Resources.Load<Sprite>("Sprites/Common/Bidding/imgBidHelpOff");
		}
		helpBulbs[HelpNumber - 1].GetComponent<UnityEngine.UI.Image>().sprite = helpBulbOff;
		helpNumber--;
	}

	public void ShakeHelp() {
		SoundManager.Instance.PlaySound(Sound.Error);
		// Shakes for 1 s with strength (3, 0.75, 0), 25 vibrations, no randomness and no snapping.
		helpHolder.GetComponent<RectTransform>().DOShakePosition(1f, new Vector3(3f, 0.75f, 0f), 25, 0, false);
	}

	public void MarkTurn(Position _position) {
		turnMarker.MarkTurn(_position);
	}

	/// <summary>
	/// Resets each mask piece by its name to one quarter of its parent: WN top-left, NE top-right,
	/// ES bottom-right, SW bottom-left. It then recentres the labels, rebuilds the mask and marker
	/// positions, and marks the player whose turn it is.
	/// </summary>
	public void UpdateTableMask() {
		foreach (RectTransform rt in tableMaskHolder) {
			switch (rt.name) {
			case "WN":
				rt.anchorMin = new Vector2(0f, 0.5f);
				rt.anchorMax = new Vector2(0.5f, 1f);
				break;
			case "NE":
				rt.anchorMin = new Vector2(0.5f, 0.5f);
				rt.anchorMax = new Vector2(1f, 1f);					
				break;
			case "ES":
				rt.anchorMin = new Vector2(0.5f, 0f);
				rt.anchorMax = new Vector2(1f, 0.5f);
				break;
			case "SW":
				rt.anchorMin = new Vector2(0f, 0f);
				rt.anchorMax = new Vector2(0.5f, 0.5f);
				break;
			}
		}

		foreach (TextMeshProUGUI label in positionLabels) {
			label.GetComponent<RectTransform>().anchoredPosition = Vector2.zero;
		}

		InitTableMask();
		turnMarker.ResetMarkerPositions();
		MarkTurn(BidManagerRefs.bidManager.bidding.Active.Position);
	}

	public void showFuerza(string fuerza)
	{
		indicadorFuerza indicador = partnerStrengthHolder.GetComponent<indicadorFuerza>();
		// An X scale of 0 means the panel is hidden, as hideFuerza leaves it. If it is already
		// open, only the text is updated.
		if(partnerStrengthHolder.transform.localScale.x == 0)
		{
			indicador.resetAngle();
			SoundManager.Instance.PlaySound(Sound.Woosh);
			// In modes with no bulbs shown, the strength panel grows straight away. Otherwise the
			// help bulbs collapse first, so the two never overlap.
			if (helpType == bidHelpType.Unlimited || helpType == bidHelpType.None) {
				indicador.resetAngle();
				partnerStrengthHolder.transform.GetComponent<RectTransform>().DOScale(1f, 0.25f).SetEase(Ease.InSine)
					.OnComplete(() => {
						indicador.setFuerzaString(fuerza);
					});
			} else {
				helpHolder.transform.DOScaleX(0f, 0.2f).SetEase(Ease.OutSine)
					.OnComplete(() => {
						partnerStrengthHolder.transform.GetComponent<RectTransform>().DOScale(1f, 0.25f).SetEase(Ease.InSine)
							.OnComplete(() => {
								indicador.setFuerzaString(fuerza);
							});
					});
			}
		} else {
			indicador.setFuerzaString(fuerza);
		}
	}

	public void hideFuerza()
	{
		ZentaRa.Debug.Log("HIDE FUERZA");
		SoundManager.Instance.PlaySound(Sound.Woosh);		
		// Only the X scale goes to 0, which is what showFuerza checks. The bulbs come back
		// afterwards only in the limited help tiers.
		partnerStrengthHolder.GetComponent<RectTransform>().DOScaleX(0f, 0.25f).SetEase(Ease.OutSine)
			.OnComplete(() => {
				if (helpType != bidHelpType.Unlimited && helpType != bidHelpType.None) {
					helpHolder.transform.DOScaleX(1f, 0.2f).SetEase(Ease.OutSine);
				}
			});
	}

	public void MoveTable() {
		// Converts the marker's world height into the holder's local space and uses it as the new
		// anchored Y. The X stays the same.
		float _desp = tableHolder.transform.InverseTransformPoint(new Vector3(0f, tableDespRT.position.y, 0f)).y;
		tableHolder.GetComponent<RectTransform>().anchoredPosition = 								new Vector2(tableHolder.GetComponent<RectTransform>().anchoredPosition.x, _desp);

		GameObject _reportHolder = GameObject.Find("reportHolder");
		if (_reportHolder != null) {
			// The report and chat buttons are moved by the same offset, so they stay level with
			// the table.
			_reportHolder.GetComponent<reportBtnBehaviour>().MoveReportBtn (0f, _desp);
		}

		if (BidManagerRefs.bidManager.gameMode == Definitions.gamesMode.master) {
			GameObject _chatHolder = GameObject.Find("chatHolder");
			if (_chatHolder != null) {
				_chatHolder.GetComponent<ChatBtn>().MoveChatBtn (0f, _desp);
			}
		}
	}

	#region LanguageDelegate
	/// <summary>
	/// Rewriting the labels clears any Dealer text or underline added earlier. UpdateTableMask then
	/// rebuilds the quadrants and marks the current turn again.
	/// </summary>
	public void OnChangeLanguage(LanguageManager languageManager) {  
		ZentaRa.Debug.Log(tracePrefix + "Translating from delegate");
		LocalizatePositionLabels();
		UpdateTableMask();
	}
	#endregion
}
