/*
 * Copies the per-suit pair card counts promised on a bid card into the player's
 * NumSuitCardsPairPromised, one suit at a time. The group step and the consistency check do
 * nothing and return false.
 */
using ZentaRa.Bidding.ExtendedModel;
using ZentaRa.Model;
using System.Collections.Generic;

namespace ZentaRa.Bidding
{
  public class DeduceNumSuitCardsTeam : IDeduce
  {
    public void deduceIndividual(BidKnowledge bk, BidCard infoPlayer, KnowledgeAboutPlayer kap, Position kapp)
    {
      // Iterates the card's suit keys, so kap must already hold a Range for each of them or the
      // indexer throws.
      foreach (Suit suit in infoPlayer.NumSuitCardsPairPromised.Keys)
      {
        kap.NumSuitCardsPairPromised[suit].Min = infoPlayer.NumSuitCardsPairPromised[suit].Min;
        kap.NumSuitCardsPairPromised[suit].Max = infoPlayer.NumSuitCardsPairPromised[suit].Max;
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
