/*
 * Declares deduction over a BidKnowledge: one step updates a single player's KnowledgeAboutPlayer
 * from a bid card, one uses the seats' last bids, one checks the seats' knowledge for
 * incongruence.
 */
using System;
using System.Collections.Generic;
using ZentaRa.Model;
using ZentaRa.Bidding.ExtendedModel;

namespace ZentaRa.Bidding
{
    public interface IDeduce
    {
        void deduceIndividual(BidKnowledge bk, BidCard infoPlayer, KnowledgeAboutPlayer kap, Position kapp);
        Boolean deduceGroup(BidKnowledge bk, 
            Dictionary<Position, BidCard> lastBidCards, Dictionary<Position, KnowledgeAboutPlayer> KAPs, Position active);
        Boolean checkIncongruence(Dictionary<Position, KnowledgeAboutPlayer> KAPs);        
    }
}
