/*
 * Sets a player's IsForcing flag in the knowledge bk holds about that player. deduceIndividual
 * takes the last call of the player's partnership and of the other side, as seen from bk. It marks
 * the player forced when that partnership's call forces, or a game force is pending short of game,
 * and the other side has just passed. The group and incongruence hooks return false.
 */
using ZentaRa.Bidding.ExtendedModel;
using ZentaRa.Model;
using ZentaRa.Utilities;
using System;
using System.Collections.Generic;

namespace ZentaRa.Bidding
{
    public class DeduceForcing : IDeduce
    {
        public DeduceForcing()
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

            if (Utils.isTeam(kap.Position, bk.Position))
            {
                lastCardOponents = bk.LastBidCardOponent;
            }
            else
            {
                lastCardOponents = bk.lastBidCardTeam();
            }
            
            // The active player is never marked forced, whatever the calls.
            if (kap.Position == active)
            {
                kap.IsForcing = false;
            }
            else
            {
                // Example: the partnership card is not Forcing, but kap.IsForcingGame is set,
                // bk.isPlayingGame() is false and the other side's card is named PASS, so the flag
                // becomes true. Any non-PASS call, or no call from the other side, clears it.
                if ((lastCardOwnPair != null
                    && (lastCardOwnPair.Forcing || (kap.IsForcingGame && !bk.isPlayingGame())))
                    && lastCardOponents != null && lastCardOponents.getName().Equals("PASS"))
                {
                    kap.IsForcing = true;

                }
                else
                {
                    kap.IsForcing = false;
                }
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
