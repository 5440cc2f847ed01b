/*
 * Sets a player's IsForcingGame flag once a call from that player's partnership, as seen from bk,
 * carries ForcingGame. deduceIndividual only ever sets the flag to true, so a flag already true is
 * never cleared here. The group and incongruence hooks return false.
 */
using ZentaRa.Bidding.ExtendedModel;
using ZentaRa.Model;
using ZentaRa.Utilities;
using System.Collections.Generic;

namespace ZentaRa.Bidding
{
    public class DeduceForcingGame : IDeduce
    {
        public DeduceForcingGame()
            : base()
        {

        }

        public void deduceIndividual(BidKnowledge bk, BidCard infoPlayer, KnowledgeAboutPlayer kap, Position active)
        {
            BidCard lastCardOwnPair = null;
            BidCard lastCardOponents = null;

            if (Utils.isTeam(kap.Position, bk.Position))
            {
                lastCardOwnPair = bk.LastBidCardMe;
            }
            else if (Utils.relativePosition(bk.Position, kap.Position) == RelativePosition.Rigth)
            {
                lastCardOwnPair = bk.getLasBidCardOponent(RelativePosition.Left);
            }
            else
            {
                lastCardOwnPair = bk.getLasBidCardOponent(RelativePosition.Rigth);
            }

            // For a player on bk's team, the second card is the partner's last call, so both bk's
            // and the partner's calls are checked. For an opponent, the two cards are the two
            // opponent slots.
            if (Utils.isTeam(kap.Position, bk.Position))
            {
                lastCardOponents = bk.LastBidCardPartner;
            }
            else
            {
                lastCardOponents = bk.getLasBidCardOponent(Utils.relativePosition(bk.Position, kap.Position));
            }


            // Either card with ForcingGame is enough; when neither has it, the flag keeps its
            // earlier value.
            if (lastCardOwnPair != null && lastCardOwnPair.ForcingGame)
            {
                kap.IsForcingGame = true;
            }
            else if (lastCardOponents != null && lastCardOponents.ForcingGame)
            {
                kap.IsForcingGame = true;
            }
        }

        public bool deduceGroup(BidKnowledge bk, Dictionary<Position, BidCard> lastBidCards, Dictionary<Position, KnowledgeAboutPlayer> KAPs, Position active)
        {
            return false;


        }

        public bool checkIncongruence(Dictionary<Position, KnowledgeAboutPlayer> KAPs)
        {
            return false;
        }


    }
}
