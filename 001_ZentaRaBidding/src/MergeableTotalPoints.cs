/*
 * Bounds a merged card's total-point promise twice. The first bound is the pair HDP promise less
 * the partner's promised minimum. The second is the card's own honor points plus distribution
 * points, plus a bonus for cards beyond eight in the fitted suit.
 */
using ZentaRa.Bidding.ExtendedModel;
using System;
using System.Collections.Generic;
using System.Linq;
using ZentaRa.Model;
using ZentaRa.Utilities;

namespace ZentaRa.Bidding
{
  public class MergeableTotalPoints : Mergeable
  {
    public void mergeCardAttributes(BidCard mergedCard, BidCard infoPartner, BidSuit fittedSuit)
    {
      Range otherPartner = new Range(0, 40);

      if (infoPartner != null)
      {
        // Example: a pair promise of 25..30 and a partner minimum of 13 leave 12..17.
        otherPartner.Min = mergedCard.HdpPairPromised.Min - infoPartner.TotalPointsPromised.Min;
        otherPartner.Max = mergedCard.HdpPairPromised.Max - infoPartner.TotalPointsPromised.Min;
        otherPartner.limitRange(0, 40);

        mergedCard.TotalPointsPromised.limitRange(otherPartner.Min, otherPartner.Max);
      }

      const int exclude = 8;
      int length = 0;
      int lengthPartnerMax = 5;

      // self refers to the same Range object as otherPartner, so the values computed above are
      // replaced here.
      Range self = otherPartner;
      self.Min = mergedCard.HonorPointsPromised.Min + mergedCard.DistributionPointsPromised.Min;
      self.Max = mergedCard.HonorPointsPromised.Max + mergedCard.DistributionPointsPromised.Max;

      // With a suit fit, each card over 8 counts, so 9..11 fitted cards add 1 to the minimum and 3
      // to the maximum.
      if (fittedSuit != BidSuit.NT)
      {
        Range fitted = mergedCard.NumSuitCardsPromised[Utils.bidSuitToSuit(fittedSuit)];
        length = Math.Max(0, fitted.Min - exclude);
        lengthPartnerMax = Math.Max(0, fitted.Max - exclude);
      }
      else
      {
        // For NT only the first Range in NumSuitCardsPromised is read. When its minimum does not
        // exceed 8, length stays 0 and the maximum still gains 5.
        List<Range> others = mergedCard.NumSuitCardsPromised.Values.ToList();
        if (others.First().Min > exclude)
        {
          length = Math.Max(0, others.First().Min - exclude);
          lengthPartnerMax = Math.Min(5, others.First().Max - exclude);
        }        
      }

      self.Min += length;
      self.Max += lengthPartnerMax;
      self.limitRange(0, 40);

      // This final limit uses the limitRange overload that takes a Range.
      mergedCard.TotalPointsPromised.limitRange(self);
    }
  }
}
