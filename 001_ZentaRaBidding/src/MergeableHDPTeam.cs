/*
 * Narrows the promised combined points of a partnership on a merged card by adding the two
 * players' promised distribution and honour point ranges; with no partner card nothing changes.
 */
using ZentaRa.Bidding.ExtendedModel;
using ZentaRa.Model;
using System;
using System.Linq;

namespace ZentaRa.Bidding
{
    public class MergeableHDPTeam : Mergeable
    {
        
        
        public MergeableHDPTeam()
        	
        {
            

        }

        public void mergeCardAttributes(BidCard mergedCard, BidCard infoPartner, BidSuit fittedSuit)
        {
            Range teamHdpRange = new Range(0, 40);
            if (infoPartner != null)
            {

                // Example: the merged card has distribution 0 to 2 and honours 12 to 14, and the
                // partner has 1 to 3 and 6 to 9. These give a team range of 19 to 28 before
                // limitRange(0, 40).
                teamHdpRange.Min = mergedCard.DistributionPointsPromised.Min + mergedCard.HonorPointsPromised.Min +
                                    infoPartner.DistributionPointsPromised.Min + infoPartner.HonorPointsPromised.Min;
                teamHdpRange.Max = mergedCard.DistributionPointsPromised.Max + mergedCard.HonorPointsPromised.Max +
                                    infoPartner.DistributionPointsPromised.Max + infoPartner.HonorPointsPromised.Max;
                teamHdpRange.limitRange(0, 40);

                mergedCard.HdpPairPromised.limitRange(teamHdpRange.Min, teamHdpRange.Max);

            }
        }
        
    }
}
