/*
 * Scores how well a hand agrees with the attitude signals a player showed. evaluate walks every
 * Suit value and, for each Like or Dislike signal, asks like whether the hand would really want
 * that suit. A suit is wanted for honours backed by enough length, or, in a trump contract, for a
 * short suit no longer than dummy's with trumps left. Matching signals and suits with no attitude
 * signal each add a point, and a player with no signals at all gets maxPoints. The dummy's hand
 * and trump are fixed at construction and are read only by the shortness test.
 */
using ZentaRa.Model;
using System;
using System.Collections.Generic;
using System.Linq;

namespace ZentaRa.Play
{
    public class ConditionAttitude : Condition
    {
        /// <summary>
        /// Dummy's hand, read only to compare suit lengths in likeThisSuitDoubleton.
        /// </summary>
        private Hand dummysHand;
        /// <summary>
        /// Contract strain; NT turns the shortness test off.
        /// </summary>
        private BidSuit trump;

        public ConditionAttitude(Hand dummysHand, BidSuit trump)
        {
            this.dummysHand = dummysHand;
            this.trump = trump;
        }

        public int evaluate(Hand handToEvaluate, InfoPlayerBid playerInfo)
        {
            // An empty signal map leaves nothing to contradict, so the hand gets the full 4.
            if (playerInfo.Signals.Count != 0)
            {
                int counter = 0;
                foreach (Suit suit in Enum.GetValues(typeof(Suit)))
                {
                    // isSet turns true for any Like or Dislike signal in the suit, matched or not,
                    // so a suit whose signals hold neither still scores 1 below.
                    bool isSet = false;
                    if (playerInfo.Signals.ContainsKey(suit) && playerInfo.Signals[suit].Count != 0)
                    {
                        foreach (Signalling s in playerInfo.Signals[suit])
                        {
                            if (s == Signalling.Like || s == Signalling.Dislike)
                            {
                                // Each Like or Dislike adds at most one point: a Like scores when
                                // like is true, a Dislike when it is false. Several attitude
                                // signals in one suit can add more than one.
                                if (s == Signalling.Like && like(suit, handToEvaluate))
                                {
                                    counter++;
                                    isSet = true;
                                }
                                else
                                {
                                    isSet = true;
                                }
                                if (s == Signalling.Dislike && !like(suit, handToEvaluate))
                                {
                                    counter++;
                                    isSet = true;
                                }
                                else
                                {
                                    isSet = true;
                                }
                            }
                        }
                    }
                    if (!isSet)
                    {
                        counter++;
                    }
                }
                return counter;
            }
            return maxPoints();
        }

        /// <summary>
        /// A suit is liked when either test holds.
        /// </summary>
        private bool like(Suit s, Hand handToEvaluate)
        {
            return likeThisSuitHonors(s, handToEvaluate) || likeThisSuitDoubleton(s, handToEvaluate);
        }

        private bool likeThisSuitHonors(Suit s, Hand handToEvaluate)
        {
            // The first card above 10, in the order toListCardsSuit returns, decides: the suit
            // needs more than 14 minus its value cards. A 13 needs at least 2 cards, a 12 at least
            // 3, an 11 at least 4, and a 14 any length. With no card above 10 the suit is not
            // liked.
            List<Card> cardsInSuit = handToEvaluate.toListCardsSuit(((int)s));
            foreach (Card i in cardsInSuit)
            {
                if (i.Value > 10)
                {
                    return cardsInSuit.Count > (14 - i.Value);
                }
            }

            return false;
        }

        private bool likeThisSuitDoubleton(Suit s, Hand handToEvaluate)
        {
            // In NT there is no trump suit, so shortness never counts.
            if (trump == BidSuit.NT)
            {
                return false;
            }
            Suit trumpSuit = ZentaRa.Utilities.Utils.bidSuitToSuit(trump);
            // Liked when the hand holds at most 2 cards in the suit, no more than dummy holds
            // there, and at least one trump; 2 cards against dummy's 3 with one trump gives true.
            return handToEvaluate.toListCardsSuit((int)s).Count <= 2 &&
                    handToEvaluate.toListCardsSuit((int)s).Count <= dummysHand.toListCardsSuit((int)s).Count && 
                    handToEvaluate.toListCardsSuit((int)trumpSuit).Count > 0;
        }

        /// <summary>
        /// Ceiling returned for a player with no signals.
        /// </summary>
        public int maxPoints()
        {
            return 4;
        }
    }
}
