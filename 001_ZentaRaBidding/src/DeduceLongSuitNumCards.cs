/*
 * Copies the promised length of the long suit from a bid card into the player's LongSuitNumCards
 * range. The value is not limited to 0..13 and is not intersected with what was known before. The
 * other steps return false.
 */
using ZentaRa.Bidding.ExtendedModel;
using ZentaRa.Model;
using System.Collections.Generic;

namespace ZentaRa.Bidding
{
  public class DeduceLongSuitNumCards : IDeduce
  {
    public void deduceIndividual(BidKnowledge bk, BidCard infoPlayer, KnowledgeAboutPlayer kap, Position kapp)
    {
      kap.LongSuitNumCards.Min = infoPlayer.LongSuitNumCardsPromised.Min;
      kap.LongSuitNumCards.Max = infoPlayer.LongSuitNumCardsPromised.Max;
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
