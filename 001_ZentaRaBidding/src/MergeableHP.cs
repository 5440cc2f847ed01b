/*
 * Narrows a merged card's own honor-point promise using the pair promise and the partner's known
 * minimum. Without partner information the card is left unchanged.
 */
using ZentaRa.Bidding.ExtendedModel;
using System;
using System.Linq;
using ZentaRa.Model;

namespace ZentaRa.Bidding
{
  public class MergeableHP : Mergeable
  {
    public void mergeCardAttributes(BidCard mergedCard, BidCard infoPartner, BidSuit fittedSuit)
    {
      Range otherPartner = new Range(0, 37);

      if (infoPartner != null)
      {
        // Example: a pair promise of 20..25 and a partner minimum of 12 give 8..13 for this
        // player, after limitRange with 0 and 37.
        otherPartner.Min = mergedCard.HonorPointsPairPromised.Min - infoPartner.HonorPointsPromised.Min;
        otherPartner.Max = mergedCard.HonorPointsPairPromised.Max - infoPartner.HonorPointsPromised.Min;
        otherPartner.limitRange(0, 37);

        mergedCard.HonorPointsPromised.limitRange(otherPartner.Min, otherPartner.Max);
      }
    }
  }
}
