/*
 * Scores how well a hand fits the conventions its opening lead could have shown. For each signal
 * recorded against the player, evaluate runs the matching check on the opening lead card or on a
 * named suit. It keeps the highest points among the checks that pass, from 1 for second or third
 * best up to 3 for a singleton or doubleton. The contract, fixed at construction, only changes how
 * long a sequence must be. Unlike the attitude and count conditions, a player with no signals
 * scores 0 here, not maxPoints.
 */
using ZentaRa.Bidding.ExtendedModel;
using ZentaRa.Model;
using System;
using System.Collections.Generic;
using ZentaRa.Utilities;

namespace ZentaRa.Play
{
    public class ConditionOpener : Condition
    {
        /// <summary>
        /// Read only in checkSequence, to tell NT from a suit contract.
        /// </summary>
        private Contract contract;

        /// <summary>
        /// Points for each passing check. The largest, 3, equals maxPoints, so evaluate never
        /// returns more than 3.
        /// </summary>
        private const int SEQUENCE_POINTS = 2;
        private const int SECOND_BEST_POINTS = 1;
        private const int THIRD_BEST_POINTS = 1;
        private const int FOURTH_BEST_POINTS = 2;
        private const int FIFTH_BEST_POINTS = 2;
        private const int SINGLETON_POINTS = 3;
        private const int DOUBLETON_POINTS = 3;

        public ConditionOpener(Contract contract)
        {
            this.contract = contract;
        }

        public int evaluate(Hand handToEvaluate, InfoPlayerBid playerInfo)
        {
            // The counter starts at 0. Each matching case raises it to the case's points, so the
            // best matching case gives the score.
            int counter = 0;
            // With no signals the loop is skipped and 0 is returned.
            if (playerInfo.Signals.Count != 0)
            {
                // The suit key only chooses which signal lists are read. The checks look at the
                // opening lead or a named suit, so the same signal under two suits runs the same
                // check twice, and because counter keeps a maximum the second run adds nothing.
                foreach (Suit suit in Enum.GetValues(typeof(Suit)))
                {
                        if (playerInfo.Signals.ContainsKey(suit) && playerInfo.Signals[suit].Count != 0)
                        {
                            foreach (Signalling s in playerInfo.Signals[suit])
                            {
                                switch (s)
                                {
                                    case Signalling.Sequence:
                                        // A passing sequence gives 2; if a singleton check also
                                        // passes, counter ends at 3 whatever order the signals
                                        // come in.
                                        if (checkSequence(handToEvaluate, playerInfo.OpeningLead))
                                        {
                                            counter = counter < SEQUENCE_POINTS ? SEQUENCE_POINTS : counter;
                                        }
                                        break;
                                    case Signalling.SecondBest:
                                        // Second best means exactly one card counted past the lead
                                        // in checkNBest.
                                        if (checkNBest(handToEvaluate, playerInfo.OpeningLead, 2))
                                        {
                                            counter = counter < SECOND_BEST_POINTS ? SECOND_BEST_POINTS : counter;
                                        }
                                        break;
                                    case Signalling.ThirdBest:
                                        if (checkNBest(handToEvaluate, playerInfo.OpeningLead, 3))
                                        {
                                            counter = counter < THIRD_BEST_POINTS ? THIRD_BEST_POINTS : counter;
                                        }
                                        break;
                                    case Signalling.FourthBest:
                                        if (checkNBest(handToEvaluate, playerInfo.OpeningLead, 4))
                                        {
                                            counter = counter < FOURTH_BEST_POINTS ? FOURTH_BEST_POINTS : counter;
                                        }
                                        break;
                                    case Signalling.FifthBest:
                                        if (checkNBest(handToEvaluate, playerInfo.OpeningLead, 5))
                                        {
                                            counter = counter < FIFTH_BEST_POINTS ? FIFTH_BEST_POINTS : counter;
                                        }
                                        break;
                                    case Signalling.Singleton:
                                        // Singleton and Doubleton test the suit of the opening
                                        // lead; the S, H, D and C variants test that fixed suit,
                                        // whatever was led.
                                        if (checkSingleton(handToEvaluate, playerInfo.OpeningLead.Suit))
                                        {
                                            counter = counter < SINGLETON_POINTS ? SINGLETON_POINTS : counter;
                                        }
                                        break;
                                    case Signalling.SingletonS:
                                        if (checkSingleton(handToEvaluate, Suit.S))
                                        {
                                            counter = counter < SINGLETON_POINTS ? SINGLETON_POINTS : counter;
                                        }
                                        break;
                                    case Signalling.SingletonH:
                                        if (checkSingleton(handToEvaluate, Suit.H))
                                        {
                                            counter = counter < SINGLETON_POINTS ? SINGLETON_POINTS : counter;
                                        }
                                        break;
                                    case Signalling.SingletonD:
                                        if (checkSingleton(handToEvaluate, Suit.D))
                                        {
                                            counter = counter < SINGLETON_POINTS ? SINGLETON_POINTS : counter;
                                        }
                                        break;
                                    case Signalling.SingletonC:
                                        if (checkSingleton(handToEvaluate, Suit.C))
                                        {
                                            counter = counter < SINGLETON_POINTS ? SINGLETON_POINTS : counter;
                                        }
                                        break;
                                    case Signalling.Doubleton:
                                        if (checkDoubleton(handToEvaluate, playerInfo.OpeningLead.Suit))
                                        {
                                            counter = counter < DOUBLETON_POINTS ? DOUBLETON_POINTS : counter;
                                        }
                                        break;
                                    // Other signals, such as attitude or count ones, add nothing
                                    // here.
                                    default:
                                        break;
                                }
                            }
                        }
                }
            }
            return counter;
        }

        /// <summary>
        /// True when the hand holds the card just below the lead in its suit, and in NT also the
        /// one below that. A lead of value 12 needs an 11 in a suit contract, and both an 11 and a
        /// 10 in NT.
        /// </summary>
        public bool checkSequence(Hand handToEvaluate, Card openingCard)
        {
            List<Card> cardsInSuit = handToEvaluate.toListCardsSuit(((int)openingCard.Suit));
            if (contract.getSuit() == BidSuit.NT)
            {
                return cardsInSuit.Exists(x => x.Value == openingCard.Value - 1) && cardsInSuit.Exists(x => x.Value == openingCard.Value - 2);
            }
            return cardsInSuit.Exists(x => x.Value == openingCard.Value - 1);
        }

        public bool checkNBest(Hand handToEvaluate, Card openingCard, int cardPos)
        {
            List<Card> cardsInSuit = handToEvaluate.toListCardsSuit(((int)openingCard.Suit));
            // besti counts cards from the end of the list until one with the lead's value is met,
            // and the check passes when exactly cardPos - 1 cards were counted. With five cards
            // and the lead at index 1, besti is 3, which passes for cardPos 4. If no card has the
            // lead's value, besti ends at the suit length.
            int besti = 0;
            for (int i = cardsInSuit.Count - 1; i >= 0; i--)
            {
                if (openingCard.Value == cardsInSuit[i].Value)
                {
                    break;
                }
                besti++;
            }
            return besti == cardPos - 1;
        }

        /// <summary>
        /// Exactly one card in the suit; a void does not count.
        /// </summary>
        public bool checkSingleton(Hand handToEvaluate, Suit suit)
        {
            return handToEvaluate.toListCardsSuit((int)suit).Count == 1;
        }

        /// <summary>
        /// Exactly two cards in the opening lead's suit.
        /// </summary>
        public bool checkDoubleton(Hand handToEvaluate, Suit openingSuit)
        {
            return handToEvaluate.toListCardsSuit((int)openingSuit).Count == 2;
        }

        /// <summary>
        /// Equals the largest point constant.
        /// </summary>
        public int maxPoints()
        {
            return 3;
        }
    }
}
