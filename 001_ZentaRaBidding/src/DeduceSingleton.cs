/*
 * Sets the player's IsSingleton value from the bid card, overwriting any earlier value.
 * deduceGroup and checkIncongruence do nothing and return false.
 */
using ZentaRa.Bidding.ExtendedModel;
using System.Collections.Generic;
using ZentaRa.Model;

namespace ZentaRa.Bidding
{
  public class DeduceSingleton : IDeduce
  {
    public void deduceIndividual(BidKnowledge bk, BidCard infoPlayer, KnowledgeAboutPlayer kap, Position kapp)
    {
      kap.IsSingleton = infoPlayer.IsSingleton;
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
