/*
 * Sets the player's IsVoid value from a single bid card, here named lastBidCards, overwriting any
 * earlier value. The group and consistency steps return false.
 */
using ZentaRa.Bidding.ExtendedModel;
using System.Collections.Generic;
using ZentaRa.Model;

namespace ZentaRa.Bidding
{
  public class DeduceVoid : IDeduce
  {
    public void deduceIndividual(BidKnowledge bk, BidCard lastBidCards, KnowledgeAboutPlayer kap, Position kapp)
    {
      kap.IsVoid = lastBidCards.IsVoid;
    }

    public bool deduceGroup(BidKnowledge bk, Dictionary<Position, BidCard> publicInfo, Dictionary<Position, KnowledgeAboutPlayer> KAPs, Position active)
    {
      return false;
    }


    public bool checkIncongruence(Dictionary<Position, KnowledgeAboutPlayer> KAPs)
    {
      return false;
    }
  }
}
