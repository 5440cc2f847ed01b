/*
 * Tests whether the suit of the bidder's own most recent call equals a configured BidSuit, which
 * generate loads from the bidsuit attribute through Utils.stringToBidSuit.
 */
using ZentaRa.Bidding.ExtendedModel;
using ZentaRa.Model;
using ZentaRa.Utilities;
using System;
using System.Xml.Linq;

namespace ZentaRa.Bidding.DecisionBid.Comparables
{
    public class ComparableLastSuitMe : ComparableAbstract, Comparable
    {
        
        private BidSuit suit;

        public ComparableLastSuitMe(BidSuit suit)
            : this()
        {
            this.suit = suit;
        }

        public ComparableLastSuitMe()
            : base()
        {
        }


        


        public bool evaluate(BidKnowledge bidKnowledge)
        {
        
            // With no call yet there is no suit to compare, so the test fails.
            if(bidKnowledge.LastBidCardMe==null){
                return false;
            }
            // Calls flagged IsSpecial are rejected before BidSuit is read, so the stored suit is
            // only ever matched against non-special calls.
            if(bidKnowledge.LastBidCardMe.IsSpecial){
                return false;
            }
            
            if(bidKnowledge.LastBidCardMe.BidSuit == suit)
            {
                return true;
            }
            return false;
            
        }

        public Comparable generate(XElement xmlnode)
        {
            XElement parameters = xmlnode.Element("parameters");
            suit = Utils.stringToBidSuit(parameters.Attribute("bidsuit").Value);

            return this;
        }

        public override String ToString()
        {
            String toReturn = "LastSuitOponentLeft -> "+suit;
            return toReturn;
        }

        public override bool isVisibleForAll()
        {
            return true;

        }

    }
}
