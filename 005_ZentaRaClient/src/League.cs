using System;
using System.Collections.Generic;
using System.Linq;
using ZentaRa.Model;
using ZentaRa.Utilities;
using ZentaRa.Bidding.ExtendedModel;
using Newtonsoft.Json.Linq;
using System.Globalization;

namespace ZentaRa.Client {
	/// <summary>
	/// Everything that you need to play a Deal, but the Deal itself.
	/// It has the Hand of each user, the vunerability and the dealer.
	/// </summary>
	public class Deal{

		/// <summary>
		/// The JSON of this deal
		/// In this JSON to get the Hands, you will need to decrypt it
		/// </summary>
		private JObject json;

		/// <summary>
		/// User who is playing this deal
		/// </summary>
		private User user;
		private int id;
		private int idGame;
		private bool played;
		private int order;
		/// <summary>
		/// Vulnerability of this deal. None|NS|EO|Both
		/// </summary>
		private Vulnerability vul;
		/// <summary>
		/// Who is the dealer at this deal. North|East|South|West
		/// </summary>
		private Position dealer;
		/// <summary>
		/// The hands of all players
		/// </summary>
		private Dictionary<Position, List<Card>> hands;
		private String PBN;

		private Contract contract;
		/// <summary>
		/// Trump suit of the contract.
		/// </summary>
		private BidSuit trump;
		private Position declarer;
		private Position opener;
		/// <summary>
		/// All the bids done to reach the Contract. From the first player to the last. If Contract is pass, there are no bids
		/// </summary>
		private List<ZentaRa.Bidding.ExtendedModel.BidCard> auction;
		/// <summary>
		/// Was this deal played? If it was played and went to the end of all the play round, there are not cards to be played
		/// </summary>
		private bool notPlayed;
		/// <summary>
		/// All the cards played, (The hand of the dummy may be here also)
		/// </summary>
		private List<Trick> play;
		private int result;
		private int score;
		/// <summary>
		/// How did the play round ended?
		/// </summary>
		private Claim statusPlay;
		private int diffMasterPoints;

		private List<MPLocal> mpScore;

		private bool discarted;

		private bool discartedLoaded;

		private int numberPositionMaster;

		//Constructor used when the player finishes a game
		public Deal(User user = null){
			this.user = user;
			this.played = false;
			this.id = 0;
			this.PBN = null;
			this.order = -1;
			this.hands = new Dictionary<Position, List<Card>> ();
			this.contract = null;
			this.auction = new List<ZentaRa.Bidding.ExtendedModel.BidCard> ();
			this.notPlayed = false;
			this.play = new List<Trick>();
			this.mpScore = new List<MPLocal> ();
			this.discarted = false;
			this.discartedLoaded = false;
			this.result = -1;
			this.score = -1;
			this.statusPlay = Claim.no;
			this.diffMasterPoints = -1;
			this.idGame = 0;
			this.numberPositionMaster = 0;
		}

		//Constructor used when the player plays random games
		public Deal(String PBN, Vulnerability vul, Position dealer){
			this.user = null;
			this.id = 0;
			this.PBN = PBN;
			this.order = -1;
			hands = Utils.PBNtoDictionary (PBN);
			this.vul = vul;
			this.dealer = dealer;
			this.contract = null;
			this.auction = new List<ZentaRa.Bidding.ExtendedModel.BidCard> ();
			this.notPlayed = false;
			this.play = new List<Trick>();
			this.played = false;
			this.mpScore = new List<MPLocal> ();
			this.discarted = false;
			this.discartedLoaded = false;
			this.result = -1;
			this.statusPlay = Claim.no;
			this.diffMasterPoints = -1;
			this.idGame = 0;
			this.numberPositionMaster = 0;
		}

		//Constructor used when the player plays League/MP games
		public Deal(String PBN, Vulnerability vul, Position dealer, int idGame, int idDeal, int positionMaster){
			this.user = null;
			this.id = idDeal;
			this.PBN = PBN;
			this.order = -1;
			hands = Utils.PBNtoDictionary (PBN);
			this.vul = vul;
			this.dealer = dealer;
			this.contract = null;
			this.auction = new List<ZentaRa.Bidding.ExtendedModel.BidCard> ();
			this.notPlayed = false;
			this.play = new List<Trick>();
			this.played = false;
			this.mpScore = new List<MPLocal> ();
			this.discarted = false;
			this.discartedLoaded = false;
			this.result = -1;
			this.statusPlay = Claim.no;
			this.diffMasterPoints = -1;
			this.idGame = idGame;
			this.numberPositionMaster = positionMaster;
		}

		//Get info about a played game (deal)
		public Deal(JObject json, User user, bool checkPlayed){
			// id and id_game are required; a missing key throws from the constructor. When
			// checkPlayed is set, a missing or unparsable result counts as not played.
			this.id = int.Parse (json ["id"].ToString ());
			this.idGame = int.Parse (json ["id_game"].ToString ());
			this.user = user;
			this.result = -1;
			this.played = true;
			if (checkPlayed) {
				try{
					this.result = int.Parse (json ["result"].ToString ());
					this.played = this.result != -1 ? true : false;	
				}catch {
					this.result = -1;
					this.played = false;
				}
			}

			this.hands = new Dictionary<Position, List<Card>> ();
			this.PBN = null;
			this.order = -1;
			this.contract = null;
			this.auction = new List<ZentaRa.Bidding.ExtendedModel.BidCard>();
			this.notPlayed = false;
			this.play = new List<Trick>();
			this.score = -1;
			this.mpScore = new List<MPLocal> ();
			this.discarted = false;
			this.discartedLoaded = false;
			this.statusPlay = Claim.no;
			this.diffMasterPoints = -1;
			this.numberPositionMaster = 0;

			this.json = json;
		}

		public void resetDeal(JObject json){
			this.id = int.Parse (json ["id"].ToString ());
			this.idGame = int.Parse (json ["id_game"].ToString ());
			this.result = -1;
			this.score = -1;
			this.json = json;

			// loadResults reads the result and score from the new JSON.
			loadResults ();
			this.hands = new Dictionary<Position, List<Card>> ();
			this.PBN = null;
			this.order = -1;
			this.contract = null;
			this.auction = new List<ZentaRa.Bidding.ExtendedModel.BidCard>();
			this.notPlayed = false;
			this.play = new List<Trick>();
			this.mpScore = new List<MPLocal> ();
			this.discarted = false;
			this.discartedLoaded = false;
			this.statusPlay = Claim.no;
			this.diffMasterPoints = -1;
			this.numberPositionMaster = 0;

			this.json = json;
		}

		//---------------Get Deal information---------------------
		public int getId(){ return this.id; }

		public int getIdGame(){ return this.idGame; }

		//Get PBN
		public String getPBN() { loadVulDealerPBN (); return this.PBN; }

		//Get the order >> which game is this?
		public int getOrder() { loadOrder(); return this.order; }

		//Get the Hand of this deal. Clockwork, in this order: N, E, S, W
		public Dictionary<Position, List<Card>> getHand() { loadHandDeal (); return this.hands; }

		//Get the vulnerability of this deal
		public Vulnerability getVulnerability() { loadVulDealerPBN(); return this.vul; }

		//Get the dealer of this deal
		public Position getDealer() {  loadVulDealerPBN (); return this.dealer; }

		//Get the auction
		public List<ZentaRa.Bidding.ExtendedModel.BidCard> getAuction() { loadAuction (); return this.auction; }

		//Get the contract used to play this deal
		public Contract getContract() { loadContract (); return this.contract; }
		//Get the declarer
		public Position getDeclarer() { loadContract (); return this.declarer; }

		//Get if this deal was player
		public bool getNotPlayed(){ loadPlay (); return this.notPlayed; }

		//Get the play round
		public List<Trick> getPlay() { loadPlay (); return this.play; }

		//Get the status of the play, how did the play round ended
		public Claim getStatusClaim(){ loadPlay (); return this.statusPlay; }

		//Get the result of the deal
		public int getResult() { loadResults (); return this.result; }
		//Get the score of the deal
		public int getScore() { loadResults(); return this.score; }

		/// <summary>
		/// Return the MP obtained
		/// </summary>
		/// <returns>The MP score.</returns>
		public List<MPLocal> getMPScore(){ loadMPScore (); return this.mpScore; }
		/// <summary>
		/// Matches on the current user's id; returns null when the user has no MP row. Throws if
		/// the deal was built without a user.
		/// </summary>
		public MPLocal getMyMP(){ loadMPScore (); return this.mpScore.Find (s => s.IDUser == user.getInfo ().UserID); }

		public int NumberPositionMaster{ get { return numberPositionMaster; } }

		public bool getDiscarted(){ loadDiscarted (); return this.discarted; }

		public List<MPLocal> getMoreInfoOfMP(){
			try{
				// Replaces the JSON with a fresh copy from the server and clears the cache, so the
				// MP list is parsed again.
				json = APIZentaRa.getDealInfo (id, user);
				mpScore = new List<MPLocal> ();
				return getMPScore ();
			}catch(Exception ex){
				Logger.PrintLog ("ERORORORO: " + json);
				throw ex;
			}
		}

		public int getDiffMasterPoints(){ loadDiffMasterPoints (); return this.diffMasterPoints; }

		public bool isPlayed(){ loadResults (); return played; }

		/// <summary>
		/// Loads the vul dealer PBN.
		/// </summary>
		private void loadVulDealerPBN(){
			if (this.PBN == null) {
				this.vul = Utils.stringToVulnerability (json ["vulnerable"].ToString ());
				this.PBN = json ["deal"].ToString ();
				this.dealer = Utils.stringToPosition (json ["dealer"].ToString ());
			}
		}
		/// <summary>
		/// Loads the hand deal.
		/// </summary>
		private void loadHandDeal(){
			// The hands are filled only once. The PBN from the JSON is encrypted and must be
			// decrypted before parsing. Hands set by the random and league constructors are never
			// decrypted.
			if (this.hands.Count == 0) {
				if (this.PBN == null)
					loadVulDealerPBN ();
				this.hands = Utils.PBNtoDictionary (Crypto.getInstance ().DecryptPgpData (PBN));
			}
		}
		/// <summary>
		/// Loads the contract.
		/// </summary>
		private void loadContract(){
			// A missing or unreadable contract clears played, which re-enables the setters so the
			// user can bid and play this deal.
			if (this.contract == null) {
				try{
					this.contract = new Contract((string)json ["contract"]);
					this.trump = contract.getSuit ();
					this.declarer = Utils.stringToPosition (json ["declarer"].ToString ());
					// The opening lead always comes from the player to the declarer's left.
					this.opener = Utils.nextPlayer (declarer);
				}catch{
					played = false;
				}
			}
		}
		/// <summary>
		/// Loads the auction.
		/// </summary>
		private void loadAuction(){
			if (this.auction.Count == 0) {
				try{
					this.auction = composeBidCards (JArray.Parse (json ["auction"].ToString ()));
				}catch{
					played = false;
				}
			}
		}
		/// <summary>
		/// Loads the play.
		/// </summary>
		private void loadPlay(){
			if (this.play.Count == 0) {
				try{
					try{
						JArray arr = JArray.Parse (json ["play"].ToString ());
						// A first element of "NOT_PLAYED" marks a deal that was bid but not
						// played. Any parse failure, including an empty array, leaves notPlayed
						// false.
						this.notPlayed = (arr [0].ToString () == "NOT_PLAYED" ? true : false);
					}catch{
						this.notPlayed = false;
					}
					// composeTricks may throw on a passed or malformed contract, or on duplicate
					// seats; any failure clears played instead of leaving the exception to the
					// caller.
					this.play = composeTricks (JArray.Parse (json ["play"].ToString ()));
				}catch{
					played = false;
				}
			}
		}
		/// <summary>
		/// Loads the results.
		/// </summary>
		private void loadResults(){
			// -1 means not loaded, so a real result or score of -1 makes every call go back to the
			// JSON.
			if (this.result == -1 || this.score == -1) {
				try{
					this.result = int.Parse ((string)json ["result"]);
					this.score = int.Parse ((string)json ["score"]);
					// The server uses result -1 for a deal that has not been played yet.
					this.played = this.result != -1;
				}catch{
					played = false;
				}
			}
		}

		/// <summary>
		/// Loads the order.
		/// </summary>
		private void loadOrder(){
			if (this.order == -1) {
				try{
					this.order = int.Parse (json ["order"].ToString ());
				}catch{
					this.order = -1;
				}
			}
		}
		/// <summary>
		/// Loads the MP score.
		/// </summary>
		private void loadMPScore(){
			if (this.mpScore.Count == 0) {
				try{
					this.mpScore = JsonParser.composeMPLocal(JArray.Parse (json["mp"].ToString ()));
				}catch{
					// When "mp" is a single object rather than an array, the only entry is the
					// user's own MP.
					this.mpScore.Add(JsonParser.composeMyMP (JObject.Parse (json["mp"].ToString())));
				}
			}
		}
		/// <summary>
		/// Loads the discarted.
		/// </summary>
		private void loadDiscarted(){
			// A separate loaded flag is used because false is both the default and a valid value;
			// on failure the flag stays unset, so parsing is tried again on the next call.
			if (this.discartedLoaded == false) {
				try{
					this.discarted = bool.Parse (json["discarted"].ToString());
					this.discartedLoaded = true;
				}catch{
					this.discarted = false;
				}
			}
		}
		/// <summary>
		/// Loads the diff master points.
		/// </summary>
		private void loadDiffMasterPoints(){
			if (this.diffMasterPoints == -1) {
				try{
					this.diffMasterPoints = int.Parse (json["diffmasterpoints"].ToString());
				}catch{
					this.diffMasterPoints = -1;
				}
			}
		}

		//---------------Set Deal data---------------------
		// This methods are usually called while the labels/buttons are clicked
		public void setAuction(List<ZentaRa.Bidding.ExtendedModel.BidCard> auction){ if (!played) this.auction = auction; }
		public void setContract(Contract contract){ if (!played) {
				this.contract = contract;
				this.trump = contract.getSuit ();
			} }
		public void setDeclarer(Position declarer){ if (!played) {
				this.declarer = declarer;
				this.opener = Utils.nextPlayer (declarer);
			} }
		public void setPlay(List<Trick> play){ if (!played) this.play = play; }
		public void setResult(int result){ if (!played) this.result = result; }
		public void setScore(int score){ if (!played) this.score = score; }

		/// <summary>
		/// Adds an bid to the auction
		/// </summary>
		/// <param name="bidCard">Bid card.</param>
		public void addBidCard(ZentaRa.Bidding.ExtendedModel.BidCard bidCard){ if (!played) auction.Add (bidCard); }

		/// <summary>
		/// Adds card to the play round
		/// </summary>
		/// <returns><c>true</c>, if card was added, <c>false</c> otherwise.</returns>
		/// <param name="pos">Position of the card</param>
		/// <param name="card">Card</param>
		public bool addCard(Position pos, Card card){
			// A card is accepted only from the hand of its seat, after a contract exists and while
			// the deal is not yet played. A new trick is opened when the last one is complete.
			if (hands [pos].Contains (card) && contract != null && played == false) {
				if (this.play.Count == 0)
					this.play.Add (new Trick (trump));
				if (this.play.Last ().Complete)
					this.play.Add (new Trick (trump));

				this.play.Last ().addCard (pos, card);

				return true;
			}
			return false;
		}

		/// <summary>
		/// Converts a JArray of auction to a the list of BidCards.
		/// </summary>
		/// <returns>The BidsList.</returns>
		/// <param name="array">JSON of Bids made in auction.</param>
		private List<BidCard> composeBidCards(JArray array){
			List<ZentaRa.Bidding.ExtendedModel.BidCard> list = new List<ZentaRa.Bidding.ExtendedModel.BidCard> ();
			foreach (JToken bid in array) {
				ZentaRa.Bidding.ExtendedModel.BidCard card = new BidCard (bid.ToString ());
				list.Add (card);
			}
			return list;
		}

		/// <summary>
		/// Converts a JArray play to a the list of tricks.
		/// </summary>
		/// <returns>The list of tricks.</returns>
		/// <param name="array">JArray of Plays</param>
		private List<Trick> composeTricks(JArray array){
			// isClaimingFlag is set once per call and never reset, so after the first claim or
			// empty slot no later trick moves the lead to its winner.
			List<Trick> tList = new List<Trick>();

			bool isClaimingFlag = false;

			// A passed-out contract has no play, so the array is ignored and an empty list is
			// returned. getContract loads the contract and also sets opener, which is read next.
			if (getContract ().isPass())
				return tList;
			// playerTurn carries the leader from trick to trick; it starts at the opener, the
			// player after the declarer.
			Position playerTurn = this.opener;

			foreach( JToken play in array){
				// Each server string lists cards in seat order starting from the opener every
				// time, not from the trick's leader, so the dictionary is keyed by seat while
				// cards are added to the trick in turn order.
				Position firstPlayer = this.opener;
				String[] cards = play.ToString ().Split (',');
				Trick t = new Trick (contract.getSuit ());
				Dictionary<Position,Card> dic = new Dictionary<Position, Card>();
				foreach(String card in cards){
					// A claim token ends the play; its value becomes statusPlay, and it is also
					// parsed as a card below, since only empty entries are skipped.
					Claim claim = Utils.stringToClaim (card);
					if (claim != Claim.no) {
						this.statusPlay = claim;
						isClaimingFlag = true;
					}else if(card == System.String.Empty){
						isClaimingFlag = true;
					}

					if (card != System.String.Empty) {
						// Dictionary.Add throws on a duplicate seat, which happens if an entry
						// holds more than four cards; loadPlay catches that and marks the deal as
						// not played.
						dic.Add (firstPlayer, Utils.PBNCard (card.ToString ()));
					}

					firstPlayer = Utils.nextPlayer (firstPlayer);
				}
				// Cards are added starting with the current leader and going clockwise. For
				// example, with leader East, the order is E, S, W, N.
				for (int i = 0; i < 4; i++) {
					Card aux = null;
					// Seats missing from the dictionary are skipped with an empty catch, so a
					// partial trick keeps only the cards that were played.
					try{ aux = dic [playerTurn] ; }catch{}
					if(aux != null)
						t.addCard (playerTurn, aux);
					playerTurn = Utils.nextPlayer (playerTurn);
				}
				tList.Add (t);
				// The winner of a complete trick leads the next one; once a claim or a gap has
				// been seen, the leader stays as it was.
				if(!isClaimingFlag)
					playerTurn = t.Winner;
			}
			return tList;
		}

		/// <summary>
		/// Sends the result of this deal.
		/// </summary>
		internal ServerResponse sendResult(){
			
			ServerResponse resp = APIZentaRa.sendResults (user,
				                      getId (),
				                      getIdGame (),
				                      getDeclarer (),
				                      getContract (),
				                      getAuction (),
				                      getPlay (),
				                      this.getResult (),
				                      this.getScore ());
			
			// After sending, the deal is rebuilt from the server copy, so the local setters stop
			// applying once the server marks it as played.
			resetDeal (APIZentaRa.getDealInfo (this.id, this.user));

			return resp;
		}

		/// <summary>
		/// Sends the result of this deal when pass button is pressed.
		/// </summary>
		internal ServerResponse sendPassResult(){
			
			ZentaRa.Bidding.ExtendedModel.BidCard pass = new BidCard (Special.PASS);
			
			// A pass-out is sent as four passes, no tricks, and result and score of 0.
			ServerResponse resp = APIZentaRa.sendResults (user,
				                      getId (),
				                      getIdGame (),
				                      getDeclarer (),
				                      new Contract (Special.PASS.ToString ()),
				                      new List<ZentaRa.Bidding.ExtendedModel.BidCard> (){ pass, pass, pass, pass },
				                      new List<Trick> (),
				                      0,
				                      0);

			resetDeal (APIZentaRa.getDealInfo (this.id, this.user));

			return resp;
		}

		/// <summary>
		/// Serializes this deal. You can save it to replay later.
		/// </summary>
		/// <returns>The deal.</returns>
		public String serializeDeal(){
			// Three forms are used: not bid yet (no contract or play), bid but unscored (result
			// -1), and finished.
			if (this.getContract () == null) {
				return JsonParser.composeResult (this.getId (), 
					this.getIdGame (),
					this.getAuction (),
					this.getDeclarer (), null, null, 
					-1,
					-1,
					this.getPBN (),
					this.getVulnerability (),
					this.getDealer ()).ToString ();
			}
			if (this.getResult () == -1) {
				return JsonParser.composeResult (this.getId (), 
					this.getIdGame (),
					this.getAuction (),
					this.getDeclarer (), this.getContract (), this.getPlay (),
					-1,
					-1,
					this.getPBN (),
					this.getVulnerability (),
					this.getDealer ()).ToString ();
			}
			return JsonParser.composeResult (this.getId (), 
				this.getIdGame (),
				this.getAuction (),
				this.getDeclarer (), this.getContract (), this.getPlay (),
				this.getResult (),
				this.getScore (),
				this.getPBN (),
				this.getVulnerability (),
				this.getDealer ()).ToString ();
		}

		/// <summary>
		/// Deserializes the deal.
		/// </summary>
		/// <param name="dealString">Deal string.</param>
		public void deserializeDeal(String dealString){
			resetDeal (JObject.Parse (dealString));
		}

		/// <summary>
		/// Gets the list of comments in the deal
		/// </summary>
		/// <returns>The list comments.</returns>
		public List<Comment> getListComments(){
			return APIZentaRa.getWallForDeal(this.id, this.user);
		}

		/// <summary>
		/// Publishs the comment.
		/// </summary>
		/// <returns>The comment.</returns>
		/// <param name="message">The message to be published.</param>
		public ServerResponse publishComment(string message){
			return APIZentaRa.publishComment(id, message, user);
		}

		/// <summary>
		/// Gets all the info about this Deal
		/// </summary>
		/// <returns>The all info.</returns>
		public string getAllInfo(){
			if (this.getPBN () == null)
				return "Deal not set yet";
			String ret = "Deal ID: " + this.id;
			ret += "\nGame ID: " + this.idGame;
			foreach(KeyValuePair<Position, List<Card>> kvp in this.getHand ()){
				ret += "\n" + kvp.Key.ToString () + ": [";
				foreach (Card c in kvp.Value) {
					ret += c.getNameSymbol () + ", ";
				}
				// Removes the trailing ", " of each hand. An empty hand would cut off the "["
				// instead.
				ret = ret.Substring (0, ret.Length-2) + "]\t";
			}
			ret += "\nVulnerability: " + this.getVulnerability ().ToString ();
			ret += "\nDealer: " + this.getDealer ().ToString ();

			ret += "\n\n--------------PLAYED DEAL------------------\n";
			ret += "\nAuction: ";
			foreach (ZentaRa.Bidding.ExtendedModel.BidCard card in this.getAuction ()) {
				ret += card.ToString () + " -> ";
			}
			// Removes the trailing " -> ". With an empty auction, the last four characters of
			// "Auction: " are cut instead.
			ret = ret.Substring (0, ret.Length - 4);
			ret += "\nContract: " + this.getContract ();
			ret += "\nDeclarer: " + this.getDeclarer ().ToString ();
			ret += "\nPlay: ";
			foreach (Trick t in this.getPlay ()) {
				try{
					// Winner can throw on an unfinished trick, so that trick is printed without
					// it.
					ret += "\n" + t.ToString() + " ---> Winner: " + t.Winner;
				}catch{
					ret += "\n" + t.ToString();
				}
			}
			ret += "\nResult: " + this.getResult ();
			ret += "\nScore: " + this.getScore ();

			return ret;
		}
	}

	/// <summary>
	/// This class repesents each own MP info (result in each match, and user info)
	/// </summary>
	public class MPLocal{

		private JObject json;
		private int position;

		private int idUser;
		private int avatarID;
		private String userName;

		private Contract contract;
		private Position declarer;

		private int result;
		private int score;

		private int masterPoints;

		private double percentage;

		public MPLocal(int position, JObject json){
			this.json = json;
			this.position = position;
			this.idUser = -1;
			this.userName = null;
			this.avatarID = -1;

			this.contract = null;
			this.result = -1;
			this.score = -1;

			this.percentage = -1;

			this.masterPoints = -1;
		}

		private void loadUserInfo(){
			// -1 means not loaded. The user id and name are read together, and a missing key
			// throws to the caller.
			if (this.idUser == -1) {
				this.idUser = int.Parse (json ["id_user"].ToString ());
				this.userName = toTitleCase(json ["user_name"].ToString ());
			}
		}

		private void loadAvatar(){
			if (this.avatarID == -1) {
				try{
					this.avatarID = int.Parse (json ["user_avatar"].ToString ());
				}catch {
					this.avatarID = -1;
				}
			}
		}

		private void loadContract(){
			if (this.contract == null) {
				this.contract = new Contract (json ["contract"].ToString ());
				this.declarer = Utils.stringToPosition (json ["declarer"].ToString ());
			}
		}

		private void loadResults(){
			// Only result is checked, so a real result of -1 would reload both values on every
			// call.
			if (this.result == -1) {
				this.result = int.Parse (json ["result"].ToString ());
				this.score = int.Parse (json ["score"].ToString ());
			}
		}

		private void loadPercentage(){
			// -1 means not loaded, so a real percentage of -1 is re-parsed on every call.
			if (this.percentage == -1) {
				this.percentage = (double)json ["percentage"];
			}
		}

		private void loadMasterPoints(){
			if (this.masterPoints == -1) {
				this.masterPoints = int.Parse (json ["user_masterpoints"].ToString ());
			}
		}

		public string UserName{ get { 
				loadUserInfo ();
				return userName; 
			} }
		public int Position{ get { 
				return position; 
			} }
		public int AvatarID{ get { 
				loadAvatar ();
				return avatarID; 
			} }
		public int IDUser{ get { 
				loadUserInfo ();
				return idUser; 
			} }
		public Contract Contract { get { 
				loadContract ();
				return contract; 
			} }
		public Position Declarer { get { 
				loadContract ();
				return declarer; 
			} }
		public int Score { get { 
				loadResults ();
				return score; 
			} }
		public int Result { get { 
				loadResults ();
				return result; 
			} }
		public double Percentage { get { 
				loadPercentage ();
				return percentage; 
			} }
		public int MasterPoints { get { 
				loadMasterPoints ();
				return masterPoints; 
			} }

		private static string toTitleCase(string str){
			// Lowercases first so that names in all capitals are also title-cased, using the
			// current culture's rules.
			return CultureInfo.CurrentCulture.TextInfo.ToTitleCase (str.ToLower ());
		}

		public override string ToString ()
		{
			return string.Format ("[MP: max={0}]", "3");
		}

	}

	/// <summary>
	/// Blitz game
	/// </summary>
	public class Blitz : Game{

		/// <summary>
		/// Creates a blitz game
		/// </summary>
		/// <param name="user">User who will play the game</param>
		public Blitz(User user) : this(APIZentaRa.createGame (GameType.Blitz, user), user){}

		/// <summary>
		/// Creates a blitz game
		/// </summary>
		/// <param name="idGame">ID game to play</param>
		/// <param name="user">User who will play the game</param>
		public Blitz(int idGame, User user){
			this.user = user;
			this.listLeagueRank = new List<LeagueRank> ();
			this.deals = new List<Deal> ();
			this.gameID = idGame;
		}

		/// <summary>
		/// Gets the deals of this Blitz game. A JSON will be sent to the server asking for all the info
		/// about this game. The server will answer us with the deals and the path to each deal file and
		/// it will be assigned to us
		/// </summary>
		/// <returns>List of deals.</returns>
		/// <param name="refresh">If set to <c>true</c> refresh list of deals/> otherwise load deals only once</param>
		public List<Deal> getDeals(bool refresh){
			loadDeals (refresh);
			return this.deals;
		}

		/// <summary>
		/// Gets the list historic score, this shows the recent history of blitz games in the 
		/// bar graph in the Home. How many scores are wanted.
		/// </summary>
		/// <returns>The list historic score.</returns>
		/// <param name="user">User who wants the historic score list.</param>
		/// <param name="numRecentScores">How many recent scores wanted.</param>
		/// <param name="totalBars">Total bars.</param>
		public static List<HistoricScore> getListHistoricScore(User user, int numRecentScores, out int totalBars){
			List<HistoricScore> hs = APIZentaRa.getGamesOfUser (GameType.Blitz, user);
			totalBars = hs.Count;
			// Returns the newest numRecentScores entries, taken from the end of the list;
			// totalBars is always the full count.
			if (hs.Count < numRecentScores) {
				return hs;
			}else
				return hs.GetRange(hs.Count - numRecentScores, numRecentScores);
		}

		/// <summary>
		/// Gets the ranking of blitz matches for the InvitationsActivity, this shows a previous ranking of a specific
		/// type of blitz game
		/// </summary>
		/// <returns>The ranking.</returns>
		/// <param name="rank">Rank type.</param>
		/// <param name="user">User who wants to get the ranking.</param>
		/// <param name="date">Date.</param>
		/// <param name="filterFollowers">Filter by users that he follows</param>
		public static List<BlitzRank> getRanking(RankingType rank, User user, DateTime date, bool filterFollowers){
			return APIZentaRa.getBlitzRanking (rank, user, date, filterFollowers);
		}
	}

	/// <summary>
	/// League game is a MP.
	/// </summary>
	public class League : Game{

		protected bool isJoined;
		protected bool rankingFilterFollowers;
		protected double mpUp;
		protected double mpDown;

		public League (User user){
			this.isJoined = false;
			this.mpUp = -1;
			this.mpDown = -1;
			this.user = user;
			this.listLeagueRank = new List<LeagueRank> ();
			this.deals = new List<Deal> ();
			this.loadAvailableLeague (true);
		}

		internal League() {
		}

		/// <summary>
		/// Adds the user to league.
		/// </summary>
		public void addUserToLeague(){
			// The server call is made only once; after it the flag is set even if the call did not
			// add the player.
			if (!isJoined)
				APIZentaRa.addPlayerToGame (gameID, user);
			isJoined = true;
		}

		/// <summary>
		/// Loads the available league.
		/// </summary>
		/// <returns><c>true</c>, if available league was new, <c>false</c> otherwise.</returns>
		/// <param name="refresh">If set to <c>true</c> refresh.</param>
		private bool loadAvailableLeague(bool refresh){
			// A gameID of -1 means no league is loaded yet. Returns true only when the server
			// gives a different league id.
			if (refresh || gameID == -1) {
				int temp = APIZentaRa.getLeagueAvailable (user, out isJoined);
				if (temp != gameID) {
					gameID = temp;
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// A flag to show if the user with this league object is game or not
		/// </summary>
		/// <value><c>true</c> if is joined; otherwise, <c>false</c>.</value>
		public bool IsJoined{get{return this.isJoined;}}

		/// <summary>
		/// Loads the notifications that are in wait to be viewed
		/// </summary>
		/// <returns><c>true</c>, if notifications were loaded, <c>false</c> otherwise.</returns>
		/// <param name="notifications">Notifications output.</param>
		public bool loadNotifications(out List<Notification> notifications){
			notifications = new List<Notification> ();
			return false;
		}

		/// <summary>
		/// Gets the deals of this League game. A JSON will be sent to the server asking for all the info
		/// about this game. The server will answer us with the deals and the path to each deal file and
		/// it will be assigned to us
		/// </summary>
		/// <returns>List of deals.</returns>
		/// <param name="refresh">If set to <c>true</c> refresh list of deals/> otherwise load deals only once</param>
		public List<Deal> getDeals(bool refresh){
			loadDeals (refresh);
			return this.deals;
		}

		/// <summary>
		/// Gets the new deal when the user moves to a new table.
		/// </summary>
		/// <returns>The deal.</returns>
		public Deal getNewDeal() {
			JArray newDeal = APIZentaRa.getOnlyNewDeal (false, gameID, user);
			if (newDeal.Count == 0) {
				// If the first request returns no deal, it is retried with the flag set to true.
				// An empty second reply makes the [0] index throw.
				newDeal = APIZentaRa.getOnlyNewDeal (true, gameID, user);
			}
			return JsonParser.composeDealsOfGame (newDeal, user)[0];
		}

		/// <summary>
		/// Loads the global score. Sends to the server a requisition asking for the global leading board of this League
		/// </summary>
		/// <param name="filterFollowers">Filter by follower</param>
		protected void loadGlobalScore(bool filterFollowers){
			this.listLeagueRank = APIZentaRa.getRankingLeague (this.gameID, user, filterFollowers, out mpUp, out mpDown);
			this.rankingFilterFollowers = filterFollowers;
		}

		/// <summary>
		/// Gets the ranking of this League.
		/// </summary>
		/// <returns>The ranking.</returns>
		/// <param name="refresh">If set to <c>true</c> refresh.</param>
		/// <param name="filterFollowers">Filter by follower</param>
		public List<LeagueRank> getRanking(bool refresh, bool filterFollowers){
			// Cached rankings are reused unless refresh is asked for or filterFollowers differs
			// from the last load.
			if (refresh || this.listLeagueRank.Count == 0 || this.rankingFilterFollowers != filterFollowers) {
				loadGlobalScore (filterFollowers);
			}
			return this.listLeagueRank;
		}

		/// <summary>
		/// Gets the current league rank object of the user
		/// </summary>
		/// <returns>The user current league rank.</returns>
		/// <param name="userID">User ID.</param>
		/// <param name="refresh">If set to <c>true</c> refresh.</param>
		public LeagueRank getUserCurrentLeagueRank(int userID, bool refresh){
			// Searches only the cached ranking. refresh is not used, so call getRanking first.
			return this.listLeagueRank.Find (s => s.IDUser == userID);
		}

		/// <summary>
		/// Gets the list historic score. This is a list with the history of all League games that the user played
		/// </summary>
		/// <returns>The list historic score.</returns>
		/// <param name="user">User.</param>
		public static List<HistoricScore> getListHistoricScore(User user){
			return APIZentaRa.getGamesOfUser (ZentaRa.Model.GameType.League, user);
		}

		/// <summary>
		/// Filled only by loading the ranking; stays -1 until then. refresh is not used.
		/// </summary>
		public double getMpUp(bool refresh){
			return this.mpUp;
		}

		public double getMpDown(bool refresh){
			return this.mpDown;
		}

	}
}
