/*
 * Declares merging a partner's bid card attributes into a merged card, given a fitted suit.
 */
using ZentaRa.Bidding.ExtendedModel;
using ZentaRa.Model;

namespace ZentaRa.Bidding
{
    public interface Mergeable
    {
        void mergeCardAttributes(BidCard mergedCard, 
            BidCard infoPartner, BidSuit fittedSuit);
    }
}
