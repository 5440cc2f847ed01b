using System.Collections.Generic;
using System.Linq;
using ZentaRa.Model;
using ZentaRa.Utilities;
using ZentaRa.Bidding.ExtendedModel;

namespace ZentaRa.Play
{
    /// <summary>
    /// The card play of one deal. Holds the remaining hands and the tricks, keeps the solver's game
    /// state in step with every card, and chooses the robots' cards: the opening lead through
    /// OpeningLeadSelector, the rest through Montecarlo, with the defenders' signals from InfoSignal.
    /// The caller moves the turn on with nextTurn after each card.
    /// </summary>
    public class Play
    {
        private Dictionary<Position, List<Card>> hands;//The cards each player still holds
        private Position declarer;
        private Position activePlayer;//The player to play
        private Position lastWinnerPos;//The winner of the last complete trick
        private Vulnerability vul;
        private Contract contract;
        private List<Trick> tricks;//All the tricks, the last one is the actual trick
        private int numCardsPlayed;
        private int numWinNS;//Tricks won by North and South, claimed ones included
        private int numWinEW;//Tricks won by East and West, claimed ones included
        private DDS dds;
        private StatusPlay statusPlay;
        private bool isMini;
        private bool activeOpeningLeading;
        private Claim statusClaim;
        private bool declinedNS;//An auto-claim of this side has been declined, so it is not asked again
        private bool declinedEW;

        /// <summary>
        /// firstPlayer is the opening leader, the seat after the declarer, as PlayStateMachine passes
        /// it. bids must hold at least one BidCard for each seat, because the bidding queries read
        /// the last one even without useBidding.
        /// </summary>
        public Play(Dictionary<Position, List<Card>> hands, Position firstPlayer, Vulnerability vul, Contract contract, Dictionary<Position, List<BidCard>> bids, DDS dds, bool useBidding)
        {
            this.hands = new Dictionary<Position, List<Card>>();
            foreach (KeyValuePair<Position, List<Card>> pair in hands)
            {
                this.hands.Add(pair.Key, new List<Card>(pair.Value));
            }
            this.vul = vul;
            this.contract = contract;
            this.dds = dds;
            declarer = Utils.previousPlayer(firstPlayer);
            activePlayer = firstPlayer;
            tricks = new List<Trick>() { new Trick(contract.getSuit()) };
            numCardsPlayed = 0;
            numWinNS = 0;
            numWinEW = 0;
            statusClaim = Claim.no;

            InfoBidding.Instance.setBidCards(bids, firstPlayer);
            OpeningLeadSelector.Instance.ContractBid = contract;
            // A new InfoSignal rereads the signal preferences and forgets the last deal's signals.
            InfoSignal.Instance.deallocate();
            InfoSignal.Instance.setHands(hands, contract, declarer);
            statusPlay = new StatusPlay(Utils.DictionaryToPBN(hands, firstPlayer), contract, Utils.partner(declarer), useBidding);
            dds.initGameDDS(TranslateBoDomain.bidSuitToInt(contract.getSuit()), TranslateBoDomain.positionToInt(firstPlayer));
        }

        #region Properties

        public bool IsMini { set { isMini = value; } }

        //The robot's opening lead comes from OpeningLeadSelector instead of Montecarlo
        public bool ActiveOpeningLeading { set { activeOpeningLeading = value; } }

        public Contract Contract { get { return contract; } }

        public Position ActivePlayer { get { return activePlayer; } }

        public int NumCardsPlayed { get { return numCardsPlayed; } }

        public Claim StatusClaim { get { return statusClaim; } }

        #endregion

        public Position getDeclarer()
        {
            return declarer;
        }

        /// <summary>
        /// Chooses and plays the card of the active player, who is a robot, and returns it.
        /// </summary>
        public Card playTurnRobot()
        {
            Card c;
            if (numCardsPlayed == 0 && activeOpeningLeading)
            {
                InfoHand.Instance.setHand(activePlayer, hands[activePlayer]);
                c = isMini ? OpeningLeadSelector.Instance.openingLeadMini() : OpeningLeadSelector.Instance.openingLead();
            }
            else
            {
                Montecarlo mc = new Montecarlo(dds, statusPlay, vul);
                mc.ActivePlayer = activePlayer;
                mc.calculateCard();
                c = mc.CalculatedCard;
                // After the opening lead InfoSignal may swap a defender's card for a signal card;
                // any other card comes back as Montecarlo chose it.
                if (numCardsPlayed != 0)
                {
                    c = InfoSignal.Instance.chooseSignal(activePlayer, mc.CardFrequency, mc.CardStorage, statusPlay.knownHands());
                }
            }
            return playCard(c);
        }

        /// <summary>
        /// Plays the card the human chose for the active player and returns it with its signals.
        /// </summary>
        public Card playTurn(Card c)
        {
            if (numCardsPlayed == 0)
            {
                InfoHand.Instance.setHand(activePlayer, hands[activePlayer]);
                c = OpeningLeadSelector.Instance.addSignalOpeningLead(c);
            }
            else
            {
                c = InfoSignal.Instance.addSignal(statusPlay.knownHands(), c, activePlayer);
            }
            return playCard(c);
        }

        private Card playCard(Card c)
        {
            if (tricks.Last().Complete)
            {
                tricks.Add(new Trick(contract.getSuit()));
            }
            if (numCardsPlayed == 0)
            {
                statusPlay.setOpeningLead(activePlayer, c);
            }
            tricks.Last().addCard(activePlayer, c);
            hands[activePlayer].Remove(c);
            statusPlay.playCard(activePlayer, c);
            InfoSignal.Instance.playCard(activePlayer, c);
            dds.playCardDDS(TranslateBoDomain.suitToInt(c.Suit), c.Value);
            numCardsPlayed++;

            if (tricks.Last().Complete)
            {
                lastWinnerPos = tricks.Last().Winner;
                addTricks(lastWinnerPos, 1);
                dds.setLeaderDDS(TranslateBoDomain.positionToInt(lastWinnerPos));
            }
            return c;
        }

        /// <summary>
        /// After a complete trick the turn goes to its winner, and an auto-claim is asked when the
        /// winner's side can take every trick left. Otherwise it goes to the next player.
        /// </summary>
        public void nextTurn()
        {
            if (tricks.Last().Complete)
            {
                activePlayer = lastWinnerPos;
                if (!isPlayEnd() && statusClaim == Claim.no && !(Utils.isTeam(activePlayer, Position.N) ? declinedNS : declinedEW)
                    && solveClaim() == remainingTricks())
                {
                    statusClaim = Claim.ask;
                }
            }
            else
            {
                activePlayer = Utils.nextPlayer(activePlayer);
            }
        }

        public List<Trick> allPlayedTricks()
        {
            return tricks;
        }

        public Position lastWinner()
        {
            return lastWinnerPos;
        }

        public bool isPlayEnd()
        {
            return numCardsPlayed == BridgeConstants.NUMCARDS || statusClaim == Claim.accepted || statusClaim == Claim.refused
                || statusClaim == Claim.autoH || statusClaim == Claim.autoR || statusClaim == Claim.surrender;
        }

        /// <summary>
        /// Returns a copy, so the caller may change it.
        /// </summary>
        public List<Card> getHand(Position p)
        {
            return new List<Card>(hands[p]);
        }

        #region Claim

        /// <summary>
        /// The active player claims every trick left but losers. The solver judges it with the real
        /// cards: when the claimer's side can take that many the claim is accepted, otherwise it is
        /// refused and the claimer's side gets what the solver gives it. Either way play ends, with
        /// the claim card in the tricks.
        /// </summary>
        public void claim(int losers)
        {
            int remaining = remainingTricks();
            int tricksClaimer = solveClaim();
            if (tricksClaimer >= remaining - losers)
            {
                statusClaim = Claim.accepted;
                tricksClaimer = remaining - losers;
                addClaimCard("ACCEPTED_" + losers);
            }
            else
            {
                statusClaim = Claim.refused;
                addClaimCard("REFUSED");
            }
            addTricks(activePlayer, tricksClaimer);
            addTricks(Utils.nextPlayer(activePlayer), remaining - tricksClaimer);
        }

        /// <summary>
        /// Answers the auto-claim asked in nextTurn: yes gives every trick left to the active
        /// player's side and ends play, no goes on playing.
        /// </summary>
        public void answerAutoClaim(bool accept)
        {
            if (statusClaim != Claim.ask)
            {
                return;
            }
            bool isNS = Utils.isTeam(activePlayer, Position.N);
            if (accept)
            {
                statusClaim = isNS ? Claim.autoH : Claim.autoR;
                addTricks(activePlayer, remainingTricks());
                addClaimCard(isNS ? "ACLAIM_NS" : "ACLAIM_EW");
            }
            else
            {
                statusClaim = Claim.no;
                declinedNS = declinedNS || isNS;
                declinedEW = declinedEW || !isNS;
            }
        }

        /// <summary>
        /// The active player's side gives up every trick left.
        /// </summary>
        public void surrender()
        {
            addTricks(Utils.nextPlayer(activePlayer), remainingTricks());
            statusClaim = Claim.surrender;
            addClaimCard("SURRENDER");
        }

        /// <summary>
        /// The end of play goes into the tricks as the server's play holds it (PlayLogic.claimedCard
        /// sends the same card in master): the claim token, a card of value 0 or below, at the
        /// active player's seat, in a new trick after a complete one. The tricks won and the cards
        /// played do not count it.
        /// </summary>
        private void addClaimCard(string token)
        {
            if (tricks.Last().Complete)
            {
                tricks.Add(new Trick(contract.getSuit()));
            }
            tricks.Last().addCard(activePlayer, Utils.PBNCard(token));
        }

        /// <summary>
        /// Most tricks the active player's side can still take with the real cards, the actual
        /// trick included.
        /// </summary>
        private int solveClaim()
        {
            dds.initClaimDDS(Utils.DictionaryToPBN(hands, activePlayer));
            return dds.currentClaimDDS();
        }

        private int remainingTricks()
        {
            return 13 - numWinNS - numWinEW;
        }

        private void addTricks(Position p, int numTricks)
        {
            if (Utils.isTeam(p, Position.N))
            {
                numWinNS += numTricks;
            }
            else
            {
                numWinEW += numTricks;
            }
        }

        #endregion

        #region Score

        /// <summary>
        /// Tricks won by the side of p.
        /// </summary>
        public int numWinTricks(Position p)
        {
            return Utils.isTeam(p, Position.N) ? numWinNS : numWinEW;
        }

        /// <summary>
        /// The declarer's side score, negative when the contract goes down.
        /// </summary>
        public int getScore()
        {
            return PointsCalculator.calculateScore(contract, vul, declarer, numWinTricks(declarer));
        }

        public Dictionary<string, int> getScoreSummary()
        {
            return PointsCalculator.scoreSummary(contract, vul, declarer, numWinTricks(declarer));
        }

        #endregion
    }
}
