/*
 * Narrows a player's known honor-point range by intersecting it with the range their bid card
 * promises. An inconsistency is reported when any player's HonorPoints range fails the check with
 * 37. deduceGroup does nothing.
 */
using ZentaRa.Bidding.ExtendedModel;
using System;
using System.Collections.Generic;
using System.Linq;
using ZentaRa.Model;
using ZentaRa.Utilities;

namespace ZentaRa.Bidding
{
  public class DeduceHP : IDeduce
  {
    public void deduceIndividual(BidKnowledge bk, BidCard infoPlayer, KnowledgeAboutPlayer kap, Position kapp)
    {
      // Acts only when the promised and known ranges overlap, so a disjoint promise is ignored and
      // does not empty the range. Example: known 6..15 and promised 12..17 give 12..15.
      if (infoPlayer.HonorPointsPromised.Min <= kap.HonorPoints.Max && infoPlayer.HonorPointsPromised.Max >= kap.HonorPoints.Min)
      {
        int copyMin = Math.Max(infoPlayer.HonorPointsPromised.Min, kap.HonorPoints.Min);
        copyMin = Math.Min(copyMin, kap.HonorPoints.Max);
        kap.HonorPoints.Min = copyMin;

        int copyMax = Math.Min(infoPlayer.HonorPointsPromised.Max, kap.HonorPoints.Max);
        copyMax = Math.Max(copyMax, kap.HonorPoints.Min);
        kap.HonorPoints.Max = copyMax;

        kap.HonorPoints.Max = copyMax;
        // The other players share at most the 40 points in the deck minus bk.OwnHonorPoints, so
        // limitRange is called with 0 and that remainder.
        kap.HonorPoints.limitRange(0, 40 - bk.OwnHonorPoints);
      }
    }

    public bool deduceGroup(BidKnowledge bk, Dictionary<Position, BidCard> lastBidCards, Dictionary<Position, KnowledgeAboutPlayer> KAPs, Position active)
    {
      return false;
    }


    public bool checkIncongruence(Dictionary<Position, KnowledgeAboutPlayer> KAPs)
    {
      foreach (KeyValuePair<Position, KnowledgeAboutPlayer> pair in KAPs)
      {
        // Returns at the first player whose range fails the check; an empty dictionary yields
        // false.
        if (pair.Value.HonorPoints.checkIncongruence(37))
        {
          return true;
        }
      }

      return false;
    }
  }
}
