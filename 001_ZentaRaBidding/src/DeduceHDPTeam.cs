/*
 * Copies the pair HDP range promised on a bid card into the player's knowledge, replacing what was
 * there. The group step and the consistency check do nothing and return false.
 */
using ZentaRa.Bidding.ExtendedModel;
using System.Collections.Generic;
using ZentaRa.Model;

namespace ZentaRa.Bidding
{
  public class DeduceHDPTeam : IDeduce
  {
    public void deduceIndividual(BidKnowledge bk, BidCard infoPlayer, KnowledgeAboutPlayer kap, Position kapp)
    {
      // Unlike DeduceHP, there is no intersection or clamping, so a wider promise widens the
      // stored range.
      kap.HdpPairPromised.Min = infoPlayer.HdpPairPromised.Min;
      kap.HdpPairPromised.Max = infoPlayer.HdpPairPromised.Max;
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
