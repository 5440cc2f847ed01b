/*
 * Contract for scoring a hand against a player's bid information, with a ceiling.
 */
using ZentaRa.Model;

namespace ZentaRa.Play
{
    public interface Condition
    {
        int evaluate(Hand handToEvaluate, InfoPlayerBid playerInfo);

        int maxPoints();
    }
}
