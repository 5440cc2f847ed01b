/*
 * Scores a hand against the player's bid information: one point if its HP count falls within the
 * player's HP range, otherwise zero.
 */
using ZentaRa.Model;
using ZentaRa.Utilities;

namespace ZentaRa.Play
{
    public class ConditionHP : Condition
    {
        public ConditionHP()
        {}

        public int evaluate(Hand handToEvaluate, InfoPlayerBid playerInfo)
        {
            return (playerInfo.rangeHP().isInRange(handToEvaluate.numHP())) ? 1 : 0;
        }

        public int maxPoints()
        {
            return 1;
        }
    }
}
