using UnityEngine;
using Resources = UnityEngine.Resources;
using System;
using System.Xml.Linq;
using System.Collections;
using System.Collections.Generic;
using ZentaRa.Bidding; //Logica completa del juego donde se procesan las llamadas
using ZentaRa.Bidding.ExtendedModel; //Clase utilizada para poder recibir mensajes de tipo BidCard
using ZentaRa.Model; //Clase que contiene las variables y tipos basicos que podemos utilizar con diferentes llamadas
using ZentaRa;
using ZentaRa.Utilities;
using ZentaRa.Client;
using PathologicalGames; //Plugin para la mejora de asignacion de memoria
using DG.Tweening;
using TMPro;
using FenroTor.Sound;
using FenroTor.Scenes;
using static FenroTor.Tools;
using FenroTor.Definitions;
using ZentaRa.ConnectionManager;
using FenroTor.Localization;
using SmartLocalization;
using UnityEngine.SceneManagement;
using ZentaRa.Play;
using UnityEngine.UI;
using FenroTor;
using Debug = ZentaRa.Debug;
using Values = FenroTor.Values;

public class BiddingLogic : MonoBehaviour, ILocalization, IConnectionCallback
{
	#region VARIABLES
	private const string tracePrefix = "[BIDDING] "; //Prefijo de los mensajes de traza
	
	//Alerta contrato
	public GameObject alertContractGO;
	public GameObject[] hideOnAlertContract;
	public GameObject loadingWhiteSmall;
	
	//Hp mini
	public GameObject hpMiniHolder;

	public gamesMode gameMode; //Variable de tipo "gamesMode" para saber el modo de juego (Practica, Torneo, Learning...)

	//Rules files
	private string rootpath = "/rules/"; //Ruta dentro de "StreamingAssets"
	private string pathRules;

	public ZentaRa.Client.Deal deal;
	protected int dealNumber;

	//Variables relacionadas con la composicion y la manipulacion de la subasta
	public ZentaRa.Bidding.Bidding bidding; //Clase que contiene las variables de la subasta
	public bool cardsPending; //Booleano para saber hay alguna carta (BidCard) pendiente de ser procesada
	public List<BidCard> bidcardsPending; //Lista de "BidCard" para guardar las cartas de la funcion "cardsPending"
    private bool turnEnded = false; //Booleano para controlar si ha terminado el turno de "bid"
	public bool isHumanTurn = false; //Booleano para controlar si es el turno de la persona que juegue
	protected bool blockSuit = false; //Booleano para controlar el bloqueo en la seleccion del palo
	protected bool turnMarked = false; //Booleano para controlar cuando se le puede dar a marcar un turno "bid"
	
	public bool contractAlerted = false;
	protected bool deadAwaken = false;
	protected int cardNumber = 0; //Variable que guarda el numero total de cartas lanzadas durante la subasta

	private ZentaRa.Bidding.ExtendedModel.BidCard lastBidcard;

	public ZentaRa.Bidding.ExtendedModel.BidCard LastBidcard {
		get { return this.lastBidcard; }
	}
	
	private int HelpNumber {
		get { return BidManagerRefs.bidTableManager.HelpNumber; }
	}
	private bidHelpType help {
		get { return BidManagerRefs.bidTableManager.HelpType; }
	}

	Vector2 originalCellSize;
	public Vector2 OriginalCellSize {
		get { return originalCellSize; }
		private set { originalCellSize = value; }
	}
	
	#region Bidding players
	public Dictionary<string, PlayerBidGO> playersGO;	//GameObjects asociados a cada jugador de la subasta

	public Dictionary<string, BidPlayer> bidPlayers;	//Informacion de cada jugador de la subasta (cartas jugadas, mano, etc.) indexada por su posicion
												
	#endregion


    #region ***** LAYOUT *****
	public GameObject[] playersLayoutGo;
    public RectTransform normalRefCardRt;
    public GameObject newOldRefCard;
	#endregion

	public GameObject refCard;

	#region muliplayer
	private mmBiddingConnection mmBidding;
	private mmCardplayConnection mmCardplay;
	private TimeOverListener mmTimeOver;
	#endregion

	#region bidcards
    private GameObject bidcardRef;
	#endregion
	
    #region System and Hand
    public TextMeshProUGUI txtSystem, labelPractise , txtHand;
	#endregion

	public Vector3 cardSizeSmall = Vector3.zero;

	private float resumeBidTime = 0.75f;

	public RectTransform layoutCanvas;
    #endregion
	public void Awake(){
		// Removed again in OnDestroy so a destroyed scene does not keep getting language changes.
		LocalizationManager.instance.OnChangeLanguage += OnChangeLanguage;
		
		
        
		if(GameObject.Find("TopBar(Clone)")!=null)
			GameObject.Find("TopBar(Clone)").GetComponent<topbarLogic>().HideTopBar(false);

		newOldRefCard = Instantiate(Resources.Load(Paths.prefabsFolder+"Play/PlayCard"),new Vector3(Screen.width,Screen.height),new Quaternion())as GameObject;        

        bidcardRef = Resources.Load("newestBidCard") as GameObject;


		gameMode = DataStorage.gameDataSession.getGameMode();

		// The online connections and the timer listener exist only in master mode; every other
		// mode removes the master time bar.
		if(gameMode == gamesMode.master){
			mmBidding = new mmBiddingConnection();
			mmCardplay = new mmCardplayConnection();

			mmTimeOver = new TimeOverListener(timerOver);
		}
		else{
			Destroy(GameObject.Find("MasterTimeBar"));
		}
	}
		
	void Start(){
		BidManagerRefs.bidTableManager.LoadTableBg();

		ConnectionManagerServer.Manager.addConnection("startScene",this,InitBidding);		
	}

	public void OnDestroy() {
		LocalizationManager.instance.OnChangeLanguage -= OnChangeLanguage;

		if(mmTimeOver!=null)
			mmTimeOver.removeListener();
	}

	#region UPDATE
	void Update (){
		if (!BidManagerRefs.bidInfoManager.BidinfoLoading && bidding != null)
		{

			if (gameMode == 0 || gameMode == gamesMode.practiseMini || gameMode == gamesMode.learningMini || gameMode == gamesMode.replayMini)
			{
				PlayTurnBiddingMini();
			}
            else
            {
                PlayTurnBidding();
            }
		}
	}
	#endregion
	
	#region INITS

	/// <summary>
	/// Metodo para inicializar la subasta: carga el deal (si el modo lo requiere), los mapas de reglas del sistema
	/// y crea el objeto "bidding" a partir del PBN de practica o del deal cargado
	/// </summary>
	protected void InitBidding(){
		deadAwaken = false;
        isHumanTurn = false;
		turnMarked = false;
		blockSuit = false;
		lastBidcard = null;
        cardNumber = 0;
        cardsPending = false;
        bidcardsPending = null;
		contractAlerted = false;
		
		// Practise modes have no stored deal; the negative deal numbers tell them apart, and later
		// deal stays null so the auction is built from the practise PBN.
		if (gameMode == gamesMode.practise) {
			deal = null;
			dealNumber = -7;
		}

        else if (gameMode == gamesMode.practiseMini) {
			deal = null;
			dealNumber = -6;
		}

        else {
			Debug.Log("gameMode ["+gameMode.ToString()+"]");
			try {
				deal = ConnectionHelper<DealManager>.Instance.getCurrentDeal(gameMode); //Pedimos el deal actual
				dealNumber =ConnectionHelper<DealManager>.Instance.DealNumber;
				Debug.Log("ID-DEAL"  +  deal.getId());
				// A saved auction with at least one call switches the turn loop into resume mode,
				// which replays those calls before new turns are played.
				if(deal.getAuction().Count>0){ //Comprobamos si existe alguna carta dentro de la subasta guardada
					Debug.Log("Resuming...");
					cardsPending = true;
					bidcardsPending = deal.getAuction(); //Pasamos las cartas guardadas a la variable general
					Debug.Log("Resumming suspended bid cardsPending ["+bidcardsPending.Count.ToString()+"]");
				}
			}
			catch (Exception ex){
				Debug.Log ("Error while loading unfinished bidding.\nFROM => " + ex.ToString());
				// The error is logged and then thrown again, so a failed deal load stops the set
				// up.
				throw ex;
			}
		}
		
		ZentaRa.Bidding.ExtendedModel.BidSystemPreferences bsp = ZentaRa.Bidding.ExtendedModel.BidSystemPreferences.Instance;
		
		System.Xml.Linq.XElement defaultMap = null;
        System.Xml.Linq.XElement map = null;
		System.Xml.Linq.XElement secondaryMap = null;
		
		Debug.Log("start loading map");
		// The maps are loaded through the dispatcher and the call blocks on Wait, so all three
		// maps are set before the Bidding object below is built; secondaryMap stays null when
		// there is no secondary system.
		var task = UnityThreadHelper.Dispatcher.Dispatch(()=>{
			Debug.Log("start map task");
			Debug.Log("for system " + bsp.System.ToString());
		defaultMap = loadXML(BidSystemPreferences.DefaultInstance.System+ "/map.xml");
		map = loadXML(bsp.System + "/map.xml");
			
			if(bsp.HasSecondarySystem){
				Debug.Log("loading secondary map");
				Debug.Log("for secondary system " + bsp.SecondarySystem.ToString());
				
				secondaryMap = loadXML(bsp.SecondarySystem + "/map.xml");
			}
		});
		task.Wait();
		Debug.Log("ended loading map");
		
		if (deal == null) {
			Debug.Log(DataStorage.gameDataSession.practiseMode.ToString());
			bidding = new ZentaRa.Bidding.Bidding(DataStorage.gameDataSession.practiseMode, map, secondaryMap, defaultMap, bsp);
			// The generated practise deal is also handed to the deal manager, with empty
			// callbacks, so later scenes see the same hand.
			ConnectionHelper<DealManager>.Instance.loadDeal(gameMode, ()=>{},(e)=>{},new Deal(bidding.PBN, bidding.Vulnerability, bidding.Dealer));
			Debug.Log ("DEAL TO PLAY :\n" + bidding.PBN.ToString());
		}
		else {
			bidding = new ZentaRa.Bidding.Bidding(deal.getHand(), map, secondaryMap, defaultMap, deal.getVulnerability(), deal.getDealer(), bsp); //Carga de la subasta con los datos del deal (PBN, vulnerabilidad y dador)
			Debug.Log ("DEAL TO PLAY :\n" + bidding.PBN.ToString());
		} 
    }
	
	#region CARGA DE LAYOUT
	public void InitLayout(){
		Canvas.ForceUpdateCanvases();
		InitRefCardSize();
	}
	#endregion
	
	#region INIT MINIRENDERS
	private void InitRefCardSize()
    {
        // The reference card size in local units sizes the layout cells, while its world size is
        // handed to PlayCardReal to work out cardSizeSmall.
        originalCellSize = new Vector2(normalRefCardRt.rect.width, normalRefCardRt.rect.height);
        Debug.Log("originalCellSize : " + originalCellSize.ToString());

        Vector2 worldCellSize = Vector2.zero;
        Vector3[] v = new Vector3[4];
        normalRefCardRt.GetWorldCorners(v);
        // Corners 0 and 2 are opposite, so this is the diagonal length; corners 0 and 1 give the
        // height. For a 3 by 4 world rectangle this gives x = 5 and y = 4.
        worldCellSize.x = Vector3.Distance(v[0], v[2]);
        worldCellSize.y = Vector3.Distance(v[0], v[1]);
        Debug.Log("worldCellSize : " + worldCellSize.ToString());


        this.cardSizeSmall = this.newOldRefCard.GetComponent<PlayCardReal>().CalculateSize(worldCellSize);

        SetRefCardSize();
    }

    private void SetRefCardSize()
    {
        foreach (GameObject p in playersLayoutGo)
        {

            Transform hol = p.transform.Find("emptySuitsHolder");
            (hol.GetComponent<HorizontalLayoutGroup>() as HorizontalOrVerticalLayoutGroup).spacing = this.originalCellSize.x * 0.1f;
            foreach (Transform holder in hol)
            {
                GridLayoutGroup gridLayoutGroup = holder.GetComponent<GridLayoutGroup>();
                if (gridLayoutGroup)
                {
                    gridLayoutGroup.cellSize = this.originalCellSize;
                }

                LayoutElement layoutElement = null;
                foreach (Transform go in holder)
                {
                    layoutElement = go.GetComponent<LayoutElement>();
                    if (layoutElement)
                    {
                        layoutElement.preferredWidth = this.originalCellSize.x;
                        layoutElement.preferredHeight = this.originalCellSize.x;
                    }
                }


            }
        }
    }
	#endregion
	
	#endregion
	
	#region BIDDING - MECÁNICA - TURNOS - Realmente juega
	/// <summary>
	/// Metodo para gestionar los turnos dentro del juego
	/// </summary>
	public void PlayTurnBidding(){
        if(!bidding.isDeal()){
            // turnEnded is the gate between turns: it is cleared before a turn is processed and
            // set again only once the call has been played and drawn, so Update cannot start a
            // second turn while an Invoke delay is pending.
            if(turnEnded){
                if(cardsPending){
                    //CARGA EN EJECUCIÓN DE UNA SUBASTA GUARDADA

                    turnEnded = false;
                    // Resume replays one saved call per turn until the live auction has as many
                    // calls as the saved one; after that North is woken and cardsPending is
                    // cleared so the next turn runs the normal flow.
                    if(bidding.AllPlayedBidCard.Count != bidcardsPending.Count){
                       
                       //todo lo mismo que el proceso cuando le toca a la maquina
                        try {
                            bidding.nextTurn(this.loadXML(bidding.nextPath())); //Carga el "map" correspondiente al siguiente turno
                        } 
						catch (Exception ex) {
							Debug.Log("TABLE EXCEPTION ::\n"+ex +"\n"+ex.InnerException);
		                }
                        UnfinishedMachineBid(); //Siguiente carta (BidCard) guardada
                    }
                    else{


                        if (!deadAwaken) {
							
							StartCoroutine(bidPlayers[Position.S.ToString()].AwakePlayer());
							
						    deadAwaken = true;
                        }
                        cardsPending = false;
                        turnEnded = true;

                    }
                }

                else{
					//CARGA DE UNA SUBASTA NUEVA
                    turnEnded = false; //Booleano para bloquear el siguiente turno, pues se esta procesando el actual
					
					try {
						bidding.nextTurn(this.loadXML(bidding.nextPath())); //Carga el "map" correspondiente al siguiente turno
					} 
					catch (Exception ex) {
						Debug.Log("TABLE EXCEPTION ::\n"+ex +"\n"+ex.InnerException);
					}

                    if (bidding.Active.Position != Position.S) { //Comprobamos que es el turno del computador
                        isHumanTurn = false; //El bool para controlar el turno de humano o ordenador lo ponemos a "false"
						
						
			 			

                        if (!deadAwaken) {
							
							StartCoroutine(bidPlayers[Position.S.ToString()].AwakePlayer());
							
						    deadAwaken = true;
							
							// The first computer call waits 4 seconds so the North awake coroutine
							// can play out first; later calls use a random 0.8 to 1.5 second
							// delay.
							Invoke("machineBid", 4f);
                        }

                        else {
							
                            Invoke("machineBid", UnityEngine.Random.Range(0.8f,1.5f));
                        }
					}
					
					else { //Si es el turno del jugador
						isHumanTurn = true; //El bool para controlar el turno de humano o ordenador lo ponemos a "true"
						
						BidManagerRefs.bidboxManager.CheckBlockDouble();
						BidManagerRefs.bidboxManager.CheckBlockRedouble();
						
						if (!deadAwaken) {
							
							StartCoroutine(bidPlayers[Position.S.ToString()].AwakePlayer());
							
						    deadAwaken = true;
							
							// Same 4 second wait as the first computer turn, so the bidbox does
							// not appear before the awake animation of North.
							BidManagerRefs.bidboxManager.Invoke("ShowBidboxNormal", 4f);
						}
						
		             	else {
							
		                 	BidManagerRefs.bidboxManager.Invoke("ShowBidboxNormal", 1f);
                        }
                                

					}
		        }
            }
        }

        else{



            // contractAlerted makes sure the final contract popup and the master report are sent
            // only once, even though Update calls this on every frame.
            if(!contractAlerted){
		        
				BidManagerRefs.bidTableManager.turnMarker.DeactivateBlink();
		        
                //Creamos el nuevo objeto con el contrato final, cuando la subasta ya ha terminado
                Contract contract = bidding.getContract();

                //Mostramos el contrato creado
                alertContract(contract);

                contractAlerted = true;
		    }
        }
	}




	/// <summary>
	/// Metodo para gestionar los turnos dentro del modo Mini
	/// </summary>
	public void PlayTurnBiddingMini()
	{
		if (!bidding.isDeal()) {
            // In Mini mode only the first call, with cardNumber at 0, is human; calls 1 to 3 are
            // made by the machine as passes, and at cardNumber 4 or more nothing is played here.
            // Each call moves the turn on first, as PlayTurnBidding does, so every seat keeps its
            // own call.
            if (turnEnded && cardNumber == 0)
            {
				turnEnded = false;
				bidding.nextTurn(this.loadXML(bidding.nextPath()));
                isHumanTurn = true;
                BidManagerRefs.bidboxManager.ShowBidboxMini();
            }

			else if (turnEnded && (cardNumber >= 1 && cardNumber < 4)) {

				bidding.nextTurn(this.loadXML(bidding.nextPath()));
				MachineBidMini();
			}

		} else {

			if (!contractAlerted)
			{				
				//Creamos el nuevo objeto con el contrato final, cuando la subasta ya ha terminado
				Contract contract = bidding.getContract();

				//Mostramos el contrato creado
				alertContract(contract);

				contractAlerted = true;
			}
		}
	}
	
	/// <summary>
	/// Wakes the four players in turn with a fixed pause between each; turnEnded is only set at the
	/// end, so Update does not start the first Mini turn until all four are shown.
	/// </summary>
	private IEnumerator AwakePlayersMini(){
		yield return StartCoroutine(bidPlayers[Position.N.ToString()].AwakePlayer());
		yield return new WaitForSeconds(Values.Timing.awakeTimeMiniPlayer);
		yield return StartCoroutine(bidPlayers[Position.E.ToString()].LoadHCP());
		yield return new WaitForSeconds(Values.Timing.awakeTimeMiniPlayer);
		yield return StartCoroutine(bidPlayers[Position.S.ToString()].AwakePlayer());
		yield return new WaitForSeconds(Values.Timing.awakeTimeMiniPlayer);
		yield return StartCoroutine(bidPlayers[Position.W.ToString()].LoadHCP());
		yield return new WaitForSeconds(Values.Timing.awakeTimeMiniPlayer);
		
		deadAwaken = true;
		turnEnded = true;

	}

	public void BidMiniFromInfo() { }

	public void HumanBidMini(BidCard _bidMade) {
		BidManagerRefs.bidboxManager.HideBidboxMini(false);
		
		bidding.playTurn(_bidMade);
        cardNumber++;
		turnEnded = true;
	}

    /// <summary>
    /// Metodo para cuando le toca el turno al jugador humano
    /// </summary>
	/// <param name="_infoUsed">Tells if the user pressed a bidbox infobtn before bidding.</param>
    public void humanBid(BidCard bidMade, bool _infoUsed){
		BidManagerRefs.bidboxManager.HideBidboxNormal(false);
		BidManagerRefs.bidInfoManager.resetCheckedBidInfos(); //Borramos el last checked bidinfo
		
		// markJump must run before playTurn here, because the human branch of markJump reads the
		// history as it was before this call.
		bool jump = markJump(bidMade, false);

		bidding.playTurn(bidMade); //Realizamos la comprobación intentando jugar la carta que nos hayan pasado por parámetro
		// In master mode every call is also sent to the online match.
		if (gameMode == gamesMode.master) {
			mmBidding.sendBidcard(bidMade);
		}
		
		// Progress is saved on the server only in modes outside practise, learning and replay,
		// with or without Mini.
		if (gameMode != gamesMode.practise && gameMode != gamesMode.practiseMini && gameMode != gamesMode.learning && gameMode != gamesMode.learningMini && gameMode != gamesMode.replay && gameMode != gamesMode.replayMini)
		{
			SaveUnfinishedBidding(); //Guardamos la subasta en el server
		}

        bool alert = isAlert();

        updateBidboxGO(bidding.Active.Position, cardNumber, bidMade, jump, alert, _infoUsed); //Llamamos a la función que actualizará los cuadros en pantalla x jugador

        cardNumber++; //Incrementamos la variable que guarda el número total de cartas

        if (bidMade.IsSpecial != true){
			lastBidcard = bidMade;
			BidManagerRefs.bidboxManager.UpdateBidbox(lastBidcard);
		}
		
		turnEnded = true;
	}
	
	public void MachineBidMini(){
        BidCard bidMade = new BidCard(Special.PASS);
        bidding.playTurn(bidMade);

        cardNumber++;
		turnEnded = true;
	}
	public void machineBid(){
		BidCard bidMade;

		try {
            bidMade = bidding.playTurnRobot(); 
            // A null robot call, or an exception from the robot, is turned into a Pass so the
            // auction can always move on.
            if (bidMade == null) { 
                bidMade = new BidCard(Special.PASS); //Si la variable es nula jugamos un pass
                bidding.playTurn(bidMade); 
            }
		} catch (Exception ex) {
			Debug.Log(ex);
            bidMade = new BidCard(Special.PASS);
			bidding.playTurn(bidMade);
		}

		if (gameMode == gamesMode.master) {
			mmBidding.sendBidcard(bidMade);
		}

		if (gameMode != gamesMode.practise && gameMode != gamesMode.practiseMini && gameMode != gamesMode.learning && gameMode != gamesMode.learningMini && gameMode != gamesMode.replay && gameMode != gamesMode.replayMini)
		{
			SaveUnfinishedBidding(); //Guardamos la subasta en el servidor
		}

        // For computer calls the jump is checked after playTurn; markJump handles that order
        // through its isRobot flag.
        bool jump = markJump(bidMade, true);
        bool alert = isAlert();

        updateBidboxGO(bidding.Active.Position, cardNumber, bidMade, jump, alert, false); //Llamamos a la función que actualizará los cuadros en pantalla x jugador

        cardNumber++; //Incrementamos la variable que guarda el número total de cartas

        if (bidMade.IsSpecial != true){
			lastBidcard = bidMade;
			BidManagerRefs.bidboxManager.UpdateBidbox(lastBidcard);
		}
		
		turnEnded = true;
	}
	
	public void UnfinishedMachineBid()
    {
		// Index by the count of bids already played, so each resumed step replays the next saved
		// call in order; the caller only gets here while that count differs from
		// bidcardsPending.Count, which keeps the index in range.
		BidCard bidMade = bidcardsPending[bidding.AllPlayedBidCard.Count]; //obtenemos una BidCard.
		bidding.playTurn(bidMade); //Realizamos la comprobación intentando jugar la carta que nos hayan pasado por parámetro
		
		if (gameMode != gamesMode.practise && gameMode != gamesMode.practiseMini && gameMode != gamesMode.learning && gameMode != gamesMode.learningMini && gameMode != gamesMode.replay && gameMode != gamesMode.replayMini)
		{
			SaveUnfinishedBidding(); //Guardamos la subasta en el server
		}

        bool jump = markJump(bidMade, true);
        bool alert = isAlert();

        updateBidboxGORessuming(bidding.Active.Position, cardNumber, bidMade, jump, alert); //Llamamos a la función que actualizará los cuadros en pantalla x jugador

        cardNumber++; //Incrementamos la variable que guarda el número total de cartas

        if (bidMade.IsSpecial != true){
			lastBidcard = bidMade;
			BidManagerRefs.bidboxManager.UpdateBidbox(lastBidcard);
		}

        turnEnded = true;
	}

    public bool markJump(BidCard bid, bool isRobot) {
        if (!bid.IsSpecial) {
            BidCard last;
            if (isRobot) {
                // For a computer call the bid just played is already in the history, so the search
                // skips cards equal to it; otherwise the new bid would be compared against itself
                // and never count as a jump.
                last = bidding.Active.BidKnowledge.AllPlayedBidCards.FindLast(x => !x.IsSpecial && !(x.BidSuit == bid.BidSuit && x.Value == bid.Value));
            } else {
                // For a human call markJump runs before bidding.playTurn, so the history does not
                // yet hold the new bid and the last non-special card is the one before it.
                last = bidding.Active.BidKnowledge.AllPlayedBidCards.FindLast(x => !x.IsSpecial);
            }
            
            // With no earlier real bid, the jump is measured from a Pass.
            if (last == null) {
                if (new BidCard(Special.PASS).isJump(bid)) {
                    Debug.Log("Is JUMP, with pass.");
                    return true;
                }
            }
            else if (last.isJump(bid)) {
                Debug.Log("Is JUMP, with voice.");
                return true;
            }
        }
        return false;
    }

    //Returns if bid cards needs "Pregunta" "Contesta" in bidcards visual box.
    //This function checks if the last card of the active player is artificial or has a convention other than penalty.
    public bool isAlert() {
        if (bidding.lastCard(bidding.Active.Position) != null) {
			if (bidding.lastCard(bidding.Active.Position).Artificial) return true;

            if (!string.IsNullOrEmpty(bidding.lastCard(bidding.Active.Position).ConventionName)) {
                // A convention whose name contains "penalty", in any case, is not alerted; any
                // other non-empty convention name is, as is any artificial call.
                if (bidding.lastCard(bidding.Active.Position).ConventionName.ToLower().Contains("penalty")) { //Penalty convention name is non-alert
                    return false;
                }
                return true; //any other name is Alerted
            }
        }
        return false;
    }

    //Metodo de creación de los bid cards dentro de cada div de jugador durante la subasta
    public void updateBidboxGO(Position pos, int cardNumber, BidCard bid, bool stop, bool alert, bool _infoUsed) {
        SoundManager.Instance.PlaySound(Sound.PlayBidcard);

        //Alert
        if (alert) {
            PlayedBidcard pbcAlert = PoolManager.Pools["bidcards"].Spawn("playedBidcard").GetComponent<PlayedBidcard>();
            pbcAlert.Init(bidPlayers[Utils.partner(pos).ToString()].bidsHolder, cardNumber, BidType.alert, bid, Utils.partner(pos), false);
            bidPlayers[Utils.partner(pos).ToString()].playedCards.Add(pbcAlert);
        }
        
        //Stop
        else if (stop) {
            PlayedBidcard pbcStop = PoolManager.Pools["bidcards"].Spawn("playedBidcard").GetComponent<PlayedBidcard>();
            pbcStop.Init(bidPlayers[pos.ToString()].bidsHolder, cardNumber, BidType.stop, bid, pos, false);
            bidPlayers[pos.ToString()].playedCards.Add(pbcStop);
        }

        //Bid
        if(!alert){
        PlayedBidcard pbc = PoolManager.Pools["bidcards"].Spawn("playedBidcard").GetComponent<PlayedBidcard>();
        pbc.Init(bidPlayers[pos.ToString()].bidsHolder, cardNumber, _infoUsed ? BidType.alerted : BidType.normal, bid, pos, false);
        bidPlayers[pos.ToString()].playedCards.Add(pbc);
        }
        else{
			PlayedBidcard pbc = PoolManager.Pools["bidcards"].Spawn("playedBidcard").GetComponent<PlayedBidcard>();
            pbc.Init(bidPlayers[pos.ToString()].bidsHolder, cardNumber, BidType.alerted, bid, pos, false);
            bidPlayers[pos.ToString()].playedCards.Add(pbc);
        }
		
        bidPlayers[pos.ToString()].SetReadability();
        bidPlayers[pos.ToString()].CompressPlayedBidcards();
    }
    public void updateBidboxGORessuming(Position pos, int cardNumber, BidCard bid, bool stop, bool alert)
    {
        PlayedBidcard pbc = PoolManager.Pools["bidcards"].Spawn("playedBidcard").GetComponent<PlayedBidcard>();
        pbc.Init(bidPlayers[pos.ToString()].bidsHolder, cardNumber, alert ? BidType.alerted : BidType.normal, bid, pos, false);
        bidPlayers[pos.ToString()].playedCards.Add(pbc);
    }

    #endregion
    #region INIT DATA BAR
    private void InitDataBar() {
        SetSystem ();
		SetHand();
    }
    
    public void SetSystem() {
		if (!GameMode.IsMini(gameMode)) {
			txtSystem.gameObject.SetActive(true);
			try {
				txtSystem.text = LocalizationManager.instance.GetTextValue("bid.System").ToUpper () + " <b>";

				switch (BidSystemPreferences.Instance.System) {
				case SystemsBidding.BanditSystem:
					txtSystem.text += "BANDIT";
					break;
				case SystemsBidding.SAYC:
					txtSystem.text += "SAYC";
					break;
				case SystemsBidding.TwoOverOne:
					txtSystem.text += "2/1";
					break;
				case SystemsBidding.Acol:
					txtSystem.text += "ACOL";
					break;
				case SystemsBidding.Natural:
					txtSystem.text += LocalizationManager.instance.GetTextValue("bidinfo.Convention.Natural").ToUpper();
					break;
				case SystemsBidding.Precision:
					txtSystem.text += "PRECISION";
					break;
				case SystemsBidding.Polish:
					txtSystem.text += "POLISH";
					break;
				}

				txtSystem.text += "</b>";
			} catch {
				txtSystem.text = LocalizationManager.instance.GetTextValue("bid.System").ToUpper() + " <b>UNKNOWN</b>";
				Debug.Log("Error while loading txtSystem.");
			}

			txtSystem.DOFade (1, 0.5f);
		}
    }

    public void SetHand() {
		if (gameMode == gamesMode.practise || gameMode == gamesMode.practiseMini || gameMode == gamesMode.learning || gameMode == gamesMode.learningMini || gameMode == gamesMode.replay || gameMode == gamesMode.replayMini) {
			labelPractise.gameObject.SetActive (true);

			if (gameMode == gamesMode.practise || gameMode == gamesMode.practiseMini) {
				LocalizationManager.SetTraslationUpper (labelPractise, "home.Practise");
			} else if (gameMode == gamesMode.learning || gameMode == gamesMode.learningMini) {
				labelPractise.text = "LEARNING";
			} else if (gameMode == gamesMode.replay || gameMode == gamesMode.replayMini) {
				labelPractise.text = "REPLAY";
			}

			txtHand.gameObject.SetActive (false);

			labelPractise.DOFade (1, 0.5f);
		} else {
			labelPractise.gameObject.SetActive (false);
			txtHand.gameObject.SetActive (true);

			try {
				if (gameMode == gamesMode.master) {
					txtHand.text = LocalizationManager.instance.GetTextValue("bid.Hand").ToUpper () + " <b>" + deal.NumberPositionMaster + " | ";
				} else {
					txtHand.text = LocalizationManager.instance.GetTextValue("bid.Hand").ToUpper () + " <b>" + dealNumber.ToString() + " | ";
				}
				// League mode and mode 0 show a total of 30 hands; every other ranked mode shows
				// 3.
				if (gameMode == gamesMode.league ||gameMode == 0) {
					txtHand.text += "30</b>";
				} else {
					txtHand.text += "3</b>";
				}
			} catch {
				txtHand.text = "DN " + dealNumber.ToString ();
				Debug.Log("Error while loading txtHandTotal.");
			}

			txtHand.DOFade (1, 0.5f);

			//Ocultar el texto del número de mano si este es -1
			if (dealNumber == -1) {
				txtHand.enabled = false;
			}
		}
    }

	private void calculateMaximunTricks(){
		BestContract best = new BestContract(bidding.PBN, new DDSSolver());
		MaxTricks tricks = new MaxTricks(best, deal, gameMode);
		DataStorage.gameDataSession.maxTricks[gameMode] = tricks;

		Debug.Log("Finish calculating maximun tricks, Result: " + tricks.ToString());
	}

	#region CALLBACK
	public void onConnectionSuccess(string functionName){
		switch (functionName) {
		case "startScene":
			if(gameMode == gamesMode.practise){
				DataStorage.gameDataSession.maxTricks[gameMode] = null;
			}

			// The maximum trick count is queued as its own connection step once the scene has
			// started; in practise mode the old result is cleared first.
			ConnectionManagerServer.Manager.addConnection(1000, "calcMaxTricks", this, calculateMaximunTricks);

			InitDataBar();
		    InitLayout();

			if(GameMode.IsMini(gameMode)){
				hpMiniHolder.SetActive(true);
			}

			BidManagerRefs.bidboxManager.InitBidbox();
			BidManagerRefs.bidboxManager.UpdateBidbox(null);
			BidManagerRefs.bidInfoManager.InitBoxInfoSuit();

			//Generamos la carga de personas y palos (diamantes-corazones-etc.)
			StartCoroutine(BidManagerRefs.bidTableManager.LoadTable());
			
			// Players are keyed by the name of their position, which is how every bidPlayers
			// lookup in this class finds them.
			bidPlayers = new Dictionary<string, BidPlayer>();
			foreach (ZentaRa.Bidding.ExtendedModel.Player p in bidding.Players) {
				BidPlayer bidplayer = new BidPlayer(p);
				bidplayer.Init(p.Position, p.Hand);
				bidPlayers.Add(p.Position.ToString(), bidplayer);
			}

			if(GameMode.IsMini(gameMode)){
				StartCoroutine(AwakePlayersMini());
			}
			else{
                // Outside Mini mode the first turn may start at once; in Mini mode
                // AwakePlayersMini sets this when it finishes.
                turnEnded = true;
			}
			
			GameObject tutorialInstance = null;
			
			// The bidding help opens in modes that are not Mini if it has not been read yet; Mini
			// modes use their own help.
			if (gameMode != 0 && gameMode != gamesMode.practiseMini && gameMode != gamesMode.learningMini && gameMode != gamesMode.replayMini && !DataStorage.gameDataSession.HelpRead[HelpType.Bidding]) {
				tutorialInstance = (GameObject)Instantiate(Resources.Load("Prefabs/Help/HelpBidding"));
			}
			else if(gameMode == 0 || gameMode == gamesMode.practiseMini || gameMode == gamesMode.learningMini || gameMode == gamesMode.replayMini) {
				if(!DataStorage.gameDataSession.HelpRead[HelpType.BiddingMini]){
					tutorialInstance = (GameObject)Instantiate(Resources.Load("Prefabs/Help/HelpMini"));
				}
			}

            break;
		}
	}
	public void onConnectionError(string functionName, Exception e){
		PopupManager.Instance.showPopupNormal(e);
	}

	public void showLoading(string functionName){
		PopupManager.Instance.ShowLoading(LoadingSize.Small, LoadingColor.White, false);
	}

	public void hideLoading(string functionName){
		PopupManager.Instance.HideLoading();
	}
	#endregion

	private void executeOnCloseAlertResult(){
		PopupManager.Instance.hidePopUp();

		AlertContractLogic aCL = new AlertContractLogic(this);
		aCL.tapAlertContract();
	}

	#endregion
	
	#region PROCESAMIENTO DE FICHEROS XML
	private System.Xml.Linq.XElement loadXML(string path){
		// Paths containing "map" are joined to "/rules/"; others are joined to "/rules" with no
		// slash, so they must start with one.
		if (path.Contains("map")) {
			pathRules = Application.streamingAssetsPath + rootpath + path;
		}
		
		else {
			pathRules = Application.streamingAssetsPath + "/rules" + path;
		}
		
		// On Android, StreamingAssets sit inside the package and can only be read over WWW, so the
		// file is fetched and parsed from text; on other platforms it is read straight from disk.
		if (Application.platform == RuntimePlatform.Android) {
			var www = new WWW(pathRules);
            // Busy wait until the load ends; this blocks the calling thread until the file is read.
            while (!www.isDone) {}
            return System.Xml.Linq.XElement.Parse(www.text);
        }
		
        return System.Xml.Linq.XElement.Load(pathRules);
	}

	public void SaveUnfinishedBidding(){
		ConnectionHelper<DealManager>.Instance.saveUnfinishedBid(gameMode, cardsPending, bidding, bidcardsPending);
    }
	
	public void EndResumeBidding(){
		resumeBidTime = 0.25f;
	}
	#endregion

	public Vector2 CalculateWorldSize()
	{
		Vector2 worldSize = Vector2.zero;
		Vector3[] corners = new Vector3[4];
		layoutCanvas.GetWorldCorners(corners);
		worldSize.x = Vector3.Distance(corners[0], corners[2]);
		worldSize.y = Vector3.Distance(corners[0], corners[1]);
		return worldSize;
	}

	private void alertContract(Contract c){
		if (gameMode == gamesMode.master) {
			mmBidding.sendContract(c,bidding.getDeclarer());
			
			// In master mode a passed out deal has no play, so a score of zero tricks is sent at
			// once.
			if (c.isPass()) {											//send pass contract and return 0 tricks to server
					mmCardplay.sendScore(bidding.getDeclarer(),0,0);
			}
		}

		if(BidManagerRefs.bidInfoManager.BidinfoLoaded){
			BidManagerRefs.bidInfoManager.bidinfoDataHolder.SetActive(false);
		}

		if(GameMode.IsMini(gameMode)){
			PopupManager.Instance.showPopupContractMini(c, executeOnCloseAlertResult);
		}
		else{
			//Aqui se muestra lo del contrato. PopupManager lo controla todo.
			PopupManager.Instance.showPopupContract(c, bidding.getDeclarer(), Utils.isVul(bidding.Vulnerability, bidding.getDeclarer()), bidding.getDeclarer() == Position.S, executeOnCloseAlertResult);
		}

		BidManagerRefs.bidTableManager.hpMiniHolder.SetActive(false);
	}

	private void timerOver(){
		//Donem la key de que s'utilitzi l'API
		Singleton<mmHelper>.Instance.dataConnection = DataConnection.API;

		//Mostrem el popup
		PopupManager.Instance.showPopupCodeSuccess("The timer is over!", ()=>{
			//Tornem a la master lobby
			SceneManager.LoadScene(Scenes.SceneEnumToName(SceneBridge.MasterLobby));
		});
	}

	#region Localization
	public void LoadLanguage() {
		Debug.Log("[BIDDING] Loading language...");
		SetHand();
		SetSystem();
		BidManagerRefs.bidTableManager.UpdateTableMask();
	}

	public void OnChangeLanguage(LanguageManager languagueManager) {
		LoadLanguage();
	}
	#endregion
}
