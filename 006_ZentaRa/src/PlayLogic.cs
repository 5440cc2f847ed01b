/*
 * Runs the card-play phase of a bridge deal in a Unity scene, from loading the saved deal to
 * showing and uploading the result. Start runs InitPlay through the connection manager; it builds
 * a PlayStateMachine from the current deal and its replayed auction.
 * onConnectionSuccess("InitPlay") then lays out the table and forces the Initializated state. From
 * then on, Update polls the state machine every frame and queues PlayTask actions for resuming a
 * saved play, human turns, robot turns, auto-claims and the result. Robot cards come back through
 * the "playRobot" connection into PlayTurnRobotResult, and human clicks go through
 * PlayTurnHumanResult. Both paths finish in endTrick, which advances the turn and forces Ready so
 * Update can dispatch again; lastPlayer, playerTurn, _suitToFollow and cardsPending are the shared
 * state that ties these steps together.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Resources = UnityEngine.Resources;
using UnityEngine.UI;
using UnityThreading;
using System.Xml.Linq;
using ZentaRa;
using ZentaRa.Client;
using ZentaRa.ConnectionManager;
using ZentaRa.Play;
using ZentaRa.Bidding;
using ZentaRa.Bidding.ExtendedModel;
using ZentaRa.Model;
using ZentaRa.Utilities;
using FenroTor;
using FenroTor.Definitions;
using FenroTor.Scenes;
using FenroTor.Localization;
using PathologicalGames;
using FenroTor.Sound;
using GameAnalyticsSDK;
using FenroTor.Functions;
using DG.Tweening;
using Values = FenroTor.Values;

public partial class PlayLogic : Pause, IConnectionCallback
{
	
	/// <summary>
	/// Number of final tricks for which signal animations are skipped. placePlayCard only signals
	/// while the count of played tricks is at most 13 minus this, so with 1 that is up to 12
	/// tricks.
	/// </summary>
	private const int signalingBlockedTricks = 1;
	
    private const string tracePrefix = "[PLAY] - ";

	// Claim states
	private const Claim claimRobot = (Claim)1;
	/// <summary>
	/// Compared against Play.StatusClaim, and mapped to encoded cards in claimedCard for
	/// master-mode messaging.
	/// </summary>
	private const Claim claimHuman = (Claim)2;
	private const Claim claimRejected = (Claim)3;
	private const Claim claimAccepted = (Claim)4;
	private const Claim claimSurrender = (Claim)5;
	private const Claim claimAsking = (Claim)6;

	// Suits used to encode claims as cards
	private const Suit claimTricksSuit = (Suit)2;
	/// <summary>
	/// claimedCard builds pseudo-cards with these suits. An accepted claim carries its trick count
	/// as a non-positive value in claimTricksSuit. Every other claim outcome carries a fixed
	/// negative code in claimStatusSuit.
	/// </summary>
	private const Suit claimStatusSuit = (Suit)3;

    /// <summary>
    /// Instantiated in Awake from the PlayCard prefab. InitRefCardSize uses its PlayCardReal
    /// component to turn reference rect sizes into card sizes.
    /// </summary>
    public GameObject refPlayCard;
	/// <summary>
	/// Reference rects for collapsed and expanded cards. Their rect sizes become OriginalCellSize
	/// and ExpandedCellSize, and their world corners feed cardSizeSmall and cardSizeBig.
	/// </summary>
	public RectTransform normalRefCardRt;
	public RectTransform expandedRefCardRt;
	public GameObject loadingWhiteSmall;
	public TMPro.TextMeshProUGUI mpPercentage;
	//Layout
	public RectTransform layoutCanvas;
	public RectTransform btnContinueRt;
    // List of Players
    public GameObject[] playersLayoutGo;
	
	/// <summary>
	/// Prefix that loadXML puts in front of paths containing "map".
	/// </summary>
	private string rootpath = "/rules/";
	
	private string streamingAssetsPath;
	
	/// <summary>
	/// Read in Awake and again in InitPlay. It decides whether progress is saved, whether cards and
	/// scores go to mmCardplay, and which scene endPlay loads.
	/// </summary>
	public gamesMode gameMode;
	
	private Deal _dealPlayed;
	/// <summary>
	/// Asks DealManager for the current deal of gameMode on every access, so each call repeats that
	/// lookup; _dealPlayed is not read here.
	/// </summary>
	public Deal DealPlayed
	{
		get
		{
			return ConnectionHelper<DealManager>.Instance.getCurrentDeal (gameMode);
		}
	}
	private ContractType _contractType;
	public ContractType ContractType {
		get {
			return _contractType;
		}
		set {
			_contractType = value;
		}
	}

	private bool _dummyInverted;
	public bool DummyInverted {
		get {
			return _dummyInverted;
		}
		set {
			_dummyInverted = value;
		}
	}
	//Play
	public FollowSuit _suitToFollow;
	/// <summary>
	/// Converts the stored FollowSuit. It is only meaningful while MustFollowSuit returns true.
	/// </summary>
	public Suit suitToFollow
	{
		get
		{
			return FenroTor.Tools.Suit.FollowSuitToSuit(_suitToFollow);
		}
	}
	public PlayStateMachine StateMachine;
	public ZentaRa.Play.Play Play
	{
		get
		{
			return StateMachine.Play;
		}
	}
	public Position Declarer
	{
		get
		{
			return StateMachine.Play.getDeclarer ();
		}
	}
	/// <summary>
	/// The declarer's partner, derived each time from the state machine's declarer.
	/// </summary>
	public Position Dummy
	{
		get
		{
			return ZentaRa.Utilities.Utils.partner (Declarer);
		}
	}
	/// <summary>
	/// Seat for which Update last queued a turn. Update queues a new turn only when ActivePlayer
	/// differs from it. So any code that needs the same seat to act again moves it back one seat
	/// with previousPlayer, for example when a trick winner was also the last to play.
	/// </summary>
	private Position lastPlayer;
	
	public ZentaRa.Bidding.ExtendedModel.Contract Contract
	{
		get
		{
			return StateMachine.Play.Contract;
		}
	}
	
	/// <summary>
	/// Returns PlayStates.Error until InitPlay has created the state machine, so Update's state
	/// checks cannot match anything before then.
	/// </summary>
	public PlayStates ActualState
	{
		get
		{
			if(StateMachine != null)
			{
				return StateMachine.ActualState;
			}
			else
			{
				ZentaRa.Debug.Log ("StateMachine is null.");
                return PlayStates.Error;
			}
		}
	}
	
	public Position ActivePlayer
	{
		get
		{
			return StateMachine.Play.ActivePlayer;
		}
	}
	
    private PlayStates lastState = PlayStates.Error;
	
	/// <summary>
	/// One-based position of the next card within the current trick. followSuit records the lead
	/// suit only while it is 1, and endTrick and resetPlayCard set it back to 1.
	/// </summary>
	private int playerTurn = 1;
	
	/// <summary>
	/// Tricks of a previously saved, unfinished play, or null when none were saved. Its presence
	/// makes Update take the resume path, and it is set to null once the saved cards have been
	/// replayed.
	/// </summary>
	private List<Trick> cardsPending;
	private int numPendingCards;

	public Dictionary<Position, PlayPlayer> Players;
	/// <summary>
	/// Set inside the "playRobot" connection by Play.playTurnRobot, then read by
	/// onConnectionSuccess and PlayTurnRobotResult.
	/// </summary>
	private Card cardToPlay;
	
	
	//CARD SIZE
	public Vector3 cardSizeSmall = Vector3.zero;
	public Vector3 cardSizeBig = Vector3.zero;

	public Vector2 OriginalCellSize {get;private set;}
	public Vector2 ExpandedCellSize {get;private set;}

	/// <summary>
	/// Computed once by InitMaxCardsInRow from the expanded cell width and the screen height.
	/// </summary>
	public int MaxCardInRow
	{
		get{ return maxCardsInRow; }
		private set{ maxCardsInRow = value; }
	}
	
	private int maxCardsInRow;
	
	/// <summary>
	/// Seconds since the last robot request, advanced in Update. PlayTurnRobotResult adds a random
	/// delay when the robot answered in under half a second.
	/// </summary>
	private float robotTime;
	
	/// <summary>
	/// Created in Awake only in master mode, and every call on mmCardplay here is guarded by a
	/// master-mode check.
	/// </summary>
	private Unity_RPC.IRPCListener _listener;
	private mmCardplayConnection mmCardplay;
	private TimeOverListener mmTimeOver;

	/// <summary>
	/// Tween of the card currently moving to the table; placePlayCard waits for it to finish.
	/// </summary>
	public Tweener placingCard;
	public Transform cardsPool;

	#region unity
	/// <summary>
	/// Places the measuring card at screen width and height, away from the visible layout. In
	/// master mode it creates the card-play connection and the timer listener that calls timerOver;
	/// every other mode removes the MasterTimeBar object instead.
	/// </summary>
	public void Awake()
	{
		robotTime = 0f;
		
		streamingAssetsPath = UnityEngine.Application.streamingAssetsPath;

		refPlayCard = Instantiate( Resources.Load (Paths.prefabsFolder + "Play/PlayCard") as GameObject, new Vector3( Screen.width, Screen.height ),default(Quaternion) ) as GameObject;
		
		this.gameMode = DataStorage.gameDataSession.getGameMode ();

		if(this.gameMode == FenroTor.Definitions.gamesMode.master)
		{
			mmCardplay= new mmCardplayConnection();
			mmTimeOver = new TimeOverListener(timerOver);
		}
		else
		{
			Destroy(GameObject.Find("MasterTimeBar"));
		}
	}
	
	/// <summary>
	/// Help for the play screen is shown until its HelpRead flag is set, and a failure there is
	/// only logged so loading still goes ahead. InitPlay is then queued through
	/// ConnectionManagerServer under the name "InitPlay", and its outcome comes back to
	/// onConnectionSuccess or onConnectionError with that name.
	/// </summary>
	void Start()
	{
        try
        {
			if (!DataStorage.gameDataSession.HelpRead[HelpType.Play])
			{
				GameObject help = (GameObject)GameObject.Instantiate (Resources.Load (Paths.prefabsFolder + "Help/HelpPlay"));
			}
        }
        catch (Exception ex)
        {
            ZentaRa.Debug.Log ("Error on Play Start(). " + ex.ToString ());
        }
		ZentaRa.Debug.Log ("help loaded or not");
		// Update never dispatches a new turn while this static flag is set, so it is cleared
		// before play starts.
		Pause._paused = false;
		PopupManager.Instance.ShowLoading(LoadingSize.Small, LoadingColor.White);
		ConnectionManagerServer.Manager.addConnection (10000f, "InitPlay", this, new executeCode (InitPlay));
		ZentaRa.Debug.Log ("start ended");
	}

	/// <summary>
	/// Detaches the timer listener so timerOver is not called after this object is gone.
	/// </summary>
	public void OnDestroy()
	{
		if(mmTimeOver != null)
		{
			mmTimeOver.removeListener();
		}
	}
	
	/// <summary>
	/// Does nothing until InitPlay has built the state machine and onConnectionSuccess has marked
	/// it initialized. The branches are checked in order, so at most one of them acts per frame. A
	/// saved play is resumed before anything else, and specific states are advanced with
	/// ExecuteAction. A new turn is queued only from a non-busy state, when ActivePlayer differs
	/// from lastPlayer and the game is not paused.
	/// </summary>
	void Update()
	{
		if(StateMachine != null)
		{
			if(StateMachine.Initializated)
			{
                robotTime += Time.deltaTime;

                // A saved play is replayed before normal dispatch starts.
                if(CheckPendingPlay () && ActualState == PlayStates.Initializated)
                {
                    StateMachine.AddAction(new PlayTask(PlayActions.Resumming,()=>{PlayTurnUnfinishedWrapper();},()=>{return null;}));
                }
                else if(Declarer == Position.E && ActualState == PlayStates.Initializated)
                {
                    lastPlayer = Utils.previousPlayer(lastPlayer);
                    StateMachine.ForceActualState(PlayStates.Free);    
                }
                else if (ActualState == PlayStates.PlayEnded)
				{
					// At the end of play, the hands are released and the score alert coroutine is
					// started as a queued task.
					StateMachine.AddAction (new PlayTask (PlayActions.AlertResult, () => { FreeRemainingCards(); StartCoroutine(PlayManagerRefs.scoreManager.alertResult()); }, () => { return null; } ));
				}
				else if (ActualState == PlayStates.ResumePending)
				{
					// States that already hold a queued task only need that task run.
					StateMachine.ExecuteAction();
				}
				else if(ActualState == PlayStates.ShowResult)
				{
					StateMachine.ExecuteAction();
				}
				else if(ActualState == PlayStates.AskAutoClaim)
				{
					StateMachine.ExecuteAction();
				}
				else if(ActualState == PlayStates.LastTrick)
				{
					StateMachine.ExecuteAction();
				}
				else if(ActualState == PlayStates.Pending)
				{
					StateMachine.ExecuteAction();
				}
				else if(checkAutoClaim() && !autoClaimAsked && !ActualStateIsBlocking())
				{
					autoClaimAsked = true;
					StateMachine.AddAction(new PlayTask(PlayActions.AutoClaim,()=>{ addAutoClaim(); },()=>{ return null; }));
				}
				else if(!(ActualState == PlayStates.AskAutoClaim || 
					ActualState == PlayStates.AutoClaiming || 
					ActualState == PlayStates.WaitForResumming||
					ActualState == PlayStates.ResumePending ||
				    ActualState == PlayStates.Resumming ||
					ActualState == PlayStates.RobotDeciding ||
					ActualState == PlayStates.HumanDeciding ||
					ActualState == PlayStates.ShowingLastTrick ||
					ActualState == PlayStates.ShowResult||
					ActualState == PlayStates.ShowingResult||
					ActualState == PlayStates.Ready||
					ActualState == PlayStates.Loading)
				   	&& lastPlayer != ActivePlayer && !Pause._paused)
				{
					// Recorded before queuing, so the next frame does not queue the same turn
					// again.
					lastPlayer = ActivePlayer;
					// The human always plays S, and also plays N when the N/S side holds the
					// contract, that is when S is dummy or declarer. Every other turn goes to the
					// robot, and no robot turn is queued once play has ended.
					if((ActivePlayer == Position.S) || 
						(ActivePlayer == Position.N && (Dummy == Position.S || Declarer == Position.S)))
					{
						StateMachine.AddAction (new PlayTask (PlayActions.PlayTurnHuman, () => { AddTurnHuman(); }, () => { return null; } ));
					}
					else
					{
						if(!Play.isPlayEnd())
						StateMachine.AddAction (new PlayTask (PlayActions.PlayTurnRobot, () => { PlayTurnRobot(); }, () => { return null; } ));
					}
				}
			}
		}
	}

	/// <summary>
	/// Only WaitForResumming keeps the auto-claim question from being raised.
	/// </summary>
	private bool ActualStateIsBlocking(){
		if(ActualState == PlayStates.WaitForResumming)	return true;
		return false;
	}
	bool autoClaimAsked = false;

	#endregion



	#region Init

	/// <summary>
	/// Forces a canvas layout pass so the reference rects report their real sizes before they are
	/// measured.
	/// </summary>
	public void InitLayout()
	{
		Canvas.ForceUpdateCanvases ();
		InitRefCardSize ( );
		InitMaxCardsInRow ();
	}
	
	/// <summary>
	/// Cell sizes come from each reference rect's local size. The 3D card sizes come from distances
	/// between the same rect's world corners, which PlayCardReal.CalculateSize converts into a
	/// scale for table cards.
	/// </summary>
	void InitRefCardSize()
	{
		OriginalCellSize = new Vector2(normalRefCardRt.rect.width,normalRefCardRt.rect.height);
		ExpandedCellSize = new Vector2(expandedRefCardRt.rect.width,expandedRefCardRt.rect.height);
		
		Vector2 tableRefCardSize = Vector2.zero;
		
		Vector3[] corners = new Vector3[4];
		normalRefCardRt.GetWorldCorners(corners);;
		tableRefCardSize.x = Vector3.Distance(corners[0], corners[2]);
		tableRefCardSize.y = Vector3.Distance(corners[0], corners[1]);
		
		cardSizeSmall = refPlayCard.GetComponent<PlayCardReal>().CalculateSize(tableRefCardSize);
		
		tableRefCardSize = Vector2.zero;
		
		corners = new Vector3[4];
		expandedRefCardRt.GetWorldCorners(corners);;
		tableRefCardSize.x = Vector3.Distance(corners[0], corners[2]);
		tableRefCardSize.y = Vector3.Distance(corners[0], corners[1]);
		
		cardSizeBig = refPlayCard.GetComponent<PlayCardReal>().CalculateSize(tableRefCardSize);

		SetRefCardSize ();
	}
	
	/// <summary>
	/// Expects each player layout to have an emptySuitsHolder with either a vertical or a
	/// horizontal layout group. Vertical holders get 5% of the cell height as spacing, and the
	/// others get 10% of the cell width; with a 60 by 90 cell that is 4.5 or 6. Grid cells and
	/// layout elements inside each suit take the collapsed cell size, and the elements are made
	/// square on the cell width.
	/// </summary>
	void SetRefCardSize()
	{
		foreach (var player in playersLayoutGo) {
			var emptyRow = player.transform.Find("emptySuitsHolder");
			if(emptyRow.GetComponent<VerticalLayoutGroup>()){
				emptyRow.GetComponent<VerticalLayoutGroup>().spacing = OriginalCellSize.y * 0.05f;
			}
			else{
				emptyRow.GetComponent<HorizontalLayoutGroup>().spacing = OriginalCellSize.x * 0.1f;
			}
			foreach (var suite in emptyRow) {
				var suiteRT = suite as Transform;
				var grid = suiteRT.GetComponent<GridLayoutGroup>();
				if(grid){
					grid.cellSize = OriginalCellSize;
				}
				LayoutElement elm = null;
				foreach (Transform nofinished in suiteRT) {
					elm = nofinished.GetComponent<LayoutElement>();
					if(elm){
						elm.preferredWidth = OriginalCellSize.x;
						elm.preferredHeight = OriginalCellSize.x;
					}
				}
			}
		}
	}
	
	
	/// <summary>
	/// Each card takes its width plus 15% spacing, compared against the screen's y size. With an
	/// expanded width of 100 and a screen y of 1000, each card needs 115: eight cards use 920, nine
	/// use 1035, and the loop stops at nine. The overshoot then brings the result back to eight,
	/// while an exact fit keeps the count.
	/// </summary>
	void InitMaxCardsInRow()
	{
		float size = 0;
		int maxCards = 0;
		while(size < ResolutionManager.Instance.ScreenSizePx.y)
		{
			maxCards++;
			size = maxCards * ExpandedCellSize.x + maxCards * ExpandedCellSize.x * 0.15f;
		}
		MaxCardInRow = maxCards;
		if(size > ResolutionManager.Instance.ScreenSizePx.y)
		{
			MaxCardInRow --;
		}
	}
	
	/// <summary>
	/// Runs through the connection manager. The auction replay is dispatched with UnityThreadHelper
	/// and waited on, and its per-seat bid cards are passed into the state machine. The first
	/// player is the seat after the declarer. Failures while reading the saved play or building the
	/// state machine are logged and then rethrown.
	/// </summary>
	void InitPlay()
	{
		try {
			this.gameMode = DataStorage.gameDataSession.getGameMode ();
		} catch {
			ZentaRa.Debug.Log ("[PLAY] - Error loading gameMode");
		}

		try {
			// An empty saved play is stored as null, so CheckPendingPlay reports that there is
			// nothing to resume.
			cardsPending = (this.DealPlayed.getPlay ().Count == 0)?null:this.DealPlayed.getPlay ();
		} catch (Exception ex) {
			ZentaRa.Debug.Log ("Error while loading unfinished cardplay.\nFROM => " + ex.ToString ());
			throw ex;
		}

		cardToPlay = null;
		_suitToFollow = FollowSuit.None;

		try {
			var task = UnityThreadHelper.Dispatcher.Dispatch (()=>getAllCardsBidding());

			var cards = task.Wait<Dictionary<Position, List<BidCard>>> ();

			StateMachine = new PlayStateMachine (this.DealPlayed.getHand (), Utils.nextPlayer (DealPlayed.getDeclarer ()), this.DealPlayed.getVulnerability (), this.DealPlayed.getContract (), cards);
		} catch (Exception ex) {
			ZentaRa.Debug.Log ("Error creating stateMachine. " + ex.ToString ());
			throw;
		}
	}

	/// <summary>
	/// Swaps each slot in the first half with the slot two places further on. With four trick
	/// positions this swaps 0 with 2 and 1 with 3, turning the table by half.
	/// </summary>
	void AlterPlayersTricksPositions(){
		for(var i=0; i < PlayManagerRefs.tableManager._tricksPositions.Count()/2; i++)
		{
			var tmp = PlayManagerRefs.tableManager._tricksPositions[i];
			PlayManagerRefs.tableManager._tricksPositions[i] = PlayManagerRefs.tableManager._tricksPositions[i+2];
			PlayManagerRefs.tableManager._tricksPositions[i+2] = tmp;
		}
	}
	
#endregion

	#region Start Logic
	
	bool CheckPendingPlay()
	{
		return (cardsPending != null)?true:false;
	}
	
	/// <summary>
	/// Only when N declares and the InvertNS setting is on: layouts, trick spots and bid spots are
	/// swapped, and DummyInverted is set, which SurrenderClaim later reads. In every other case
	/// DummyInverted is cleared.
	/// </summary>
	bool CheckInversion()
	{
		if(this.DealPlayed.getDeclarer() == Position.N && DataStorage.gameSettings.InvertNS)
		{
			AlterLayoutsPositions ();
			AlterPlayersTricksPositions ();
			AlterBidsPositions ();
			DummyInverted = true;
			return true;
		}
		DummyInverted = false;
		return false;
	}
	
	/// <summary>
	/// Doubling is checked before redoubling, so a contract that reports both flags is treated as
	/// Doubled.
	/// </summary>
	void CheckContract()
	{
		if(!this.DealPlayed.getContract().isDouble() && !this.DealPlayed.getContract().isReDouble())
			ContractType = ContractType.Normal;
		else if(this.DealPlayed.getContract().isDouble())
			ContractType = ContractType.Doubled;
		else if(this.DealPlayed.getContract().isReDouble())
			ContractType = ContractType.Redoubled;
	}

	#endregion

	#region robot
	/// <summary>
	/// The robot's choice runs inside a connection named "playRobot". Its result is picked up in
	/// onConnectionSuccess, which starts PlayTurnRobotResult. robotTime restarts here so that
	/// method can tell how long the robot took.
	/// </summary>
	void PlayTurnRobot ()
	{
		PlayManagerRefs.tableManager.MarkTurn (ActivePlayer);
		robotTime = 0f;
		ConnectionManagerServer.Manager.addConnection (100000f, "playRobot", this, ()=>{
			cardToPlay = Play.playTurnRobot ();
		});
	}
	
	// Resultado
	public IEnumerator PlayTurnRobotResult ()
	{
		// Pause
		yield return Paused ();
		if(robotTime<0.5f)
		{
			System.Random time =  new System.Random();
			yield return new WaitForSeconds((float)time.NextDouble()/2);
		}

        Card tempCard = cardToPlay;

        // Place card in the center
        if(ActivePlayer != Dummy) {
            yield return StartCoroutine(placePlayCard (null, tempCard));
        } else {
            StartCoroutine(placePlayCard (null, tempCard));
        }

        Players [ActivePlayer].Suits [tempCard.Suit].UpdateGrid (tempCard.Suit);

		// Animate player cards
		if( ActivePlayer == Dummy )
		    yield return StartCoroutine(Players [ActivePlayer].PlaceCards ());
		
		// No progress is saved in practise, learning or replay modes and their mini variants.
		// Master mode both saves here and sends the card to mmCardplay.
		if (this.gameMode != gamesMode.practise
			&& this.gameMode != gamesMode.practiseMini 
			&& this.gameMode != gamesMode.learning 
			&& this.gameMode != gamesMode.learningMini 
			&& this.gameMode != gamesMode.replay
			&& this.gameMode != gamesMode.replayMini)
		{
			ConnectionHelper<DealManager>.Instance.saveUnfinishedPlay(gameMode, Play, cardsPending);
		}
		if(gameMode == gamesMode.master){
			mmCardplay.sendPlayedCard(ActivePlayer,cardToPlay);
		}

        // Pause
        yield return Paused ();

        // Show dummy cards
        yield return StartCoroutine(awakeTheDead ());
		
		try{	
			// Follow suit
			followSuit(tempCard.Suit);
			
			// Increase turn
			this.playerTurn++;
		}
		catch(Exception ex) {
			ZentaRa.Debug.Log("ERROR on playTurnRobotResult: " + ex.ToString() + " // " + ex.InnerException.ToString());
		}
		
		// Check if the trick is complete
		yield return StartCoroutine(endTrick ());
	}
	#endregion

	#region human
	/// <summary>
	/// Marks the turn and switches the active hand on and its partner's off. If an auto-claim
	/// question is pending, the card prompt is not shown, so the claim can be handled first.
	/// </summary>
	public void AddTurnHuman()
	{
		try{
			PlayManagerRefs.tableManager.MarkTurn (ActivePlayer);
			Players[Utils.partner(ActivePlayer)].ActivatePlayer(false);
			Players [ActivePlayer].ActivatePlayer (true);
			if( !checkAutoClaim() )
			{
			   PlayTurnHuman();
			}
		}
		catch(Exception ex) {
			ZentaRa.Debug.Log("ERROR on AddTurnHuman. " + ex.ToString()+"\n"+ex.InnerException.ToString());
		}
	}
	
	public bool MustFollowSuit()
	{
		return (_suitToFollow != FollowSuit.None)?true:false;
	}

	/// <summary>
	/// Set false while a forced single card is auto-playing and as soon as a human card is chosen.
	/// SurrenderClaim is refused while it is false.
	/// </summary>
	bool claimReady = true;

	/// <summary>
	/// Decides how much the human must choose. If following suit with one card, that card is
	/// auto-played. If following with several cards, that suit is expanded. A single card left in
	/// hand is auto-played, and a single suit is expanded. Otherwise every suit button is enabled.
	/// The playerTurn check keeps the leader of a trick from being limited by the previous trick's
	/// suit. Failures are rethrown wrapped in a new exception.
	/// </summary>
	public void PlayTurnHuman ()
	{
		bool claimReadyTrick = true;
		try{
			bool followOn = true;
			if(_suitToFollow == FollowSuit.None)
			{
				followOn = false;
			}
            // Has to follow suit
            if(followOn && Players[ActivePlayer].SuitExists(suitToFollow)
                && !Players[ActivePlayer].Suits[suitToFollow].EmptySuit()
                && playerTurn != 1)
            {
                // Only played the card
                if(Players[ActivePlayer].Suits[suitToFollow].NumCards() == 1) {
                    claimReadyTrick = false;
                    StartCoroutine(Players[ActivePlayer].getOnlyCard(suitToFollow).Play (1.5f));
                } else {
                    // Expand suit
                    if(!Players[ActivePlayer].SuitExpanded(suitToFollow)) {
                        Players[ActivePlayer].ExpandSuitWraper(suitToFollow);
                    }
                    // Activate cardsBtn
                    Players[ActivePlayer].ActivateExpandedCardsBtn(true);
                }

            }else if(Play.getHand(ActivePlayer).Count == 1)
            {
                List<Card> hand = Play.getHand(ActivePlayer);
                Suit tmpSuit = hand[0].Suit;
                hand.Clear();
                claimReadyTrick = false;
                StartCoroutine(Players[ActivePlayer].getOnlyCard(tmpSuit).Play (1.5f));
            }else if(Players[ActivePlayer].HasOnlyOneSuit())
            {
                Suit singleSuit = Players[ActivePlayer].GetOnlySuit();
                if(!Players[ActivePlayer].SuitExpanded(singleSuit)) {
                    Players[ActivePlayer].ExpandSuitWraper(singleSuit);
                }
                Players[ActivePlayer].ActivateExpandedCardsBtn(true);
            } else {
                // Show suits
                Players[ActivePlayer].ActivateSuitsBtn(true);
            }
		}
		catch(Exception ex) {
			throw new Exception("ERROR on AddTurnHuman.", ex);
		}
		claimReady = claimReadyTrick;
	}

	
	/// <summary>
	/// Entry point for a human card click. It closes the claim window at once, before the result
	/// coroutine has run.
	/// </summary>
	public void PlayTurnHumanResultWrapper (GameObject _associatedCard, Card _card)
	{
		claimReady = false;
		StartCoroutine (PlayTurnHumanResult (_associatedCard, _card));
	}
	
	/// <summary>
	/// Play.playTurn registers the choice, and the card it returns is the one placed and sent.
	/// Placement is started without waiting, while the hand is updated, the lead suit recorded, the
	/// suit collapsed if cards remain and the hand re-laid out. Unlike the robot path, master mode
	/// does not save here; it only sends the card. Dummy is revealed if due, playerTurn is advanced
	/// and endTrick closes the turn.
	/// </summary>
	public IEnumerator PlayTurnHumanResult (GameObject card, Card c)
	{
		// Deactivate suits
		Players [ActivePlayer].ActivateSuitsBtn (false);
        
        c = Play.playTurn(c);
		// Place card in the center
		StartCoroutine(placePlayCard (card, c));

		if (this.gameMode != gamesMode.practise
			&& this.gameMode != gamesMode.practiseMini 
			&& this.gameMode != gamesMode.learning 
			&& this.gameMode != gamesMode.learningMini 
			&& this.gameMode != gamesMode.replay
			&& this.gameMode != gamesMode.replayMini
		    && this.gameMode != gamesMode.master)
		{
			ConnectionHelper<DealManager>.Instance.saveUnfinishedPlay(gameMode, Play, cardsPending);
		}

		if(gameMode == gamesMode.master)
		{
			mmCardplay.sendPlayedCard(ActivePlayer,c);
		}

		Players [ActivePlayer].Suits [c.Suit].UpdateGrid (c.Suit);
		followSuit (c.Suit);

		if (Players [ActivePlayer].SuitExists (c.Suit) && !Players [ActivePlayer].Suits [c.Suit].EmptySuit ()) {
			yield return StartCoroutine (Players [ActivePlayer].CollapseSuit ());
		}
		
		yield return StartCoroutine(Players [ActivePlayer].PlaceCards ());
		yield return StartCoroutine(awakeTheDead ());
		playerTurn++;        
		
		// Check if the trick is complete
		yield return StartCoroutine(endTrick ());
	}

	/// <summary>
	/// When the last trick has four cards, it clears the suit to follow, updates the win/lose bar,
	/// collects the cards and resets playerTurn. If the winner was also lastPlayer, lastPlayer
	/// moves back a seat so Update sees a change and queues the winner's lead. In every case the
	/// turn advances. The state goes to Ready, unless a resume is pending, so the state machine can
	/// take the next task.
	/// </summary>
	public IEnumerator endTrick ()
	{
		yield return Paused ();
		if (Play.allPlayedTricks ().Last ().Complete)
		{
			_suitToFollow = FollowSuit.None;

			yield return StartCoroutine(PlayManagerRefs.dataBarManager.updateTrickWinLose (Values.Timing.barWinLoseDelay));

			yield return StartCoroutine (resetPlayCard ());

			Play.nextTurn ();
			playerTurn = 1;
			if(Play.lastWinner () == lastPlayer)
			{
				lastPlayer = Utils.previousPlayer(lastPlayer);
			}
		} else {
			Play.nextTurn();
			ZentaRa.Debug.Log("Next turn");
		}
		
		yield return null;

		if(ActualState != PlayStates.WaitForResumming){
			StateMachine.ForceActualState (PlayStates.Ready);
			StateMachine.RefreshActualState();
		}
	}
	#endregion


	/// <summary>
	/// Records the lead suit only for the first card of a trick; later cards leave it unchanged.
	/// </summary>
	public void followSuit(Suit s)
	{
		if(playerTurn == 1)
		{
			_suitToFollow = FenroTor.Tools.Suit.SuitToFollowSuit(s);
		}
	}

	/// <summary>
	/// Measures layoutCanvas with the same world-corner distances that InitRefCardSize uses for the
	/// reference cards.
	/// </summary>
	public Vector2 CalculateWorldSize()
	{
		Vector2 tableRefCardSize = Vector2.zero;
		
		Vector3[] corners = new Vector3[4];
		layoutCanvas.GetWorldCorners(corners);
		tableRefCardSize.x = Vector3.Distance(corners[0], corners[2]);
		tableRefCardSize.y = Vector3.Distance(corners[0], corners[1]);
		
		return tableRefCardSize;
	}

	/// <summary>
	/// A null card object means a robot played, and the card is taken from that hand's suit. A
	/// clicked card, or a robot-played dummy sitting E or W, moves from where it already is. Any
	/// other card first jumps to its seat's trick spot, offset along that seat's axis by twice its
	/// local coordinate, then tweens to the trick position. Signals are animated after the move
	/// starts.
	/// </summary>
	public  IEnumerator placePlayCard (GameObject _cardPlayed, Card _card)
	{
        bool playedFromPlayer = false;
		if(_cardPlayed == null){
			_cardPlayed = Players[ActivePlayer].Suits[_card.Suit].GetRobotCard(_card);
			if(ActivePlayer == Position.E || ActivePlayer == Position.W){
				if(Dummy == ActivePlayer){
					playedFromPlayer = true;
				}
			}
		}else{
			playedFromPlayer = true;
		}

		_cardPlayed.transform.SetParent(PlayManagerRefs.tableManager.trickHolder, true);
		
		SoundManager.Instance.PlaySound(Sound.PlayCard);
		if(!playedFromPlayer){
			Vector3 initPosition = PlayManagerRefs.tableManager._tricksPositions[(int)ActivePlayer].transform.position;
			switch (ActivePlayer) {
			case Position.E:
				initPosition.x = _cardPlayed.transform.localPosition.x * 2;
				break;
			case Position.W:
			initPosition.x = _cardPlayed.transform.localPosition.x * 2;
				break;
			case Position.N:
			initPosition.y = _cardPlayed.transform.localPosition.y * 2;
				break;
			case Position.S:
			initPosition.y = _cardPlayed.transform.localPosition.y * 2;
				break;
			default:
				break;
			};
			initPosition.z = 0;
			_cardPlayed.transform.localPosition = initPosition;
		}
		placingCard = _cardPlayed.transform.DOMove(PlayManagerRefs.tableManager.trickPositions[ActivePlayer], Values.Timing.playCard);
		// Signals are shown only when this preference's Active value is 0 and fewer than the
		// blocked final tricks have begun.
		if(BidSystemPreferences.Instance.getPreference((Preferences)63).Active == 0){
			if(Play.allPlayedTricks().Count <= 13 - signalingBlockedTricks)
			{
				if(_card.getFullSignals(Position.S) != null && _card.getFullSignals(Position.S).Count != 0){
					// Full signal animation is used for the first card of the play, for a card
					// with more than one signal, or for the first card of a trick; any other card
					// with signals gets the short form.
					if(Play.NumCardsPlayed == 1 || _card.getFullSignals(Position.S).Count > 1 || Play.allPlayedTricks().Last().NumCards == 1)
                    {
						yield return StartCoroutine(PlayManagerRefs.signalManager.DoSignal(ActivePlayer,_card,true));
					}else{
						yield return StartCoroutine(PlayManagerRefs.signalManager.DoSignal(ActivePlayer,_card,false));
					}
				}
			}
		}
		yield return placingCard.WaitForCompletion();
	}
	
	/// <summary>
	/// Moves a card of the last trick under its own holder and tweens it to the seat's spot over
	/// the last-trick duration.
	/// </summary>
	public  IEnumerator placeLastTrickCard (GameObject _cardPlayed, Position _position, Card _card)
	{
		_cardPlayed.transform.SetParent(PlayManagerRefs.tableManager.lastTrickHolder, true);
		SoundManager.Instance.PlaySound(Sound.PlayCard);
		
		yield return _cardPlayed.transform.DOMove(PlayManagerRefs.tableManager.trickPositions[_position], Values.Timing.showLastTrickDuration).WaitForCompletion();
	}
	
	/// <summary>
	/// Each card in the trick tweens, speed-based, toward the winner's emptySuitsHolder while
	/// shrinking to zero, and the cards are staggered by the collect delay. After a final delay,
	/// the holder's children, four in a full trick, go back to the "playcards" pool. They are then
	/// detached so the holder is empty for the next trick.
	/// </summary>
	public IEnumerator resetPlayCard ()
	{
		foreach (Transform card in PlayManagerRefs.tableManager.trickHolder) {
			Vector2 endPosition = Vector2.zero;

			endPosition = Players[Play.lastWinner()].emptySuitsHolder.position;

            Sequence resetCard = DOTween.Sequence ().SetSpeedBased (true);
			resetCard.Append (card.DOMove (endPosition, Values.Timing.autoCollectTricksDuration))
				.Insert (0, card.DOScale (Vector3.zero, Values.Timing.autoCollectTricksDuration));
			resetCard.Play();
			SoundManager.Instance.PlaySound(Sound.ClearTrick);
			yield return new WaitForSeconds (Values.Timing.autoCollectTricksDelay);
		}

		yield return new WaitForSeconds (Values.Timing.delayAfterCollectTrick);
		
		Transform[] cards = new Transform[4];
		for (int i = 0; i < PlayManagerRefs.tableManager.trickHolder.childCount; i++) {
			cards[i] = PlayManagerRefs.tableManager.trickHolder.GetChild(i);
		}
		for (int i = 0; i < cards.Count(); i++) {
			PoolManager.Pools["playcards"].Despawn(cards[i]);
		}
		PlayManagerRefs.tableManager.trickHolder.DetachChildren ();

		playerTurn = 1;
	}
	
	/// <summary>
	/// Reveals dummy right after the opening lead, which is when exactly one trick exists, the
	/// active seat is the one after the declarer, and dummy is not yet awake. This works because
	/// callers run it before Play.nextTurn, while ActivePlayer is still the leader.
	/// </summary>
	public IEnumerator awakeTheDead()
	{
		if(Play.allPlayedTricks().Count == 1 && ActivePlayer == Utils.nextPlayer(Declarer) && !Players [Utils.partner (Declarer)].Awoken)
		{
			yield return new WaitForSeconds(Values.Timing.delayBeforeAwakingDummy);
		    yield return StartCoroutine(Players [Utils.partner (Declarer)].AwakePlayer ());
            yield return new WaitForSeconds(Values.Timing.delayAfterAwakeDummy);
		}
		yield return null;
	}
	
	/// <summary>
	/// Builds the players and reveals dummy. It then replays the cards of the last saved trick one
	/// seat at a time from ActivePlayer, with the normal placement animation, saving and endTrick
	/// for each. Afterwards it drops the saved tricks, steps lastPlayer back if it equals
	/// ActivePlayer so Update queues that seat's turn, and forces Free.
	/// </summary>
	private IEnumerator PlayTurnUnfinishedResult()
	{
        InitPlayers ();

		yield return StartCoroutine(Players [Dummy].AwakePlayer ());

		// Rebuild cards
		if(cardsPending != null)
		{
			Card unfinishedCard = null;
			
			for (int i = 0; i < cardsPending[cardsPending.Count - 1].NumCards; i++) {
				
				PlayManagerRefs.tableManager.MarkTurn(ActivePlayer);
				unfinishedCard = cardsPending[cardsPending.Count - 1].getCard(ActivePlayer);
				Play.playTurn(new Card(unfinishedCard.Suit, unfinishedCard.Value));
				yield return StartCoroutine(placePlayCard (null, unfinishedCard));
				
				if (this.gameMode != gamesMode.practise && this.gameMode != gamesMode.master && this.gameMode != gamesMode.practiseMini)
				{
					ConnectionHelper<DealManager>.Instance.saveUnfinishedPlay(gameMode, Play, cardsPending);
				}
				
				if(ActivePlayer == Dummy || ActivePlayer == Position.S)
				    yield return StartCoroutine(Players [ActivePlayer].PlaceCards ());
				
				try{
					// After replayed cards the suit to follow is taken from the current trick's
					// own selected suit, not from playerTurn.
					_suitToFollow = FenroTor.Tools.Suit.SuitToFollowSuit(Play.allPlayedTricks().Last().selectedSuit());
					ZentaRa.Debug.Log("EL SUIT TO FOOOLLOOOOOOOW EEEEEEEEEES : " +_suitToFollow );
				}
				catch(Exception ex) {
					ZentaRa.Debug.Log("ERROR on playTurnRobotResult: " + ex.ToString() + " // " + ex.InnerException.ToString());
				}
				
				unfinishedCard = null;
				playerTurn++;
				
				yield return StartCoroutine(endTrick());
			}
			
			cardsPending = null;
		}
		
		foreach (var trick in Play.allPlayedTricks().ToList()) {
			ZentaRa.Debug.Log("Y así se han jugado: " + trick.ToString());
		}
		ZentaRa.Debug.Log("ActivePlayer: " + ActivePlayer.ToString() + " LastPlayer: " + lastPlayer.ToString() +
		                       "\nActualState: " + StateMachine.ActualState.ToString() + " LastState: " + lastState.ToString());
		if(ActivePlayer == lastPlayer)
		{
			lastPlayer = Utils.previousPlayer(ActivePlayer);
		}
		StateMachine.ForceActualState(PlayStates.Free);
	}

    private void PlayTurnUnfinishedWrapper()
    {
        StartCoroutine(PlayTurnUnfinished());
    }

    /// <summary>
    /// Replays every saved trick except the last one without animation; the last trick is animated
    /// afterwards in PlayTurnUnfinishedResult. The card count is the last trick's cards plus four
    /// for each earlier trick. With three saved tricks and two cards in the last, that gives 10, so
    /// the limit is 8 and two tricks are replayed here. If the last trick were full, the count
    /// would be 12: all twelve cards are replayed here and cardsPending is cleared, so nothing is
    /// animated later. A single saved trick is left entirely for the animated step.
    /// </summary>
    private IEnumerator PlayTurnUnfinished()
    {
        foreach (var trick in this.cardsPending.ToList())
        {
            ZentaRa.Debug.Log("Tricks pendientes por jugar: " + trick.ToString());
        }

        int numCardsPending = this.cardsPending[cardsPending.Count - 1].NumCards + (cardsPending.Count - 1) * 4;
        int numTrick = 0;
        if(cardsPending.Count > 1)
        {
            int limit = 0;
            if(numCardsPending % 4 == 0)
            {
                limit = cardsPending.Count * 4;
            }
            else
            {
                limit = (cardsPending.Count - 1) * 4;
            }

            Card unfinishedCard = null;

            while(this.Play.NumCardsPlayed < limit)
            {
                PlayManagerRefs.tableManager.MarkTurn(this.ActivePlayer);
                ZentaRa.Debug.Log("ALL PLAYED TRICKS COUNT: " + this.Play.allPlayedTricks().Count);
                // Cards are read from the saved trick being rebuilt, and numTrick moves on only
                // when Play reports that trick as complete.
                unfinishedCard = this.cardsPending[numTrick].getCard(this.ActivePlayer);
                this.Play.playTurn(new Card(unfinishedCard.Suit, unfinishedCard.Value));
                ZentaRa.Debug.Log("Play turn unfinished");
                unfinishedCard = null;

                if(this.gameMode != gamesMode.practise && this.gameMode != gamesMode.master && this.gameMode != gamesMode.practiseMini)
                {
                    ConnectionHelper<DealManager>.Instance.saveUnfinishedPlay(this.gameMode, this.Play, this.cardsPending);
                }

                ZentaRa.Debug.Log("Trick num " + this.Play.allPlayedTricks().Count.ToString() + " is complete? " + this.Play.allPlayedTricks().Last().Complete.ToString());
                if(this.Play.allPlayedTricks().Last().Complete)
                {
                    yield return StartCoroutine(PlayManagerRefs.dataBarManager.updateTrickWinLose(0.01f));
                    this.playerTurn = 1;
                    numTrick++;
                }
                Play.nextTurn();
            }

            if(numCardsPending % 4 == 0)
            {
                cardsPending = null;
            }
        }
        
        foreach (var trick in Play.allPlayedTricks().ToList()) {
            ZentaRa.Debug.Log("Y así se han jugado: " + trick.ToString());
        }

        yield return StartCoroutine(PlayTurnUnfinishedResult());
    }

    private void PlayTurnUnfinishedResultWrapper()
    {
        StartCoroutine(PlayTurnUnfinishedResult());
    }

	#region claim
	/// <summary>
	/// Only reacts while Play is asking for an auto-claim. It returns true when an N/S seat is
	/// active or E/W declares. In the remaining case, an E/W seat active against an N/S contract,
	/// it answers no straight away and returns false, so calling it can change the claim state.
	/// </summary>
	public bool checkAutoClaim()
	{
		if(Play.StatusClaim == claimAsking)
		{
			ZentaRa.Debug.Log("AUTO ASKING");
			if(ActivePlayer == Position.N || ActivePlayer == Position.S)
			{
				ZentaRa.Debug.Log("AUTO HUMAN");
				return true;
			}
			if(Declarer == Position.E || Declarer == Position.W)
			{
				ZentaRa.Debug.Log("AUTO ROBOT");
				return true;
			}
			Play.answerAutoClaim(false);
		}
		return false;
	}

	/// <summary>
	/// An active N/S seat is asked with the AskYou texts, and an active E/W seat with an E/W
	/// declarer with the AskDeclarer texts. A yes is forwarded in master mode as the human or robot
	/// claim card. Update never queues this method for the remaining combination, because
	/// checkAutoClaim has already declined it.
	/// </summary>
	public void addAutoClaim()
	{
		if(ActivePlayer == Position.N || ActivePlayer == Position.S)
		{
			PopupManager.Instance.showPopupYesNo(PopupType.AutoClaim,
				LocalizationManager.instance.GetTextValue("play.Claim.AskYou.Title"),
				LocalizationManager.instance.GetTextValue("play.Claim.AskYou.Body"),
				PopupCharacter.bandit,
				new PopupManager.execute(()=>{
					answerAutoClaim(true);
					if(gameMode == gamesMode.master)
					{
						mmCardplay.sendPlayedCard(ActivePlayer, claimedCard(claimHuman));
					}
					PopupManager.Instance.hidePopUp();
				}),
				new PopupManager.execute(()=>{
					answerAutoClaim(false);
					PopupManager.Instance.hidePopUp();
				}));
		}
		else if(ActivePlayer == Position.W || ActivePlayer == Position.E)
		{
			if(Declarer == Position.E || Declarer == Position.W)
			{
				PopupManager.Instance.showPopupYesNo(PopupType.AutoClaim,
					LocalizationManager.instance.GetTextValue("play.Claim.AskDeclarer.Title"),
					LocalizationManager.instance.GetTextValue("play.Claim.AskDeclarer.Body"),
					PopupCharacter.bandit,
					new PopupManager.execute(()=>{
						answerAutoClaim(true);
						if(gameMode == gamesMode.master)
						{
							mmCardplay.sendPlayedCard(ActivePlayer, claimedCard(claimRobot));
						}
						PopupManager.Instance.hidePopUp();
					}),
					new PopupManager.execute(()=>{
						answerAutoClaim(false);
						PopupManager.Instance.hidePopUp();
					}));
			}
		}
	}

	/// <summary>
	/// Encodes a claim outcome as a card for mmCardplay.sendPlayedCard. An accepted claim negates
	/// its trick count, so 3 becomes -3, and the default of 0 gives 0. Rejected, human, robot and
	/// surrender claims each get a fixed negative code, and any other status gives null.
	/// </summary>
	private Card claimedCard(Claim statusClaim, int claimTricks = 0)
	{
		switch(statusClaim)
		{
		case claimAccepted:
			return new Card(claimTricksSuit, 0 - claimTricks);
		case claimRejected:
			return new Card(claimStatusSuit, -2);
		case claimHuman:
			return new Card(claimStatusSuit, -4);
		case claimRobot:
			return new Card(claimStatusSuit, -3);
		case claimSurrender:
			return new Card(claimStatusSuit, -5);
		default:
			return null;
		}
	}

	/// <summary>
	/// A yes queues the same result task Update uses at the end of play. A no closes the turn the
	/// way endTrick does, including the lastPlayer step-back after a complete trick, and forces
	/// Free so Update dispatches the next turn.
	/// </summary>
	public void answerAutoClaim(bool value)
	{
		ZentaRa.Debug.Log("AutoClaim answer try... " + value.ToString());
		Play.answerAutoClaim(value);
		if(Play.StatusClaim == claimHuman)
		{
			ZentaRa.Debug.Log("AUTO HUMAN");
		}
		if(Play.StatusClaim == claimRobot)
		{
			ZentaRa.Debug.Log("AUTO ROBOT");
		}
		if(Play.isPlayEnd())
		{
			ZentaRa.Debug.Log("playEnd con autoclaim");
		}
		else
		{
			ZentaRa.Debug.Log(Play.StatusClaim.ToString());
		}

		if(value)
		{
			ZentaRa.Debug.Log("[ " + ActualState.ToString() + " ] - adding alertResult");
			StateMachine.AddAction (new PlayTask (PlayActions.AlertResult, () => { FreeRemainingCards(); StartCoroutine(PlayManagerRefs.scoreManager.alertResult()); }, () => { return null; } ));
		}
		else
		{
			ZentaRa.Debug.Log("[ " + ActualState.ToString() + " ] - ending trick and passing turn.");
			if(Play.allPlayedTricks().Last().Complete)
			{
				Play.nextTurn();
				playerTurn = 1;
				if(Play.lastWinner() == lastPlayer)
				{
					lastPlayer = Utils.previousPlayer(lastPlayer);
				}
			}
			else
			{
				Play.nextTurn();
			}
			StateMachine.ForceActualState(PlayStates.Free);
		}
	}

	/// <summary>
	/// Tells whether the active seat already has a card in the current trick; the lookup uses
	/// ActivePlayer. When the cards played are a multiple of four, a complete last trick means a
	/// new trick has not started, so false, and an incomplete one gives true. Otherwise, for
	/// example with 5 cards played, it checks the active seat's card in the last trick.
	/// </summary>
	private bool HasPlayedCard(Position _position)
	{
		if(Play.NumCardsPlayed % 4 == 0)
		{
			if(Play.allPlayedTricks().Last().Complete)
			{
				return false;
			}
			return true;
		}
		if(Play.allPlayedTricks().Last().getCard(ActivePlayer) == null)
		{
			return false;
		}
		return true;
	}

	/// <summary>
	/// Accepted only when the human controls the active seat, has not yet played to this trick and
	/// claimReady is true. The human controls the seat when it is S, or N while N is dummy or the
	/// layout is inverted. Against an E/W contract only surrender is offered; the declaring side
	/// also gets DoClaim. Cancelling unpauses the game. A refused press plays an error sound and
	/// shakes the button.
	/// </summary>
	public void SurrenderClaim()
	{
		if((ActivePlayer == Position.S || (ActivePlayer == Position.N && (Dummy == Position.N || DummyInverted)))
			&& !HasPlayedCard(ActivePlayer) && claimReady)
		{
			SoundManager.Instance.PlaySound(Sound.Tap);
			if(DealPlayed.getDeclarer() == Position.E || DealPlayed.getDeclarer() == Position.W)
			{
				PopupManager.Instance.ShowPopupClaim(new PopupManager.execute(DoSurrender), null, new PopupManager.execute(()=>{
					Pause._paused = false;
					SoundManager.Instance.PlaySound(Sound.Tap);
					PopupManager.Instance.hidePopUp();
				}));
			}
			else
			{
				PopupManager.Instance.ShowPopupClaim(new PopupManager.execute(DoSurrender), new PopupManager.codeClaim(DoClaim), new PopupManager.execute(()=>{
					Pause._paused = false;
					SoundManager.Instance.PlaySound(Sound.Tap);
					PopupManager.Instance.hidePopUp();
				}));
			}
		}
		else
		{
			SoundManager.Instance.PlaySound(Sound.Error);
			PlayManagerRefs.dataBarManager.btnSurrenderClaim.DOShakePosition(1f, new Vector3(3f, 0.75f, 0f), 25, 0f, false);
		}
	}

	/// <summary>
	/// Play.claim judges the claim from the given number of losers. Rejected and accepted claims
	/// each show a popup whose confirmation goes to EndClaim, and master mode sends the encoded
	/// outcome. Any other status only closes the claim popup.
	/// </summary>
	public void DoClaim(int losers)
	{
		PopupManager.Instance.hidePopUp();
		Play.claim(losers);
		Claim status = Play.StatusClaim;
		if(status == claimRejected)
		{
			if(gameMode == gamesMode.master)
			{
				mmCardplay.sendPlayedCard(ActivePlayer, claimedCard(claimRejected));
			}
			PopupManager.Instance.showPopupNormal(LocalizationManager.instance.GetTextValue("play.Claim"), LocalizationManager.instance.GetTextValue("play.Claim.Rejected"), PopupCharacter.bandit, new PopupManager.execute(EndClaim));
		}
		else if(status == claimAccepted)
		{
			if(gameMode == gamesMode.master)
			{
				mmCardplay.sendPlayedCard(ActivePlayer, claimedCard(claimAccepted, losers));
			}
			PopupManager.Instance.showPopupNormal(LocalizationManager.instance.GetTextValue("play.Claim"), LocalizationManager.instance.GetTextValue("play.Claim.Accepted"), PopupCharacter.bandit, new PopupManager.execute(EndClaim));
		}
	}

	/// <summary>
	/// Ends the deal straight away after a claim popup: hands are released and the score alert
	/// starts.
	/// </summary>
	private void EndClaim()
	{
		PopupManager.Instance.hidePopUp();
		FreeRemainingCards();
		StartCoroutine(PlayManagerRefs.scoreManager.alertResult());
	}

	/// <summary>
	/// Surrender runs as a queued state-machine task, so it follows the same order as other
	/// actions. It notifies master mode, releases the hands and starts the score alert.
	/// </summary>
	public void DoSurrender()
	{
		PopupManager.Instance.hidePopUp();
		StateMachine.AddAction(new PlayTask(PlayActions.Surrender, () => {
			Play.surrender();
			if(gameMode == gamesMode.master)
			{
				mmCardplay.sendPlayedCard(ActivePlayer, claimedCard(claimSurrender));
			}
			FreeRemainingCards();
			StartCoroutine(PlayManagerRefs.scoreManager.alertResult());
		}, () => { return null; } ));
	}
	#endregion

	/// <summary>
	/// Each seat's remaining cards are released first. Then every empty-hand placeholder is
	/// destroyed and its reference cleared, using indexes 0 to Players.Count - 1 cast to Position
	/// as keys.
	/// </summary>
	private void FreeRemainingCards()
	{
		for(int i = 0; i < 4; i++)
		{
			Players[(Position)i].FreeRemainingCards();
		}
		for(int i = 0; i < Players.Count(); i++)
		{
			Destroy(Players[(Position)i].emptyPlayerGo);
			Players[(Position)i].emptyPlayerGo = null;
		}
	}
	
	/// <summary>
	/// Master mode sends the declarer's trick count and the score through mmCardplay. Other modes
	/// upload the deal. League and mini then animate the MP score on success, or show "-" on
	/// failure. Any exception is logged and does not reach the caller.
	/// </summary>
	public void uploadResult()
	{
		try{
			if(gameMode == gamesMode.master)
			{
				mmCardplay.sendScore(Declarer,Play.numWinTricks(Declarer),Play.getScore());
			}
			else
			{
				ConnectionHelper<DealManager>.Instance.uploadCurrentDeal(gameMode, Play,
					new SuccessConnection(() =>
					                      {
						if(gameMode == gamesMode.league || gameMode == gamesMode.mini)
							PlayManagerRefs.scoreManager.animateMPScore();
					}), new ErrorConnection((e) =>
					                        {
						ZentaRa.Debug.LogException(e);
									
						if(gameMode == gamesMode.league || gameMode == gamesMode.mini)
							mpPercentage.text = "-";
					}));
			}
		}catch(Exception e){
			ZentaRa.Debug.Log(e);
		}
	}

    /// <summary>
    /// Reuses the cached bidding when its ID matches the deal. Otherwise it loads the bidding maps
    /// from the default system, the chosen system and, if present, the secondary system. It then
    /// replays the auction bid by bid, loading the rule file at nextPath before each bid, and
    /// returns the bid cards per seat.
    /// </summary>
    public Dictionary<Position, List<BidCard>> getAllCardsBidding()
    {
		if(DataStorage.ActualBiddingID == DealPlayed.getId())
		{
			return DataStorage.ActualBidding;
		}

        BidSystemPreferences pref = ZentaRa.Bidding.ExtendedModel.BidSystemPreferences.Instance;
        XElement mapDLA = null;
        XElement mapCols = null;
        XElement mapRows = null;
        mapDLA = loadXML(BidSystemPreferences.DefaultInstance.System + "/map.xml");
        mapCols = loadXML(pref.System + "/map.xml");
        if (pref.HasSecondarySystem)
            mapRows = loadXML(pref.SecondarySystem + "/map.xml");
        ZentaRa.Bidding.Bidding bidding = new ZentaRa.Bidding.Bidding(this.DealPlayed.getHand(), mapCols, mapRows, mapDLA, this.DealPlayed.getVulnerability(), this.DealPlayed.getDealer(), pref);

        foreach (BidCard bidCard in this.DealPlayed.getAuction())
        {
            bidding.nextTurn(loadXML(bidding.nextPath()));
            bidding.playTurn(bidCard);
        }
		
		return bidding.allPlayedBidCardPosition();
    }

    /// <summary>
    /// Map paths go under "/rules/". Other paths are appended straight to "/rules", so they must
    /// begin with a slash. On Android, streaming assets sit inside the app package and are read
    /// through WWW, waiting until the request reports done. Other platforms load the file directly.
    /// </summary>
    private XElement loadXML(string path)
    {
        //RULES
        string fullPath;
        if (path.Contains("map"))
        {
            fullPath = streamingAssetsPath + rootpath + path;
        }
        else
        {
            fullPath = streamingAssetsPath + "/rules" + path;
        }
        //RULES
        if(Application.platform == RuntimePlatform.Android) {
            var webRequest = new WWW(fullPath);
            while (!webRequest.isDone)
            { }
            return XElement.Parse(webRequest.text);
        }
        else
        {
            return XElement.Load(fullPath);
        }
    }

	/// <summary>
	/// The button animation runs first. Practise, learning and replay modes and their mini variants
	/// then go back, master mode loads the master lobby, and every other mode loads its result
	/// scene. Progression events for league, blitz and mini are sent at once, before the animation
	/// ends.
	/// </summary>
	public void endPlay ()
	{
		SoundManager.Instance.PlaySound(Sound.Tap);
		FenroTor.Functions.Animations.BtnPress(this.btnContinueRt, ()=>
        {
			if(this.gameMode != gamesMode.practise 
				&& this.gameMode != gamesMode.practiseMini 
				&& this.gameMode != gamesMode.learning 
				&& this.gameMode != gamesMode.learningMini 
				&& this.gameMode != gamesMode.replay
				&& this.gameMode != gamesMode.replayMini)
			{
				if(this.gameMode == gamesMode.master)
				{
					UnityEngine.SceneManagement.SceneManager.LoadScene(Scenes.SceneEnumToName(SceneBridge.MasterLobby));
				}
				else
				{
					UnityEngine.SceneManagement.SceneManager.LoadScene(Scenes.SceneEnumToName(FenroTor.Scenes.Scenes.resultScene[this.gameMode]));
				}
			}
			else
			{
				NavigationManager.GoBack();
			}
		});

		// Send GA stats
		if(this.gameMode == gamesMode.league)
			GameAnalytics.NewProgressionEvent(GameAnalyticsSDK.GA_Progression.GAProgressionStatus.GAProgressionStatusComplete, "gamesMode", "league");
		if(this.gameMode == gamesMode.blitz)
			GameAnalytics.NewProgressionEvent(GameAnalyticsSDK.GA_Progression.GAProgressionStatus.GAProgressionStatusComplete, "gamesMode", "blitz");
		if(this.gameMode == gamesMode.mini)
			GameAnalytics.NewProgressionEvent(GameAnalyticsSDK.GA_Progression.GAProgressionStatus.GAProgressionStatusComplete, "gamesMode", "mini");
	}
	
	/// <summary>
	/// "playRobot" starts the robot result coroutine. "InitPlay" builds the screen in order:
	/// measure the layout, apply the N/S inversion before the table loads, set the contract type,
	/// load the table, bid summary and score, then force Initializated so Update starts
	/// dispatching. Players are built here only without a saved play; otherwise
	/// PlayTurnUnfinishedResult builds them. Bid summary failures are only logged.
	/// </summary>
	public void onConnectionSuccess(string functionName){
		switch (functionName) {
			case "playRobot":
			if (!String.IsNullOrEmpty (cardToPlay.message)) {
				ZentaRa.Debug.Log ("Finish playing card in thread, message form card: " + cardToPlay.message);
			}
			try {
				// Pause robot card
				StartCoroutine (PlayTurnRobotResult ());
			} catch {
				if (cardToPlay == null) {
					ZentaRa.Debug.Log ("como hostias vienes a null?!?");
					ZentaRa.Debug.Log ("active: " + ActivePlayer.ToString () + "actualTrick: " + Play.allPlayedTricks ().ToString ());
				}
			}
			break;
			case "InitPlay":
			ZentaRa.Debug.Log ("Finish Init Play async");
			
			hideLoading ("InitPlay");
			
			InitLayout ();
			
			// Check inversion
			CheckInversion ();
			
			CheckContract ();
			
			StartCoroutine (PlayManagerRefs.tableManager.LoadTable ());
			
			try {
				PlayManagerRefs.bidAbstractManager.LoadBidAbstract ();
			} catch (Exception ex) {
				ZentaRa.Debug.Log ("Error loading bid." + ex);
			}
			
			// Init
			if (!CheckPendingPlay ()) {
				InitPlayers ();
			}
			
			PlayManagerRefs.scoreManager.InitScore ();
			
			StateMachine.ForceActualState (PlayStates.Initializated);
			break;
		}
	}
	
	/// <summary>
	/// A robot failure is only logged. An InitPlay failure removes the loading indicator and shows
	/// the exception in a popup.
	/// </summary>
	public void onConnectionError(string functionName, Exception e){
		switch (functionName) {
			case "playRobot":
			ZentaRa.Debug.Log ("ERROR on robot selecting card. " + e.ToString ());
			break;
			case "InitPlay":
			ZentaRa.Debug.Log ("Error en InitPlay");
			hideLoading ("InitPlay");
			PopupManager.Instance.showPopupNormal (e);
			break;
		}
	}

	#region actions
	public void showLoading(string functionName){
	}
	public void hideLoading(string functionName){
		PopupManager.Instance.HideLoading ();
	}

	/// <summary>
	/// Called by the master-mode timer listener. It switches mmHelper's data connection to API and
	/// shows a popup whose confirmation loads the master lobby.
	/// </summary>
	void timerOver(){
		Singleton<mmHelper>.Instance.dataConnection = DataConnection.API;
		PopupManager.Instance.showPopupCodeSuccess("The timer is over!",()=>{
			UnityEngine.SceneManagement.SceneManager.LoadScene(Scenes.SceneEnumToName(SceneBridge.MasterLobby));
		});
	}
	#endregion
}
