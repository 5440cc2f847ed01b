/*
 * Runs one bridge-style auction over four seats. A constructor deals thirteen cards to each seat,
 * fixes dealer and vulnerability, and builds the players around one shared list of played bid
 * cards. It also records the deal as a PBN string. Each round calls nextPath, which asks the
 * DecisionManager for the upcoming seat's rule file and logs it; then nextTurn, which advances the
 * turn and loads that seat's bid box; then playTurn or playTurnRobot, which records the bid and
 * refreshes every player's knowledge. numPass lets isDeal detect the end, after which getContract,
 * getDeclarer and getOpener read the result.
 */
using ZentaRa.Bidding.DecisionBid;
using ZentaRa.Bidding.ExtendedModel;
using ZentaRa.Model;
using ZentaRa.Utilities;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;

namespace ZentaRa.Bidding
{
    public class Bidding
    {
        #region Fields

        private Deck deck;
        private Position dealer;
        private Vulnerability vulnerability;
        private List<Player> players;
        private Player active;
        /// <summary>
        /// Index into players of the seat that acted last; createPlayers leaves it one below the
        /// dealer's index, so the first nextTurn lands on the dealer, and it wraps from 3 back to
        /// 0.
        /// </summary>
        private int turn;
        private string iD;
        /// <summary>
        /// Count of consecutive passes, set back to 0 by any bid that is not a pass, doubles
        /// included.
        /// </summary>
        private int numPass;
        private DecisionManager DM;
        private Contract contract;

        /// <summary>
        /// Built once from the dealt hands at construction; replacing Deck afterwards does not
        /// change it.
        /// </summary>
        private String _PBN;
        /// <summary>
        /// Collects the rule-file labels that nextPath adds, one per turn, and answers idRules.
        /// </summary>
        public ReportBidding reportBidding;
        /// <summary>
        /// The same list instance is handed to every Player in createPlayers, so it must exist
        /// before createPlayers runs.
        /// </summary>
        private List<BidCard> allPlayedBidCard;

        #endregion Fields

        #region Constructors

        public Bidding(PractiseMode pm, XElement map, XElement secondaryMap, XElement defaultMap, BidSystemPreferences bsp)
        {
            deck = new Deck(pm);
            // Mini mode always uses no vulnerability and dealer N; other modes pick both at
            // random.
            if (pm == PractiseMode.mini)
            {
                vulnerability = Vulnerability.None;
                dealer = Position.N;
            }
            else
            {
                vulnerability = randomVulnerability();
                dealer = randomDealer();
            }
            // The turn must be set before createPlayers, which uses it as an index to pick the
            // active player.
            turn = (int)dealer;
            DM = new DecisionManager(bsp,map, secondaryMap, defaultMap);
            allPlayedBidCard = new List<BidCard>();
            // The dealer, vulnerability, DM and the played-card list must all be set before this
            // call, because the players and their seat order are built from them.
            createPlayers();
            Dictionary<Position, List<global::ZentaRa.Model.Card>> dict = new Dictionary<Position, List<Card>>();
            foreach (var p in Players)
            {
                dict.Add(p.Position, p.Hand);
            }
            _PBN = Utils.DictionaryToPBN(dict, dealer);
            reportBidding = new ReportBidding();
           
        }

        /// <summary>
        /// Uses the given hands, dealer and vulnerability as they are; bsp may be left null.
        /// </summary>
        public Bidding(Dictionary<Position, List<Card>> hands, XElement map, XElement secondaryMap, XElement defaultMap, Vulnerability v, Position dealer, BidSystemPreferences bsp=null)
        {
            deck = new Deck(hands);
            vulnerability = v;
            this.dealer = dealer;
            turn = (int)dealer;
            DM = new DecisionManager(bsp, map, secondaryMap, defaultMap);
            allPlayedBidCard = new List<BidCard>();
            createPlayers();
            _PBN = Utils.DictionaryToPBN(Players.ToDictionary(p => p.Position, p => p.Hand), dealer);
            reportBidding = new ReportBidding();
        }

        public Bidding(Dictionary<Position, List<Card>> hands, XElement map, XElement secondaryMap, XElement defaultMap, Vulnerability v, Position dealer,String rootpath, BidSystemPreferences bsp)
        {
            deck = new Deck(hands);
            vulnerability = v;
            this.dealer = dealer;
            turn = (int)dealer;
            DM = new DecisionManager(bsp, map, secondaryMap, defaultMap);
            allPlayedBidCard = new List<BidCard>();
            createPlayers();
            _PBN = Utils.DictionaryToPBN(Players.ToDictionary(p => p.Position, p => p.Hand), dealer);
            reportBidding = new ReportBidding();
        }

        public Bidding(Deck d, XElement map, XElement secondaryMap, XElement defaultMap, Vulnerability v, Position dealer, BidSystemPreferences bsp)
        {
            this.deck = d;
            this.vulnerability = v;
            this.dealer = dealer;
            turn = (int)dealer;
            DM = new DecisionManager(bsp, map, secondaryMap, defaultMap);
            allPlayedBidCard = new List<BidCard>();
            createPlayers();
            Dictionary<Position, List<global::ZentaRa.Model.Card>> dict = new Dictionary<Position, List<Card>>();
            foreach (var p in Players)
            {
                dict.Add(p.Position, p.Hand);
            }
            _PBN = Utils.DictionaryToPBN(dict, dealer);
            reportBidding = new ReportBidding();

        }

        public Bidding(Deck d, Position dealer, XElement map, XElement secondaryMap, XElement defaultMap, BidSystemPreferences bsp)
        {
            this.deck = d;
            vulnerability = randomVulnerability();
            this.dealer = dealer;
            turn = (int)dealer;
            DM = new DecisionManager(bsp, map, secondaryMap, defaultMap);
            allPlayedBidCard = new List<BidCard>();
            createPlayers();
            Dictionary<Position, List<global::ZentaRa.Model.Card>> dict = new Dictionary<Position, List<Card>>();
            foreach (var p in Players)
            {
                dict.Add(p.Position, p.Hand);
            }
            _PBN = Utils.DictionaryToPBN(dict, dealer);
            reportBidding = new ReportBidding();
        }

        public Bidding(Deck d, Vulnerability v, XElement map, XElement secondaryMap, XElement defaultMap, BidSystemPreferences bsp)
        {
            this.deck = d;
            this.vulnerability = v;
            dealer = randomDealer();
            turn = (int)dealer;
            DM = new DecisionManager(bsp, map, secondaryMap, defaultMap);
            allPlayedBidCard = new List<BidCard>();
            createPlayers();
            Dictionary<Position, List<global::ZentaRa.Model.Card>> dict = new Dictionary<Position, List<Card>>();
            foreach (var p in Players)
            {
                dict.Add(p.Position, p.Hand);
            }
            _PBN = Utils.DictionaryToPBN(dict, dealer);
            reportBidding = new ReportBidding();
        }

        public Bidding(Deck d, XElement map, XElement secondaryMap, XElement defaultMap, BidSystemPreferences bsp)
        {
            this.deck = d;
            vulnerability = randomVulnerability();
            dealer = randomDealer();
            turn = (int)dealer;
            DM = new DecisionManager(bsp, map, secondaryMap, defaultMap);
            allPlayedBidCard = new List<BidCard>();
            createPlayers();
            Dictionary<Position, List<global::ZentaRa.Model.Card>> dict = new Dictionary<Position, List<Card>>();
            foreach (var p in Players)
            {
                dict.Add(p.Position, p.Hand);
            }
            _PBN = Utils.DictionaryToPBN(dict, dealer);
            reportBidding = new ReportBidding();
        }

        /// <summary>
        /// Deals a new Deck and picks both vulnerability and dealer at random through the chained
        /// constructor.
        /// </summary>
        public Bidding(XElement map, XElement secondaryMap, XElement defaultMap, BidSystemPreferences bsp)
            : this(new Deck(), map, secondaryMap, defaultMap, bsp)
        {
        }

        #endregion Constructors

        #region Properties

        public Deck Deck
        {
            get { return deck; }
            set { deck = value; }
        }

        public String PBN
        {
            get { return _PBN; }
        }
        
        public Position Dealer
        {
            get { return dealer; }
            set { dealer = value; }
        }

        public Vulnerability Vulnerability
        {
            get { return vulnerability; }
            set { vulnerability = value; }
        }

        public List<Player> Players
        {
            get { return players; }
            set { players = value; }
        }

        public Player Active
        {
            get { return active; }
            set { active = value; }
        }

        public int Turn
        {
            get { return turn; }
            set { turn = value; }
        }

        public String ID
        {
            get { return iD; }
            set { iD = value; }
        }

        public List<BidCard> AllPlayedBidCard
        {
            get { return allPlayedBidCard; }
        }

        #endregion Properties

        #region public methods
        public string getAvoid()
        {
            return DM.getAvoids();
        }
        /// <summary>
        /// Each seat becomes "Position:hand;". The final ';' is cut off and the vulnerability and
        /// dealer are appended, each after a tab.
        /// </summary>
        public string gameCodified()
        {
            String result = String.Empty;
            foreach (Player p in players)
            {
                result += p.Position.ToString() + ":" + p.handToStringCod() + ";";
            }
            // Substring needs a non-empty result, which holds after construction because
            // createPlayers always adds one player per Position.
            result = result.Substring(0, result.Length - 1) + "\t" + Vulnerability.ToString() + "\t" + Dealer.ToString();
            return result;
        }

        #endregion
        #region private methods

        /// <summary>
        /// Picks one Position value uniformly from the enum's values.
        /// </summary>
        private Position randomDealer()
        {
            var V = Enum.GetValues(typeof(Position));

            // The seed is only the millisecond part of the clock, so it takes one of 1000 values.
            var random = new Random(DateTime.Now.Millisecond);
            return (Position)V.GetValue(random.Next(V.Length));
        }

        private Vulnerability randomVulnerability()
        {
            var V = Enum.GetValues(typeof(Vulnerability));
            var random = new Random(DateTime.Now.Millisecond);
            var v = (Vulnerability)V.GetValue(random.Next(V.Length));
            return v;
        }

        /// <summary>
        /// Deals seats in enum order, taking the first 13 remaining cards for each and removing
        /// them from the local card list so the next seat gets the following 13.
        /// </summary>
        private void createPlayers()
        {
            players = new List<Player>();
            var cards = deck.Cards;
            foreach (Position p in Enum.GetValues(typeof(Position)))
            {
                var hand = cards.GetRange(0, 13);
                players.Add(new Player(hand, p, vulnerability, positionOrder(p),allPlayedBidCard));
                foreach (var c in hand)
                {
                    cards.Remove(c);
                }
            }
            foreach (Player p in players)
            {
                // No bids exist yet, so every seat is seeded with a PASS entry for each position.
                p.updateKnowledge(lastBidCardsPlayers(), p.Position);
            }
            // Selecting the player by (int)dealer only matches the dealer's seat when the Position
            // values run 0 to 3 in the same order as the list.
            active = players.ElementAt(turn);
            updatePlayersTurn();
            // Steps back one seat so that nextTurn, which increments before use, makes the dealer
            // the first to bid.
            turn--;
        }

        /// <summary>
        /// Returns a seat's distance after the dealer, wrapped into 0..n-1; for example, with four
        /// seats, dealer value 3 and position value 1, k is -2 and the result is 2.
        /// </summary>
        private int positionOrder(Position position)
        {
            int k =(int)position-(int)dealer;
            int n = Enum.GetNames(typeof(Position)).Length;
            if (k<0)
            {
                return n + k;
            }
            return k;

        }

        public override string ToString()
        {
            string result = "ID: XXXXXXX\n";

            result += "Vulnerability: " + vulnerability.ToString() + "\n";
            foreach (Player p in players)
            {
                result += "\n" + p.ToString();
            }
            return result;
        }

        /// <summary>
        /// The auction ends after three passes once an opening bid exists, or after four passes
        /// with none.
        /// </summary>
        public bool isDeal()
        {
            if (numPass == 3 && Active.BidKnowledge.getOpenBidCard() != null)
            {
                return true;
            }
            if (numPass == 4)
                return true;
            return false;
        }

        /// <summary>
        /// Returns null while the auction is open. Four passes give a PASS/PASS contract. Otherwise
        /// the bid is the last non-special played card.
        /// </summary>
        public Contract getContract()
        {
            if (!isDeal())
                return null;
            if (numPass == 4)
            {
                return new Contract(new BidCard(Special.PASS), Special.PASS);
            }
            if (contract == null)
            {
                // Takes the card before the three closing passes plus the two passes after it.
                // Reversing puts the latest first, and the modifier comes from the first card
                // whose Special is not PASS. Example: for 1H, X, P, P, P the window is X, P, P,
                // the double is found, and the contract is 1H with it.
                List<BidCard> last3 = active.BidKnowledge.AllPlayedBidCards.GetRange(active.BidKnowledge.AllPlayedBidCards.Count - 4, 3);
                last3.Reverse();
                foreach (BidCard bc in last3)
                {
                    if (bc.Special != Special.PASS)
                    {
                        return new Contract(active.BidKnowledge.AllPlayedBidCards.FindLast(x => !x.IsSpecial), bc.Special);
                    }
                }
                return new Contract(active.BidKnowledge.AllPlayedBidCards.FindLast(x => !x.IsSpecial), Special.PASS);
            }
            return contract;
        }

        /// <summary>
        /// Finds the seat that played the exact final contract bid. Its partner becomes declarer
        /// instead if the partner bid the same suit at a lower value than that seat's first bid in
        /// it. Position.N is the result when no seat matches.
        /// </summary>
        public Position getDeclarer()
        {
            Position declarer = Position.N;

            int valuemincard = 0;
            foreach (Player p in players)
            {
                if (p.BidBox.PlayedCards.Exists(x => x.BidSuit == getContract().getSuit() && x.Value == getContract().getValueContract() && !x.IsSpecial))
                {
                    declarer = p.Position;
                    // Find returns the earliest bid in the suit. Example: North's spades are 2S
                    // then 4S, so valuemincard is 2. South having bid 1S then makes South
                    // declarer.
                    valuemincard = p.BidBox.PlayedCards.Find(x => x.BidSuit == getContract().getSuit() && !x.IsSpecial).Value;
                }
            }
            Position partner = declarer.partner();
            
            foreach (Player p in players)
            {
                if (p.Position == partner && p.BidBox.PlayedCards.Exists(x => x.BidSuit == getContract().getSuit() && x.Value < valuemincard && !x.IsSpecial))
                {
                    return p.Position;
                }
            }
            return declarer;
        }

        /// <summary>
        /// Returns the seat that follows the declarer, as given by nextPlayer.
        /// </summary>
        public Position getOpener()
        {
            return getDeclarer().nextPlayer();
        }

        /// <summary>
        /// Records one bid for the active seat and then refreshes every player's knowledge from
        /// each seat's latest bid.
        /// </summary>
        public void playTurn(BidCard bid)
        {
            
            BidCard bc = bid;
            
            // Passes raise the consecutive-pass count that isDeal reads; any other bid resets it.
            if (bc.IsSpecial && bc.Special == Special.PASS)
            {
                    numPass++;
                }
            else
            {
                numPass = 0;
            }
            // The matching card from the active box is used when there is one, so the merged
            // information lands on that instance rather than on the caller's card.
            if (active.BidBox.findInBidBox(bc) != null)
            {
                bc = active.BidBox.findInBidBox(bc);
            }
            
            // Merges the active seat's and partner's previous bids with the fitted suit into the
            // card. This is done before the card is removed from every seat's box and copied.
            bc.mergeInfoCard(lastCard(active.Position), lastCard(active.Position.partner()), active.BidKnowledge.FittedSuit);
            removeCardFromBidBoxes(bc);
            // The copy made here, not the box card, is what gets stored in the seat's played list
            // and the shared list.
            bc=bc.nullShallowCopy();
            active.addToPlayedInBidBox(bc);
            allPlayedBidCard.Add(bc);
            foreach (Player p in players)
            {
                Dictionary<Position, BidCard> lastCardplayed = lastBidCardsPlayers();
                p.updateKnowledge(lastCardplayed,active.Position);
            }
        }

        /// <summary>
        /// Lets DM choose from the active seat's box and knowledge, then plays it; the returned
        /// object is the chosen card, not the copy that playTurn stores.
        /// </summary>
        public BidCard playTurnRobot()
        {
            BidCard bid = DM.chooseBidCard(active.BidBox,active.BidKnowledge);
            playTurn(bid);
            return bid;
        }

        /// <summary>
        /// Returns the seat's most recent played bid, or null before it has bid.
        /// </summary>
        public BidCard lastCard(Position p)
        {
            if (players.Find(x => x.Position == p).BidBox.PlayedCards.Count > 0)
            {
                return players.Find(x => x.Position == p).BidBox.PlayedCards.Last();
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// Every seat gets an entry, with a new PASS card standing in for seats that have not bid
        /// yet.
        /// </summary>
        public Dictionary<Position, BidCard> lastBidCardsPlayers()
        {
            Dictionary<Position, BidCard> dictionarymate = new Dictionary<Position, BidCard>();
            foreach (Player p in players)
            {
                if (lastCard(p.Position) != null)
                {
                    dictionarymate.Add(p.Position, lastCard(p.Position));
                }
                else
                {
                    dictionarymate.Add(p.Position, new BidCard(Special.PASS));
                }
            }
            return dictionarymate;
        }

        /// <summary>
        /// Asks DM for the rule-file path of the seat after turn, without changing turn, and logs a
        /// "group: situation" label in reportBidding.
        /// </summary>
        public String nextPath()
        {
            String path;
            // Wraps 3 to 0, and also maps the initial -1 (dealer at index 0) to 0.
            int nextTurn = turn + 1;
            if (nextTurn == 4)
                nextTurn = 0;
            path=DM.nextPath(players.ElementAt(nextTurn));
            String[] s = path.Split('/');
            String situation = s.Last().Replace(".xml", String.Empty);
            String numberRules = null;
            // If the folder above the file is numeric, the label uses the folder above that. For
            // example, "a/opening/12/one.xml" gives "opening: one", while "a/opening/one.xml"
            // gives the same label.
            try
            {
                int.Parse(s[s.Count() - 2]);
                numberRules = s[s.Count() - 3];
            }
            catch { numberRules = s[s.Count() - 2]; }
            this.reportBidding.addPath(numberRules + ": " + situation);

            return path;
        }

        /// <summary>
        /// Moves the turn to the next seat, makes it active and prepares the bid boxes before that
        /// seat bids.
        /// </summary>
        public void nextTurn(XElement rules)
        {
            turn++;
            if (turn == 4)
            {
                turn = 0;
            }

            active = players.ElementAt(turn);
            // Double-related cards in every seat's box are set from the new active seat's
            // knowledge before DM loads that seat's box.
            setDoublesInBidBoxes();
            DM.loadNextBidBox(active, rules,active.BidKnowledge.FittedSuit);

            updatePlayersTurn();
        }

        /// <summary>
        /// Plays robot bids until isDeal is true. rootpath is joined to each rule path by plain
        /// concatenation, so it must already end where the path begins.
        /// </summary>
        public bool playAllBid(string rootpath)
        {
            try
            {
                while (!isDeal())
                {
                    // The argument is evaluated first, so nextPath sees the old turn and returns
                    // the file for the seat that nextTurn then makes active.
                    nextTurn(XElement.Load(rootpath + nextPath()));
                    playTurnRobot();
                }
                return true;
            }
            catch (ArgumentException)
            {
                return false;
            }
        }

        /// <summary>
        /// Flags exactly the player at index turn as active and clears the others; if turn is -1,
        /// no player is flagged.
        /// </summary>
        private void updatePlayersTurn()
        {
            for (int i = 0; i < players.Count; i++)
            {
                if (turn == i)
                {
                    players.ElementAt(i).Active = true;
                }
                else
                {
                    players.ElementAt(i).Active = false;
                }
            }
        }

        /// <summary>
        /// Takes the played card out of all four boxes, not only the bidder's.
        /// </summary>
        private void removeCardFromBidBoxes(BidCard bidcard)
        {
            foreach (Player p in players)
            {
                p.removeCardsBidBox(bidcard);
            }
        }

        private void setDoublesInBidBoxes()
        {
            foreach (Player p in players)
            {
                p.setDoublesCards(active.BidKnowledge);
            }
        }

        /// <summary>
        /// numCard indexes the shared played list in bid order; the fitted suit comes from the
        /// knowledge of seat p.
        /// </summary>
        public BoxInfo infoAboutPlayedCard(int numCard, Position p)
        {
            return allPlayedBidCard.ElementAt(numCard).getBoxInfo(players.Find(x => x.Position == p).BidKnowledge.FittedSuit);
        }

        /// <summary>
        /// Looks up the card by name in the active box or builds a new one. It merges auction
        /// context only once per card and reports it against the public fitted suit calculated for
        /// that card.
        /// </summary>
        public BoxInfo infoAboutBoxCard(string name)
        {
            BidCard c;
            if (active.BidBox.findInBidBox(name) != null)
            {
                c = active.BidBox.findInBidBox(name);
            }
            else
            {
                c = new BidCard(name);
            }
            if (!c.IsMerged)
            {
                // A card found in the box is merged in place, so a later lookup sees it as already
                // merged.
                c.mergeInfoCard(lastCard(active.Position), lastCard(active.Position.partner()), active.BidKnowledge.FittedSuit);
            }
            return c.getBoxInfo(active.BidKnowledge.calculatePublicFittedSuit(false, c));
        }

        /// <summary>
        /// Same lookup and one-time merge as infoAboutBoxCard, but returns the card itself.
        /// </summary>
        public BidCard getBidCard(string name)
        {
            BidCard c;
            if (active.BidBox.findInBidBox(name) != null)
            {
                c = active.BidBox.findInBidBox(name);
            }
            else
            {
                c = new BidCard(name);
            }
            if (!c.IsMerged)
            {
                c.mergeInfoCard(lastCard(active.Position), lastCard(active.Position.partner()), active.BidKnowledge.FittedSuit);
            }
            return c;
        }

        public string idRules(int cardposition)
        {
             return this.reportBidding.idRules(cardposition);
        }

        public List<string> ComparablesUsed
        {
            get { return DM.ComparablesUsed; }
        }

        /// <summary>
        /// Maps each seat to its played-card list as returned by its BidBox.
        /// </summary>
        public Dictionary<Position, List<BidCard>> allPlayedBidCardPosition()
        {
            Dictionary<Position, List<BidCard>> dict = new Dictionary<Position, List<BidCard>>();
            foreach (Player p in players)
            {
                dict.Add(p.Position, p.BidBox.PlayedCards);
            }
            return dict;
        }

        /// <summary>
        /// Lays the auction out in rows of four cells, each card padded to four characters.
        /// </summary>
        public string bidsToString()
        {
            String result = "   N    E    S    W  \n|";
            // Leading blanks are computed so the first row ends right at the line break below; for
            // dealer value 1 there are three blanks and the first card closes the row.
            for (int i = 0; i < ((int)dealer + 2) % 4; i++)
            {
                result += "    |";
            }

            for (int i = 0; i < allPlayedBidCard.Count;i++ )
            {
                result += allPlayedBidCard.ElementAt(i);
                result += new String(' ', 4 - allPlayedBidCard.ElementAt(i).ToString().Length);
                // This breaks the line after every fourth cell counted from the first blank. The
                // final row ends with a bare '|' when it is not full.
                if (((int)dealer + i + 3) % 4 == 0)
                {
                    result += "| \n";
                    if (i != allPlayedBidCard.Count - 1)
                    {
                        result += "|";
                    }
                }
                else
                {
                    result += "|";
                }
            }

            return result;
        }
        #endregion
    }
}
