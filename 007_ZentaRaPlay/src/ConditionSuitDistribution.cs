/*
 * Scores a hand by suit lengths, adding one point for each Suit value whose card count in the hand
 * falls within the player's range for that suit, so the total runs from zero up to the number of
 * Suit values.
 */
using ZentaRa.Model;
using System;
using ZentaRa.Utilities;

namespace ZentaRa.Play
{
    public class ConditionSuitDistribution : Condition
    {
        public ConditionSuitDistribution() { }

        public int evaluate(Hand handToEvaluate, InfoPlayerBid playerInfo)
        {
            int aux = 0;
            foreach (Suit palo in Enum.GetValues(typeof(Suit)))
            {
                aux += (playerInfo.rangeCards(palo).isInRange(handToEvaluate.numCardsInSuit(palo)))?1:0;
            }
            return aux;  
        }

        public int maxPoints()
        {
            return 4;
        }
    }
}
