/*
 * Copies a bid card's promised total-point range into the player's HdpPromised range. deduceGroup
 * and checkIncongruence do nothing and return false.
 */
using ZentaRa.Bidding.ExtendedModel;
using System.Collections.Generic;
using ZentaRa.Model;

namespace ZentaRa.Bidding
{
  public class DeduceHDP : IDeduce
  {
    public void deduceIndividual(BidKnowledge bk, BidCard infoPlayer, KnowledgeAboutPlayer kap, Position kapp)
    {
      // Both bounds are overwritten rather than intersected, so any earlier HdpPromised knowledge
      // is replaced by the card's promise.
      kap.HdpPromised.Min = infoPlayer.TotalPointsPromised.Min;
      kap.HdpPromised.Max = infoPlayer.TotalPointsPromised.Max;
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
