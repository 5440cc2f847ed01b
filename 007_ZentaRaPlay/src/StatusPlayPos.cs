/*
 * Tracks what one player knows during play and deals the unseen cards at random to the two hidden
 * seats. The player's own hand and dummy's are known from the start; the two other seats start
 * empty and gain cards as they play them or as show-outs reveal where a suit lies, while
 * unknownCards shrinks accordingly. Each generator fills the first hidden seat up to 13 cards from
 * the shuffled unknown cards and gives the rest to the second. When bidding is used, it scores
 * each deal with the conditions and keeps the best of up to MAXNUMTRIES deals. Played cards are
 * then removed so that the result shows only the cards still held.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ZentaRa.Model;
using ZentaRa.Bidding;
using ZentaRa.Utilities;
using ZentaRa.Bidding.ExtendedModel;

namespace ZentaRa.Play
{
    public class StatusPlayPos
    {
        private Hand[] hands;   // Cards each player has had at the beginning
        /// <summary>
        /// Last deal produced by a generator; its entries are null until one of them runs, so
        /// getPBN and getCompletePBN need a prior generation.
        /// </summary>
        private Hand[] handsGenerated;
        private Hand[] playedCards;     // Cards each player has played, in order (last card known is playedCards[p].Last())
        private Bidding.ExtendedModel.Contract contract;
        private Trick actualTrick;
        /// <summary>
        /// Cards whose holder is not yet known; the constructor keeps the caller's list, so plays
        /// and show-outs remove cards from that list too.
        /// </summary>
        private List<Card> unknownCards;
        private Random random;

        private Position myPos;
        private Position dummysPos;

        private Position unknownPos1;
        private InfoPlayerBid unkPosInfoBidding1;

        private Position unknownPos2;
        private InfoPlayerBid unkPosInfoBidding2;

        private bool useBidding;

        private List<Condition> allConditions;
        /// <summary>
        /// Upper bound on deals tried per generation when bidding conditions are used.
        /// </summary>
        private int MAXNUMTRIES = 100;

        public StatusPlayPos(Hand myHand, Position myPos, Hand dummysHand, Position dummysPos, List<Card> remainingCards, Bidding.ExtendedModel.Contract contract, bool useBidding)
        {
            this.useBidding = useBidding;
            this.contract = contract;
            actualTrick = new Trick(contract.getSuit());
            random = new Random();
            unknownCards = remainingCards;
            hands = new Hand[4];
            handsGenerated = new Hand[4];
            playedCards = new Hand[4];
            this.myPos = myPos;
            this.dummysPos = dummysPos;
            // Uses only myPos and dummysPos, so it can run before the hands are set.
            assignRolesInfo();
            foreach (Position p in Enum.GetValues(typeof(Position)))
            {
                setHand(p, new Hand(false));
                setPlayedCards(p, new Hand(false));
            }
            setHand(myPos, myHand);
            setHand(dummysPos, dummysHand);

            //Initialize conditions
            initConditions();
        }

        private void initConditions()
        {
            allConditions = new List<Condition>();

            // The point and distribution conditions apply only when bidding information is used;
            // the others always do.
            if (useBidding)
            {
                allConditions.Add(new ConditionHP());
                allConditions.Add(new ConditionSuitDistribution());
            }

            allConditions.Add(new ConditionCount());
            // Reads dummy's hand, which is why the constructor sets it before calling
            // initConditions.
            allConditions.Add(new ConditionAttitude(hands[(int)dummysPos], actualTrick.Trump)); 
            allConditions.Add(new ConditionOpener(contract));
        }

        private void setHand(Position p, Hand h)
        {
            hands[(int)p] = h;
        }

        private void setPlayedCards(Position p, Hand h)
        {
            playedCards[(int)p] = h;
        }

        public Hand[] userKnownHands()
        {
            return hands;
        }

        public Hands generateRandomHand()
        {
            int tries = 0;
            int hpGenerated = 0;
            Hand[] hpMaxGenerated = null;
            int maxHPHand = 0;

            if (useBidding == true)
            {
                foreach (Condition cond in allConditions)
                {
                    // Each condition is evaluated for both hidden seats, so the perfect score is
                    // twice the sum of the maxima. Example: maxima summing to 5 give a target of
                    // 10.
                    maxHPHand += cond.maxPoints() * 2;
                }
            }

            do
            {
                handsGenerated = copyHandArray(hands);
                Utils.shuffle(unknownCards, random);
                // The first hidden seat already holds the cards it has played or shown; it takes
                // shuffled cards only until it reaches 13, and the second seat takes all the rest.
                bool turnRandomAux = handsGenerated[(int)unknownPos1].NumCards == 13;

                foreach (Card c in unknownCards)
                {
                    if (turnRandomAux == false)
                    {
                        handsGenerated[(int)unknownPos1].addCard(c);
                        turnRandomAux = handsGenerated[(int)unknownPos1].NumCards == 13;
                    }
                    else
                    {
                        handsGenerated[(int)unknownPos2].addCard(c);
                    }
                }
                int hpActual = 0;

                if (useBidding == true) hpActual = meetConditions(handsGenerated);

                // Ties replace the kept deal, so without bidding, where every score stays 0, the
                // single deal made is the one kept.
                if (hpActual >= hpGenerated)
                {
                    hpMaxGenerated = copyHandArray(handsGenerated);
                    hpGenerated = hpActual;
                }
                // Without bidding the loop runs once; with bidding it stops after MAXNUMTRIES
                // deals or at the first deal that reaches maxHPHand.
                tries++;

            } while (tries < MAXNUMTRIES && hpGenerated < maxHPHand && useBidding == true);


            //True genarated hand is stored into handsGenerated
            handsGenerated = hpMaxGenerated;

            // handsGenerated holds starting hands; removing each seat's played cards leaves what
            // is still held, which is what the returned Hands reports.
            for (int i = 0; i < 4; i++)
            {
                handsGenerated[i].difference(playedCards[i]);
            }
            return new Hands(handsGenerated);

        }




        /// <summary>
        /// Makes one deal in the same way as generateRandomHand, leaving it in handsGenerated with
        /// played cards removed, and reports whether it reached the full score; without bidding the
        /// target is 0, so the result is always true.
        /// </summary>
        public bool randomHandMeetsConditions()
        {
            int tries = 0;
            int hpGenerated = 0;
            Hand[] hpMaxGenerated = null;
            int maxHPHand = 0;

            if (useBidding == true)
            {
                foreach (Condition cond in allConditions)
                {
                    maxHPHand += cond.maxPoints() * 2;
                }
            }

            handsGenerated = copyHandArray(hands);
            Utils.shuffle(unknownCards, random);
            bool turnRandomAux = handsGenerated[(int)unknownPos1].NumCards == 13;

            foreach (Card c in unknownCards)
            {
                if (turnRandomAux == false)
                {
                    handsGenerated[(int)unknownPos1].addCard(c);
                    turnRandomAux = handsGenerated[(int)unknownPos1].NumCards == 13;
                }
                else
                {
                    handsGenerated[(int)unknownPos2].addCard(c);
                }
            }
            int hpActual = 0;

            if (useBidding == true) hpActual = meetConditions(handsGenerated);

            if (hpActual >= hpGenerated)
            {
                hpMaxGenerated = copyHandArray(handsGenerated);
                hpGenerated = hpActual;
            }
            tries++;

            //True genarated hand is stored into handsGenerated
            handsGenerated = hpMaxGenerated;

            for (int i = 0; i < 4; i++)
            {
                handsGenerated[i].difference(playedCards[i]);
            }
            return hpGenerated == maxHPHand;

        }

        /// <summary>
        /// Lays out a PBN deal as a text diagram: North at the top, West and East on the sides with
        /// each hand's points between them, and South at the bottom.
        /// </summary>
        private string drawPBN(string PBN)
        {
            string str = String.Empty;
            Dictionary<Position, List<Card>> hand = Utils.PBNtoDictionary(PBN);

            str += "\t\t" + getCardsSuit(hand[Position.N], Suit.S) + "♠\n";
            str += "\t\t" + getCardsSuit(hand[Position.N], Suit.H) + "♥\n";
            str += "\t\t" + getCardsSuit(hand[Position.N], Suit.D) + "♦\n";
            str += "\t\t" + getCardsSuit(hand[Position.N], Suit.C) + "♣\n";
            str += getCardsSuit(hand[Position.W], Suit.S) + "♠\t\t";
            str += string.Format("{0:00}", getCardsPoints(hand[Position.N]) + "hp");
            str += "\t\t" + getCardsSuit(hand[Position.E], Suit.S) + "♠\n";
            str += getCardsSuit(hand[Position.W], Suit.H) + "♥";
            str += "\t" + string.Format("{0:00}", getCardsPoints(hand[Position.W]) + "hp");
            str += "\t\t" + string.Format("{0:00}", getCardsPoints(hand[Position.E]) + "hp");
            str += "\t" + getCardsSuit(hand[Position.E], Suit.H) + "♥\n";
            str += getCardsSuit(hand[Position.W], Suit.D) + "♦";
            str += "\t\t\t\t" + getCardsSuit(hand[Position.E], Suit.D) + "♦\n";
            str += getCardsSuit(hand[Position.W], Suit.C) + "♣";
            str += "\t\t" + string.Format("{0:00}", getCardsPoints(hand[Position.S]) + "hp");
            str += "\t\t" + getCardsSuit(hand[Position.E], Suit.C) + "♣\n";
            str += "\t\t" + getCardsSuit(hand[Position.S], Suit.S) + "♠\n";
            str += "\t\t" + getCardsSuit(hand[Position.S], Suit.H) + "♥\n";
            str += "\t\t" + getCardsSuit(hand[Position.S], Suit.D) + "♦\n";
            str += "\t\t" + getCardsSuit(hand[Position.S], Suit.C) + "♣\n";
            return str;
        }

        private static string getCardsSuit(List<Card> cards, Suit s)
        {
            string str = String.Empty;
            List<Card> newCards = cards.FindAll(x => x.Suit == s);
            
            // Cards are shown high to low; the list is reversed when its first two cards are
            // ascending, and a void prints as a dash.
            if (newCards.Count > 1 && newCards[0].Value < newCards[1].Value) newCards.Reverse();
            if (newCards.Count == 0) return "-";
            foreach (Card c in newCards)
            {
                str += Utils.getSymbolValue(c.Value);
            }
            return str;
        }

        private static int getCardsPoints(List<Card> cards)
        {
            int hpCounter = 0;

            foreach (Card c in cards)
            {
                // Counts A as 4 down to J as 1; cards of 10 and below add nothing.
                hpCounter += (c.Value > 10 ? c.Value - 10 : 0);
            }
            return hpCounter;
        }

        /// <summary>
        /// Runs the same best-of-tries dealing as generateRandomHand but returns the deal as a
        /// string with South as dealer; getPBN removes the played cards.
        /// </summary>
        public string generateRandomPBN()
        {
            int tries = 0;
            int hpGenerated = 0;
            Hand[] hpMaxGenerated = null;
            int maxHPHand = 0;

            if (useBidding == true)
            {
                foreach (Condition cond in allConditions)
                {
                    maxHPHand += cond.maxPoints() * 2;
                }
            }

            do
            {

                handsGenerated = copyHandArray(hands);
                Utils.shuffle(unknownCards, random);
                bool turnRandomAux = handsGenerated[(int)unknownPos1].NumCards == 13;

                foreach (Card c in unknownCards)
                {
                    if (turnRandomAux == false)
                    {
                        handsGenerated[(int)unknownPos1].addCard(c);
                        turnRandomAux = handsGenerated[(int)unknownPos1].NumCards == 13;
                    }
                    else
                    {
                        handsGenerated[(int)unknownPos2].addCard(c);
                    }
                }
                int hpActual = 0;

                if (useBidding == true) hpActual = meetConditions(handsGenerated);

                if (hpActual >= hpGenerated)
                {
                    hpMaxGenerated = copyHandArray(handsGenerated);
                    hpGenerated = hpActual;
                }
                tries++;

            } while (tries < MAXNUMTRIES && hpGenerated < maxHPHand && useBidding == true);

            //True genarated hand is stored into handsGenerated
            handsGenerated = hpMaxGenerated;

            return getPBN(Position.S);
        }

        public int meetConditions(Hand[] candidateHand)
        {
            int val = 0;

            foreach (Condition cond in allConditions) 
            {
                // Each condition scores the candidate hands of both hidden seats against the
                // bidding profile assigned to that seat.
                val += (cond.evaluate(candidateHand[(int)unknownPos1], unkPosInfoBidding1) + 
                    cond.evaluate(candidateHand[(int)unknownPos2], unkPosInfoBidding2));
            }
            return val;
        }

        /// <summary>
        /// The opener is the seat before dummy. Each branch handles one seat of this player
        /// relative to the opener and gives the two other seats, in order, the InfoBidding profiles
        /// for their roles; for example, when this player is the opener, its partner gets the
        /// opener's-partner profile and the seat before it gets the declarer's.
        /// </summary>
        public void assignRolesInfo()
        {   // For the moment uses always Permisive hypothesis
            InfoBidding infoBidding = InfoBidding.Instance;
            Position opener = Utils.previousPlayer(dummysPos);
            if (myPos == opener)
            {
                unknownPos1 = Utils.partner(myPos);
                unknownPos2 = Utils.previousPlayer(myPos);
                unkPosInfoBidding1 = infoBidding.openerPartnerInfoBid();
                unkPosInfoBidding2 = infoBidding.declarerInfoBid();
            }
            else if (myPos == Utils.nextPlayer(opener))
            {
                unknownPos1 = Utils.previousPlayer(myPos);
                unknownPos2 = Utils.nextPlayer(myPos);
                unkPosInfoBidding1 = infoBidding.openerInfoBid();
                unkPosInfoBidding2 = infoBidding.openerPartnerInfoBid();
            }
            else if (myPos == Utils.partner(opener))
            {
                unknownPos1 = Utils.nextPlayer(myPos);
                unknownPos2 = Utils.partner(myPos);
                unkPosInfoBidding1 = infoBidding.declarerInfoBid();
                unkPosInfoBidding2 = infoBidding.openerInfoBid();
            }
            else if (myPos == Utils.previousPlayer(opener))
            {
                unknownPos1 = Utils.nextPlayer(myPos);
                unknownPos2 = Utils.previousPlayer(myPos);
                unkPosInfoBidding1 = infoBidding.openerInfoBid();
                unkPosInfoBidding2 = infoBidding.openerPartnerInfoBid();
            }
        }

        public void playCard(Position p, Card c)
        {
            if (p != myPos && p != dummysPos)
            {
                hands[(int)p].addCard(c);   // We know the cards of the unknownCards from playing
            }
            // Every card, including this player's and dummy's, is logged so the generators can
            // take played cards out of their deals.
            playedCards[(int)p].addCard(c);

            // Signals are recorded only for the two hidden seats, into the bidding profile of the
            // seat that played the card.
            if (p == unknownPos1 || p == unknownPos2)
            {
                List<Signalling> s = c.Signal;
                if (s != null)
                {
                    foreach (Signalling sig in s)
                    {
                        if (p == unknownPos1)
                        {
                            // Like and Dislike signals apply to the suit given by
                            // SignallingLikeSuit, not to the suit of the card played.
                            if (sig == Signalling.Like || sig == Signalling.Dislike)
                            {
                                unkPosInfoBidding1.updateSignals(c.SignallingLikeSuit, sig);
                            }
                            else
                            {
                                unkPosInfoBidding1.updateSignals(c.Suit, sig);
                            }
                        }
                        if (p == unknownPos2)
                        {
                            if (sig == Signalling.Like || sig == Signalling.Dislike)
                            {
                                unkPosInfoBidding2.updateSignals(c.SignallingLikeSuit, sig);
                            }
                            else
                            {
                                unkPosInfoBidding2.updateSignals(c.Suit, sig);
                            }
                        }
                    }
                }
            }
            // Runs before the played card is removed from unknownCards; Remove simply returns
            // false when the card is not in the list.
            checkKnowledgeAboutCards(p, c);
            unknownCards.Remove(c);
        }

        public void setOpeningLead(Position p, Card c)
        {
            // A lead from either hidden seat is stored on that seat's bidding profile; other seats
            // are ignored.
            if (p == unknownPos1) unkPosInfoBidding1.OpeningLead = c;
            if (p == unknownPos2) unkPosInfoBidding2.OpeningLead = c;
        }

        public void checkKnowledgeAboutCards(Position p, Card c)
        {
            // A finished trick is replaced by a new one with the same trump before the card is
            // added.
            if (actualTrick.Complete) actualTrick = new Trick(actualTrick.Trump);
            actualTrick.addCard(p, c);
            // Any card not of the trick's selected suit counts, not only a trump. Example: if a
            // hidden seat discards on a heart lead while three hearts are unplaced, those three
            // move into the other hidden seat's hand.
            if (p != dummysPos && p != myPos && hasRuff(p, c))
            {//if p plays ruff we know there were no more cards in the suit in p hand
                List<Card> ls = unknownCards.FindAll(x => x.Suit == actualTrick.selectedSuit());

                if (ls.Count != 0)
                {
                    unknownCards.RemoveAll(x => x.Suit == actualTrick.selectedSuit());
                    foreach (Card aux in ls)
                    {
                        hands[(int)otherUnknownPlayer(p)].addCard(aux);
                    }
                }
            }
        }

        private Position otherUnknownPlayer(Position p)
        {
            if (p == dummysPos || p == myPos) throw new Exception("No es una posición desconocida");

            // Returns whichever hidden seat p is not.
            return (p == unknownPos1 ? unknownPos2 : unknownPos1);
        }

        /// <summary>
        /// Internal method to know when a player plays a ruff
        /// </summary>
        private bool hasRuff(Position p, Card c)
        {
            return !(actualTrick.selectedSuit() == c.Suit);
            
        }

        public Card getSignaldCard()
        {
            return null;
        }

        public Card getBestCard()
        {
            return null;
        }

        private Hand[] copyHandArray(Hand[] handArray)
        {
            // Fills a new array with each entry's copyHand result. The generators add unknown
            // cards to this array, so the additions go to the copies, provided copyHand returns
            // separate hands, and not to the known hands.
            Hand[] siutOut = new Hand[handArray.Length];
            for (int i = 0; i < handArray.Length; i++)
            {
                siutOut[i] = handArray[i].copyHand();
            }
            return siutOut;
        }
        public string getPBN(Position dealer)
        {
            Dictionary<Position, List<Card>> hand = new Dictionary<Position, List<Card>>();

            for (int i = 0; i < 4; i++)
            {
                // Removes played cards from handsGenerated itself, so the stored deal is changed,
                // not just the output.
                handsGenerated[i].difference(playedCards[i]);
                hand.Add((Position)i, handsGenerated[i].toListCards());
            }
            return Utils.DictionaryToPBN(hand, dealer);
        }
       
        /// <summary>
        /// Lists handsGenerated as it stands, without removing played cards.
        /// </summary>
        public string getCompletePBN(Position dealer)
        {
            Dictionary<Position, List<Card>> hand = new Dictionary<Position, List<Card>>();

            for (int i = 0; i < 4; i++)
            {
                hand.Add((Position)i, handsGenerated[i].toListCards());
            }
            return Utils.DictionaryToPBN(hand, dealer);
        }
    }
}
