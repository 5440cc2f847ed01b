/*
 * For each suit, limits the merged card's own card-count promise to what the pair promise leaves
 * after the partner's promised minimum. The whole step is skipped when the partner card is null.
 */
using ZentaRa.Bidding.ExtendedModel;
using System;
using System.Linq;
using ZentaRa.Model;
using ZentaRa.Utilities;

namespace ZentaRa.Bidding
{
  public class MergeableNumSuitCards : Mergeable
  {
    public void mergeCardAttributes(BidCard mergedCard, BidCard infoPartner, BidSuit fittedSuit)
    {
      Range otherPartner = new Range(0, 13);

      if (infoPartner != null)
      {
        foreach (Suit suit in Enum.GetValues(typeof(Suit)).Cast<Suit>())
        {
          // One Range object is reused for all suits. Example: a pair promise of 8..10 and a
          // partner minimum of 5 give 3..5 for this player.
          otherPartner.Min = mergedCard.NumSuitCardsPairPromised[suit].Min - infoPartner.NumSuitCardsPromised[suit].Min;
          otherPartner.Max = mergedCard.NumSuitCardsPairPromised[suit].Max - infoPartner.NumSuitCardsPromised[suit].Min;
          otherPartner.limitRange(0, 13);

          mergedCard.NumSuitCardsPromised[suit].limitRange(otherPartner.Min, otherPartner.Max);
        }
      }
    }
  }
}
