/*
 * Copies a bid card's promised pair honor-point range into the player's HonorPointsPairPromised,
 * overwriting both bounds. Nothing is deduced across players, and no inconsistency is ever
 * reported.
 */
using ZentaRa.Bidding.ExtendedModel;
using System.Collections.Generic;
using ZentaRa.Model;

namespace ZentaRa.Bidding
{
  public class DeduceHPTeam : IDeduce
  {
    public void deduceIndividual(BidKnowledge bk, BidCard infoPlayer, KnowledgeAboutPlayer kap, Position kapp)
    {
      // Min is written before Max with no ordering check, so the stored range is exactly the
      // card's range.
      kap.HonorPointsPairPromised.Min = infoPlayer.HonorPointsPairPromised.Min;
      kap.HonorPointsPairPromised.Max = infoPlayer.HonorPointsPairPromised.Max;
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
