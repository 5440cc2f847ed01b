/*
 * Raises the pair honor-point promise on a merged card using the two players' individual promises.
 * It does nothing when there is no partner card.
 */
using ZentaRa.Bidding.ExtendedModel;
using System;
using System.Linq;
using ZentaRa.Model;

namespace ZentaRa.Bidding
{
  public class MergeableHPTeam : Mergeable
  {
    public void mergeCardAttributes(BidCard mergedCard, BidCard infoPartner, BidSuit fittedSuit)
    {
      Range otherPartner = new Range(0, 40);
      Range oldHonorPointsPairPromised = mergedCard.HonorPointsPairPromised;

      if (infoPartner != null)
      {
        // The pair minimum is the sum of both minima, e.g. 12 and 8 give 20.
        // oldHonorPointsPairPromised is the same object as the card's range, so the upper bound
        // passed is its current Max.
        otherPartner.Min = mergedCard.HonorPointsPromised.Min + infoPartner.HonorPointsPromised.Min;
        otherPartner.Max = mergedCard.HonorPointsPromised.Max + infoPartner.HonorPointsPromised.Max;
        otherPartner.limitRange(0, 40);

        mergedCard.HonorPointsPairPromised.limitRange(otherPartner.Min, oldHonorPointsPairPromised.Max);
      }
    }
  }
}
