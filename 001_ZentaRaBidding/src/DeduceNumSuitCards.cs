/*
 * Tracks how many cards of each suit every other player can hold. deduceIndividual copies a bid
 * card's per-suit promises and limits them by bk's own counts. deduceGroup then tightens each
 * player's ranges, using the facts that each suit has 13 cards spread over four hands and each
 * hand holds 13 cards, and writes the results back into KAPs. checkIncongruence tests every suit
 * range with 13, and deduceGroup returns its negation.
 */
using ZentaRa.Bidding.ExtendedModel;
using ZentaRa.Model;
using System;
using System.Collections.Generic;
using System.Linq;

namespace ZentaRa.Bidding
{
  public class DeduceNumSuitCards : IDeduce
  {
    public void deduceIndividual(BidKnowledge bk, BidCard infoPlayer, KnowledgeAboutPlayer kap, Position kapp)
    {
      foreach (KeyValuePair<Suit, Range> pair in kap.NumSuitCards)
      {
        pair.Value.Min = infoPlayer.NumSuitCardsPromised[pair.Key].Min;
        pair.Value.Max = infoPlayer.NumSuitCardsPromised[pair.Key].Max;
        // A player can hold at most 13 minus bk's count in that suit, so with 4 in bk the limit
        // passed is 0..9.
        pair.Value.limitRange(0, 13 - bk.NumSuitCards[pair.Key]);
      }
    }

    public bool deduceGroup(BidKnowledge bk, Dictionary<Position, BidCard> lastBidCards, Dictionary<Position, KnowledgeAboutPlayer> KAPs, Position active)
    {
      Dictionary<Position, Range> othersPartner = new Dictionary<Position, Range>();
      Dictionary<Suit, Range> others = new Dictionary<Suit, Range>();


      // Every Position in lastBidCards needs a KAPs entry with every suit key, or the indexers
      // throw. Ranges are updated in place, so later players and suits see the values already
      // narrowed.
      foreach (KeyValuePair<Position, BidCard> info in lastBidCards.Where(x => x.Key != bk.Position))
      {
        foreach (Suit suit in Enum.GetValues(typeof(Suit)).Cast<Suit>())
        {
          othersPartner.Clear();
          others.Clear();

          foreach (KeyValuePair<Position, BidCard> field in lastBidCards.Where(x => x.Key != bk.Position &&
                                                                                  x.Key != info.Key))
          {
            othersPartner.Add(field.Key, new Range(Math.Max(lastBidCards[field.Key].NumSuitCardsPromised[suit].Min, KAPs[field.Key].NumSuitCards[suit].Min),
                                                  Math.Min(lastBidCards[field.Key].NumSuitCardsPromised[suit].Max, KAPs[field.Key].NumSuitCards[suit].Max)));
          }

          foreach (Suit other in Enum.GetValues(typeof(Suit)))
          {
            if (other != suit)
            {
              others.Add(other, new Range(Math.Max(lastBidCards[info.Key].NumSuitCardsPromised[other].Min, KAPs[info.Key].NumSuitCards[other].Min),
                                          Math.Min(lastBidCards[info.Key].NumSuitCardsPromised[other].Max, KAPs[info.Key].NumSuitCards[other].Max)));

            }
          }


          int copyMin = Math.Max(KAPs[info.Key].NumSuitCards[suit].Min, lastBidCards[info.Key].NumSuitCardsPromised[suit].Min);

          // Suit total: bk's cards plus the most the two other hands can hold leave the rest to
          // this player. Example: bk holds 4 and the others at most 3 and 4, giving 13-11=2.
          int lowestMin = 13 - (bk.NumSuitCards[suit] + othersPartner.Select(r => r.Value.Max).Sum());
          
          // Hand total: if this player's other three suits hold at most 4, 4 and 3 cards, at least
          // 2 must be in this suit.
          int highestMin = 13 - others.Select(r => r.Value.Max).Sum();

          KAPs[info.Key].NumSuitCards[suit].Min = Math.Max(copyMin, Math.Max(lowestMin, highestMin));



          // The upper bound repeats the same two sums with the minima instead; the names lowestMin
          // and highestMin are reused for these maxima.
          copyMin = Math.Min(KAPs[info.Key].NumSuitCards[suit].Max, lastBidCards[info.Key].NumSuitCardsPromised[suit].Max);

          lowestMin = 13 - (bk.NumSuitCards[suit] + othersPartner.Select(r => r.Value.Min).Sum());
          
          highestMin = 13 - others.Select(r => r.Value.Min).Sum();

          KAPs[info.Key].NumSuitCards[suit].Max = Math.Min(copyMin, Math.Min(lowestMin, highestMin));
        }
      }
      return !checkIncongruence(KAPs);
    }


    public bool checkIncongruence(Dictionary<Position, KnowledgeAboutPlayer> KAPs)
    {
      foreach (KeyValuePair<Position, KnowledgeAboutPlayer> pair in KAPs)
      {
        foreach (KeyValuePair<Suit, Range> pair2 in pair.Value.NumSuitCards)
        {
          if (pair2.Value.checkIncongruence(13))
          {
            return true;
          }
        }
      }

      return false;
    }
  }
}
