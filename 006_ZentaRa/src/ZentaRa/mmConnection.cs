/*
 * Handles joining a game against an opponent, and resuming one, over the RPC client. The
 * constructor registers the handlers. startMM sends joinMM, and its reply calls onStartLookingMM;
 * a later startGame notification builds the first deal and passes the opponent to onEndLookingMM.
 * checkMMStatus asks for the user's status. If there is no game, it checks for maintenance and
 * then either shows a popup or calls startMM. Otherwise it rebuilds both players' deal lists and,
 * for a game in progress, the current deal. Results are shared through the mmHelper singleton and
 * the saved DataStorage session, and every outcome reaches the ImmConnectionCallback.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using FenroTor.Localization;
using ZentaRa.Bidding.ExtendedModel;
using ZentaRa.Client;
using ZentaRa.ConnectionManager;
using ZentaRa.Model;
using ZentaRa.UNET;
using ZentaRa.Utilities;
using UnityEngine;
using UnityEngine.SceneManagement;
using Deal = ZentaRa.Client.Deal;
using SystemDebug = System.Diagnostics.Debug;
using BridgeDebug = ZentaRa.Debug;
using XElement = System.Xml.Linq.XElement;
using Object = System.Object;
using Converter = System.Convert;

namespace ZentaRa
{
    public class mmConnection 
    {

        /// <summary>
        /// The shared listener taken from UnetManager; the handlers registered on it route server
        /// replies back into this instance.
        /// </summary>
        Unity_RPC.IRPCListener _listener;
        /// <summary>
        /// Receives every outcome: search started, opponent found, game data restored, or an error.
        /// </summary>
        ImmConnectionCallback _callback;
     
        /// <summary>
        /// Handlers are registered here, so the instance must exist before any request is sent; an
        /// error reply on any of the three response events goes to onErrorListener.
        /// </summary>
        public mmConnection(ImmConnectionCallback callback)
        {

            _listener = UnetManager.Instance.RpcListener;
            _callback = callback;
            _listener.addResponseListener("joinMMResult", new Unity_RPC.ResponseAction(this.joinMMResult), onErrorListener);
            _listener.addNotificationListener("startGame", new Unity_RPC.NotificationAction(this.startGameNotification));
            _listener.addResponseListener("userStatusResult", new Unity_RPC.ResponseAction(userStatusResult), onErrorListener);
            _listener.addResponseListener("checkMaintenanceResult", new Unity_RPC.ResponseAction(checkingMaintenance), onErrorListener);
        }

        /// <summary>
        /// Unregisters only startGame; the three response handlers stay attached to the listener.
        /// </summary>
        public void removeNotifications()
        {

            _listener.removeNotificationListener("startGame", new Unity_RPC.NotificationAction(this.startGameNotification));

        }

        /// <summary>
        /// The joinMM reply reaches joinMMResult through the response name that the constructor
        /// registered.
        /// </summary>
        public void startMM()
        {


            Dictionary<string, object> dict = new Dictionary<string, object>();
            dict.Add("idUser", ConnectionHelper<UserHelper>.Instance.userInfo.UserID);

            UnetManager.Instance.client.sendRequest("joinMM", "joinMMResult", dict);

        }

        /// <summary>
        /// Sent as a notification, so no reply handler is involved.
        /// </summary>
        public void leaveMM()
        {
            Dictionary<string, object> dict = new Dictionary<string, object>();
            dict.Add("idUser", ConnectionHelper<UserHelper>.Instance.userInfo.UserID);
            UnetManager.Instance.client.sendNotification("removeMM",dict);
        }

        /// <summary>
        /// Starts the resume path: the reply lands in userStatusResult, which either restores a
        /// game or goes on to the maintenance check.
        /// </summary>
        public void checkMMStatus() 
        {

            Dictionary<string, object> dict = new Dictionary<string, object>();

            dict["idUser"] = ConnectionHelper<UserHelper>.Instance.userInfo.UserID;

            UnetManager.Instance.client.sendRequest("getUserStatus", "userStatusResult", dict);
        }

        /// <summary>
        /// The payload is ignored; reaching this handler is itself the signal that the search
        /// started.
        /// </summary>
        private void joinMMResult(object result)
        {

            _callback.onStartLookingMM(); 
        }

        void checkingMaintenance(object resultObject)
        {

            Dictionary<string, object> resultDict = resultObject as Dictionary<string, object>;

            // The flag is parsed from its string form, so "True" or "false" work while any other
            // text throws FormatException.
            Boolean maintenance = Boolean.Parse(resultDict["maintenance"].ToString());

            if (maintenance)
            {
                // Closing the popup loads the MasterResults scene instead of starting a search.
                PopupManager.Instance.showPopupNormal(LocalizationManager.instance.GetTextValue("popup.Title.ServerDown"),
                    LocalizationManager.instance.GetTextValue("popup.Body.ServerDown"),PopupCharacter.scientist,()=>{ SceneManager.LoadScene(FenroTor.Scenes.Scenes.SceneData[FenroTor.Scenes.SceneBridge.MasterResults].Name);});
                UnityEngine.Debug.Log("el server esta en mantenimiento!!!");
            }
            else
            {
                startMM();
            }

        }

        /// <summary>
        /// Status "nothing" means there is no game to restore. Any other status must carry user,
        /// enemy, gameStatus, idGame, timeLeft and dealsData, because each is read through the
        /// indexer without a check.
        /// </summary>
        void userStatusResult(object resultObject)
        {


            Dictionary<string, object> resultDict = resultObject as Dictionary<string, object>;
            String status = resultDict["status"].ToString();

            if (status == "nothing")
            {
                // The request carries no payload; its reply goes to checkingMaintenance.
                UnetManager.Instance.client.sendRequest("serverUnderMaintenance", "checkMaintenanceResult", null);
            }
            else
            {

                Dictionary<string, object> yourDict = resultDict["user"] as
                Dictionary<string, object>;

                int masterPoints = Converter.ToInt32(yourDict["masterPoints"].ToString());

                Dictionary<string, object> enemyDict = resultDict["enemy"] as
                Dictionary<string, object>;

                String nameEnemy = enemyDict["name"].ToString() + " " + enemyDict["surname"];
                int idAvatarEnemy = int.Parse(enemyDict["idAvatar"].ToString());
                int masterPointsEnemy = int.Parse(enemyDict["masterPoints"].ToString());
                int idEnemy = int.Parse(enemyDict["idUser"].ToString());


                String gameStatus = resultDict["gameStatus"].ToString();
                int gameID = Converter.ToInt32(resultDict["idGame"].ToString());

                // The game id is stored before the deals are parsed; the other helper fields are
                // set only on the playing branch.
                mmHelper.Instance.idGame = gameID;

                int timeLeft = Converter.ToInt32(resultDict["timeLeft"].ToString());
                int id = ConnectionHelper<UserHelper>.Instance.userInfo.UserID;

                // Despite its name, each entry is one deal's data, with per-user results in
                // resultPlayers keyed by the user id as a string.
                List<object> players = resultDict["dealsData"] as List<object>;
                List<DealMM> dealsMMList = new List<DealMM>();

                List<DealMM> dealsMMListEnemy = new List<DealMM>();

                foreach (object person in players)
                {

                    Dictionary<string, object> player = person as Dictionary<string, object>;

                    // createDeal is called twice per entry so the user's and the enemy's DealMM
                    // hold separate Deal objects; a contract, bids or play set on one do not reach
                    // the other.
                    ZentaRa.Client.Deal deal = createDeal(gameID, player);

                    Dictionary<string, object> resultPlayers = player["resultPlayers"] as Dictionary<string, object>;
                    Dictionary<string, object> dealPlayerMM = resultPlayers[id.ToString()] as Dictionary<string, object>;
                    DealMM dealMM = createDealMM(dealPlayerMM, deal);
                    dealsMMList.Add(dealMM);

                    Dictionary<string, object> enemyPlayerMM = resultPlayers[idEnemy.ToString()] as Dictionary<string, object>;
                     deal = createDeal(gameID, player);

                    // The enemy's full deal details are kept only once the user has completed that
                    // deal; otherwise the enemy entry holds just its status and a bare deal.
                    if (dealMM.status == DealMMStatus.completed)
                    {
                        //el usuario realizo el deal
                        dealMM = createDealMM(enemyPlayerMM, deal);
                    }
                    else
                    {
                        dealMM = new DealMM();
                        dealMM.deal = deal;
                        DealMMStatus enemyStatus = DealMM.getStatusFromString(enemyPlayerMM["status"].ToString());

                        dealMM.status = enemyStatus;
                    }

                    dealsMMListEnemy.Add(dealMM);

                }

                // For a game in progress, the current deal is rebuilt, stored in mmHelper and
                // saved, and sceneLoad picks the scene to open.
                if (gameStatus == "playing")
                {

                    Dictionary<string, object> currentDealDict= resultDict["currentDeal"] as
            Dictionary<string, object>;

                    int idCurrentDeal = Converter.ToInt32(currentDealDict["idDeal"].ToString());
                    string currentDealStatus = currentDealDict["status"].ToString();

                    // Matches on getId, which holds the deal's "idDeal" value; First throws
                    // InvalidOperationException if the user's list has no such deal.
                    Deal dealGame= dealsMMList.First(d => d.deal.getId() == idCurrentDeal).deal;

                    // Built from the base fields only, so the bids and play below go into a new
                    // object rather than into the deal held in dealsMMList.
                    Deal currentDeal = new Deal(dealGame.getPBN(), dealGame.getVulnerability(), dealGame.getDealer(), dealGame.getIdGame(), dealGame.getId(), dealGame.NumberPositionMaster);

                    List<object> playsBidding = currentDealDict["bidding"] as List<object>;

                    // Bids are added in the order the server lists them.
                    foreach (Object playBid in playsBidding)
                    {
                        currentDeal.addBidCard(new ZentaRa.Bidding.ExtendedModel.BidCard(playBid.ToString()));
                    }

                    // Any status other than cardPlay is treated as bidding.
                    if (currentDealStatus == "cardPlay")
                    {

                        mmHelper.Instance.sceneLoad = FenroTor.Scenes.SceneBridge.Cardplay;
                        //seteando declarante
                        Contract currentContract = new Contract(currentDealDict["contract"].ToString());

                        currentDeal.setContract(currentContract);

                        // A passed-out contract gets no declarer and no tricks.
                        if (!currentContract.isPass())
                        {
                            Position declarer = Utils.stringToPosition(currentDealDict["declarer"].ToString());
                            currentDeal.setDeclarer(declarer);
                            //set cardplay
                            List<Object> playsDict = currentDealDict["cardplay"] as List<Object>;

                            // The opening lead belongs to the seat after the declarer.
                            Position opener = Utils.nextPlayer(declarer);

                            List<Trick> plays = composeTricks(playsDict, opener, currentContract);

                            currentDeal.setPlay(plays);

                        }
                    }
                    else
                    {
                        //cargando la escena de bidding
                        mmHelper.Instance.sceneLoad = FenroTor.Scenes.SceneBridge.Bidding;
                    }

                    // Match points start at 0 here, as they do in startGameNotification.
                    setHelperData(gameID, currentDeal.getId(), idEnemy, nameEnemy, masterPointsEnemy, idAvatarEnemy, 0);

                    setUpDeal(currentDeal);
                }

                // Runs for every status other than "nothing", whether or not a deal is in
                // progress.
                _callback.setDataGame(masterPoints, idEnemy, nameEnemy, idAvatarEnemy, 
                    masterPointsEnemy, timeLeft, 0, dealsMMList, dealsMMListEnemy);
            }
        }


        /// <summary>
        /// The deal is saved and mmHelper is filled before onEndLookingMM runs, so the session is
        /// ready when the callback opens the next scene.
        /// </summary>
        void startGameNotification(IDictionary<string, object> param)
        {

            Dictionary<string, object> enemyDict = param["enemy"] as
            Dictionary<string, object>;

            int idEnemy = Converter.ToInt32(enemyDict["idUser"].ToString());
            string nameEnemy = enemyDict["name"].ToString()+" "+enemyDict["surname"];
            int idAvatarEnemy = int.Parse(enemyDict["idAvatar"].ToString());
            int masterPointsEnemy = int.Parse(enemyDict["masterPoints"].ToString());
            int gameID = Converter.ToInt32(param["idGame"].ToString());
 
            //Deal 
            List<Object> dataDeals = param["deals"] as List<Object>;

            // Only the first deal is built; First throws if the list is empty.
            Dictionary<string, object> data = dataDeals.First() as Dictionary<string, object>;

            Deal currentDeal = createDeal(gameID, data);

            setUpDeal(currentDeal);

            int leftTime = Converter.ToInt32(param["timeLeft"].ToString());

            setHelperData(gameID, currentDeal.getId(), idEnemy, nameEnemy, masterPointsEnemy, idAvatarEnemy, 0);

            mmHelper.Instance.sceneLoad = FenroTor.Scenes.SceneBridge.Bidding;
            
            _callback.onEndLookingMM(idEnemy, nameEnemy, idAvatarEnemy, masterPointsEnemy, leftTime);
        }

        private void setHelperData(int idGame, int idDeal, int idEnemy, String nameEnemy, int masterPointsEnemy, int idAvatarEnemy, int matchPoints)
        {
            mmHelper.Instance.idGame = idGame;
            mmHelper.Instance.idDeal = idDeal;
            mmHelper.Instance.idEnemy = idEnemy;
            mmHelper.Instance.nameEnemy = nameEnemy;
            mmHelper.Instance.idAvatarEnemy = idAvatarEnemy;
            mmHelper.Instance.masterPointsEnemy = masterPointsEnemy;
            mmHelper.Instance.matchPoints = matchPoints;
        }

        /// <summary>
        /// Only the message is kept; the code and errorData are dropped, and the callback receives
        /// a plain Exception.
        /// </summary>
        private void onErrorListener(int code, string errorMessage, IDictionary<string, Object> errorData)
        {
            Debug.Log("error: " + errorMessage);
            _callback.onErrorLookingMM(new System.Exception(errorMessage));
        }

        /// <summary>
        /// Makes the deal the session's deal to play in master mode and saves the session straight
        /// away.
        /// </summary>
        private void setUpDeal(Deal deal)
        {

            DataStorage.gameDataSession.DealToPlay = deal;
            DataStorage.gameDataSession.setGameMode(FenroTor.Definitions.gamesMode.master);

            DataStorage.saveDataSession();
        }


        /// <summary>
        /// The fifth Deal argument, returned by getId, comes from "idDeal"; "currentPosDeal" goes
        /// last and is what NumberPositionMaster returns when userStatusResult copies a deal.
        /// </summary>
        private ZentaRa.Client.Deal createDeal(int idGame, Dictionary<string, object> data)
        {
            int idDeal = Converter.ToInt32(data["currentPosDeal"].ToString());
            int idReferencial = Converter.ToInt32(data["idDeal"].ToString());

            String pbn = data["pbn"].ToString();
            Position dealer = Utils.stringToPosition(data["dealer"].ToString());
            Vulnerability vulnerability = Utils.stringToVulnerability(data["vulnerability"].ToString());

            Deal deal = new Deal(pbn, vulnerability, dealer, idGame, idReferencial, idDeal);

            return deal;
        }


        /// <summary>
        /// The contract, bidding, declarer, tricks, result and score are read only for a completed
        /// deal; for any other status the DealMM holds just the deal and its status.
        /// </summary>
        private DealMM createDealMM(Dictionary<string, object> dealMMData, Deal deal)
        {
            DealMM dealMM = new DealMM();
            dealMM.deal = deal;
            DealMMStatus status = DealMM.getStatusFromString(dealMMData["status"].ToString()); 
            dealMM.status = status;

            if (status == DealMMStatus.completed)
            {

                Contract contract = new Contract(dealMMData["contract"].ToString());
                deal.setContract(contract);

                List<object> biddingCards = dealMMData["bidding"] as List<object>;

                foreach (Object bidCard in biddingCards)
                {
                    deal.addBidCard(new ZentaRa.Bidding.ExtendedModel.BidCard(bidCard.ToString()));
                }

                if (!contract.isPass())
                {

                    Position declarer = Utils.stringToPosition(dealMMData["declarer"].ToString());
                    deal.setDeclarer(declarer);
                    //set cardplay
                    List<Object> playsDict = dealMMData["cardplay"] as List<Object>;


                    Position opener = Utils.nextPlayer(declarer);

                    List<Trick> plays = composeTricks(playsDict, opener, contract);

                    deal.setPlay(plays);
                }

                //set result
                int result = int.Parse(dealMMData["result"].ToString());
                // The result and score are parsed with int.Parse, so a missing or non-numeric
                // value throws.
                deal.setResult(result);

                int score = int.Parse(dealMMData["score"].ToString());
                deal.setScore(score);
            }

            return dealMM;
        }


        /// <summary>
        /// Each row is one trick, written as comma-separated entries in seat order from the opener,
        /// whoever led. Entries are first mapped to seats and then added to the Trick starting from
        /// the current leader. For example, if the leader is two seats after the opener, the cards
        /// go in as entries 2, 3, 0, 1. The trick's winner leads the next row.
        /// </summary>
        private List<Trick> composeTricks(List<Object> array, Position opener, Contract contract)
        {


            List<Trick> tricks = new List<Trick>();
            Position currentPosition = opener;
            // Set for the current row only; when set, that trick's winner does not move the lead.
            bool claimOrEmptyEntry = false;

            foreach (String row in array)
            {

                // The seat mapping restarts at the opener for every row.
                Position currentPositionChild = opener;
                claimOrEmptyEntry = false;

                String[] cards = row.ToString().Split(',');

                Trick trick = new Trick(contract.getSuit());

                Dictionary<Position, Card> dictTrick= new Dictionary<Position, Card>();


                foreach (String card in cards)
                {
                    Claim claim = Utils.stringToClaim(card);
                    // A claim or an empty entry stops this trick's winner from taking the lead; an
                    // empty entry also leaves its seat without a card.
                    if (claim != Claim.no|| card == string.Empty)
                    {
                        claimOrEmptyEntry = true;
                    }

                    if (card != string.Empty)
                    {
                         dictTrick.Add(currentPositionChild,Utils.PBNCard(card.ToString()));
                    }
                        


                    currentPositionChild=Utils.nextPlayer(currentPositionChild);

                }

                // Walks four seats from the leader; a seat missing from dictTrick fails the
                // lookup, is skipped, and leaves the trick with fewer cards.
                for (int i = 0; i < 4; i++)
                {
                    Card card = null;
                    try
                    {
                        card = dictTrick[currentPosition];
                    }
                    catch
                    {

                    }
                    
                
                    if (!(card is null))
                    trick.addCard(currentPosition, card);
                
                    currentPosition = Utils.nextPlayer(currentPosition);
                
                }

                tricks.Add(trick);
                
                // After a claim or a gap, the lead stays at the seat that currentPosition reached
                // after the four steps.
                if (!claimOrEmptyEntry)
                {
                    currentPosition = trick.Winner;
                }



            }

            return tricks;
        }

        /// <summary>
        /// Paths that contain "map" get a separating slash after "rules"; other paths are appended
        /// directly. On Android the file is read through WWW, looping until it is done; on other
        /// platforms XElement.Load reads it from the path.
        /// </summary>
        private XElement loadXML(string path)
        {
            string pathA;
           
                string realPath = "/rules/";
                if (path.Contains("map"))
                    pathA = Application.streamingAssetsPath + realPath + path;
                else
                    pathA = Application.streamingAssetsPath + "/rules" + path;
           
            if (Application.platform == RuntimePlatform.Android)
            {
                WWW www = new WWW(pathA);
                while (!www.isDone)
                {

                }

                return XElement.Parse(www.text);
            }else
            return XElement.Load(pathA);

        }

    }

}
