using ZentaRa.Model;
using System;
using System.Collections.Generic;
using ZentaRa.Bidding.ExtendedModel;
using System.Linq;
using ZentaRa.Utilities;

namespace ZentaRa.Play
{
    /// <summary>
    /// Holds the shared state of one deal's play and one StatusPlayPos per non-dummy seat, so each
    /// seat's view is kept apart from the others.
    /// </summary>
    public class StatusPlay
    {
        private Dictionary<Position, List<Card>> DicPBN;//The PBN format for the game               
        private Position dummy;//The position of dummy
        private int cardsPlayed;//The number of cards played in this game
        private Contract contract;
        private Trick actualTrick;//The actual trick of the game
        private int numWinNS;//The number of tricks won by North and South
        private int numWinEW;//The number of tricks won by East and West

        private StatusPlayPos[] statusPos;



        public StatusPlay(string PBN, Contract contract, Position dummy, bool useBidding)
        {

            cardsPlayed = 0;
            DicPBN = Utils.PBNtoDictionary(PBN);
            this.dummy = dummy;
            // Indexed by (int)Position; the dummy's slot stays null, so every lookup for the dummy
            // is redirected to its partner, the declarer.
            statusPos = new StatusPlayPos[4];
            actualTrick = new Trick(contract.getSuit());
            numWinEW = 0;
            numWinNS = 0;
            this.contract = contract;
            foreach (Position p in Enum.GetValues(typeof(Position)))
            {
                if (p != dummy)
                {
                    List<Card> cardKnownByPlayer = new List<Card>();
                    // A seat's known cards are everything outside its own hand and the dummy's,
                    // the cards it must guess when sampling hands.
                    foreach (Position pTemp in Enum.GetValues(typeof(Position)))
                    {
                        if (pTemp != p && pTemp != dummy)
                        {
                            cardKnownByPlayer.AddRange(DicPBN[pTemp]);
                        }

                    }
                    statusPos[(int)p] = new StatusPlayPos(new Hand(DicPBN[p]), p, new Hand(DicPBN[dummy]), dummy, cardKnownByPlayer, contract, useBidding);
                }
            }

        }
        /// <summary>
        /// Gets the declarer's position.
        /// </summary>
        public Position Declarer
        {
            get { return Utils.partner(dummy); }
        }

        /// <summary>
        /// Gets the contract.
        /// </summary>
        public Contract Contract
        {
            get { return contract; }
        }

        /// <summary>
        /// Gets dictionary with the known hands by each position.
        /// </summary>
        /// <returns>Dictionary where each position has two hands. The first is the objective hand and the second the hand proposed by player</returns>
        public Dictionary<Position, Hand[]> knownHands()
        {
            Dictionary<Position, Hand[]> dRes = new Dictionary<Position, Hand[]>();
            foreach (Position p in Enum.GetValues(typeof(Position)))
            {
                if (p == dummy)
                {
                    // Dummy has no status of its own and reports what the declarer knows.
                    dRes.Add(p, statusPos[(int)Utils.partner(p)].userKnownHands());
                }
                else
                {
                    dRes.Add(p, statusPos[(int)p].userKnownHands());
                }
            }
            return dRes;
        }

        /// <summary>
        /// Take a card from a position and add it to the known cards of other players
        /// </summary>
        /// <param name="p">Position</param>
        /// <param name="c">Card</param>
        public void playCard(Position p, Card c)
        {
            actualTrick.addCard(p, c);
            //Si s'ha acabat el trick augmentem el comptador de victories corresponent
            //i inicialitzant un nou trick
            if (actualTrick.Complete)
            {
                if (actualTrick.Winner == Position.S || actualTrick.Winner == Position.N)
                {
                    numWinNS++;
                }
                else
                {
                    numWinEW++;
                }
                // The new trick keeps the trump suit of the contract.
                actualTrick = new Trick(actualTrick.Trump);
            }
            foreach (Position pos in Enum.GetValues(typeof(Position)))
            {
                // Every non-dummy seat sees each played card, including its own, so all views stay
                // in step.
                if (pos != dummy)
                {
                    statusPos[(int)pos].playCard(p, c);
                }

            }
            // Counted after the trick update, so Round gives whole tricks: seven cards played
            // gives Round 1.
            cardsPlayed++;
        }
        /// <summary>
        /// Sets the opening lead
        /// </summary>
        /// <param name="p">The position that has the opening lead</param>
        /// <param name="c">The card playedby the position</param>
        public void setOpeningLead(Position p, Card c)
        {
            // Only the seats' views are updated here; the lead is not added to the current trick
            // and not counted in cardsPlayed.
            foreach (Position pos in Enum.GetValues(typeof(Position)))
            {
                if (pos != dummy)
                {
                    statusPos[(int)pos].setOpeningLead(p, c);
                }
            }
        }

        #region Properties

        //The number of complete rounds of four cards played
        public int Round { get { return (int)Math.Floor((double)cardsPlayed / 4); } }

        //The number of tricks won by North and South
        public int NumWinNS { get { return numWinNS; } }

        //The number of tricks won by East and West
        public int NumWinEW { get { return numWinEW; } }

        #endregion

        #region Random Hand and PBN

        /// <summary>
        /// Asking for the dummy gives the declarer's view, because the dummy has no view of its
        /// own.
        /// </summary>
        public bool testHandMeetsCondition(Position guesser)
        {
            if (guesser != dummy)
                return statusPos[(int)guesser].randomHandMeetsConditions();
            else
                return statusPos[(int)Utils.partner(guesser)].randomHandMeetsConditions();
        }
        public Hands PosHand(Position guesser)
        {
            if (guesser != dummy)
                return statusPos[(int)guesser].generateRandomHand();
            else
                return statusPos[(int)Utils.partner(guesser)].generateRandomHand();

        }
        public string PBNPos(Position guesser)
        {
            if (guesser != dummy)
                return statusPos[(int)guesser].generateRandomPBN();
            else
                return statusPos[(int)Utils.partner(guesser)].generateRandomPBN();
        }
        #endregion
    }
}
