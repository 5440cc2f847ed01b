/*
 * Scores how well a hand's suit lengths agree with the Even and Odd count signals a player showed.
 * evaluate walks every Suit value, scoring a point for each signal whose parity matches
 * numCardsInSuit and a point for each suit with no count signal. A player with no signals at all
 * gets maxPoints.
 */
using ZentaRa.Model;
using System;

namespace ZentaRa.Play
{
    public class ConditionCount : Condition
    {

        public ConditionCount()
        {
        }

        public int evaluate(Hand handToEvaluate, InfoPlayerBid playerInfo)
        {
            // No signals leaves nothing to contradict, so the full 4 is returned.
            if (playerInfo.Signals.Count != 0)
            {
                int counter = 0;
                foreach (Suit suit in Enum.GetValues(typeof(Suit)))
                {
                    // Stays false only when the suit has no Even or Odd signal, and such a suit
                    // still scores 1 below.
                    bool isSet = false;
                    if (playerInfo.Signals.ContainsKey(suit) && playerInfo.Signals[suit].Count != 0)
                    {
                        foreach (Signalling s in playerInfo.Signals[suit])
                        {
                            if (s == Signalling.Even || s == Signalling.Odd)
                            {
                                // Each matching Even or Odd signal adds a point when the
                                // parity fits. Any count signal marks the suit as set even when
                                // the parity does not fit, so a mismatch scores 0.
                                if (s == Signalling.Even && handToEvaluate.numCardsInSuit(suit) % 2 == 0)
                                {
                                    counter++;
                                    isSet = true;
                                }
                                else
                                {
                                    isSet = true;
                                }
                                // A suit of 3 cards matches Odd, since 3 % 2 is 1; a void counts
                                // as even.
                                if (s == Signalling.Odd && handToEvaluate.numCardsInSuit(suit) % 2 == 1)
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
        /// Ceiling returned when the player has no signals.
        /// </summary>
        public int maxPoints()
        {
            return 4;
        }
    }
}
