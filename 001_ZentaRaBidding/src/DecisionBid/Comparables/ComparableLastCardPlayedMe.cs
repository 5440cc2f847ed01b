/*
 * Tests whether the bidder's own most recent call has the same name as a card loaded from the rule
 * XML; a bidder who has not called yet fails.
 */
using ZentaRa.Bidding.ExtendedModel;
using ZentaRa.Model;
using ZentaRa.Utilities;
using System;
using System.Xml.Linq;

namespace ZentaRa.Bidding.DecisionBid.Comparables
{
    public class ComparableLastCardPlayedMe : ComparableAbstract, Comparable
    {
        
        private BidCard bidcard;

        public ComparableLastCardPlayedMe(BidCard bidcard)
            : this()
        {
            this.bidcard = bidcard;
        }

        public ComparableLastCardPlayedMe()
            : base()
        {
        }


        


        public bool evaluate(BidKnowledge bidKnowledge)
        {
        
            if(bidKnowledge.LastBidCardMe==null){
                return false;
            }
            // Names are compared, not BidCard instances, so a card built by generate matches the
            // card recorded in BidKnowledge whenever their names agree.
            if(bidKnowledge.LastBidCardMe.getName().Equals(bidcard.getName()))
            {
                return true;
            }
            return false;
            
        }

        public Comparable generate(XElement xmlnode)
        {
            XElement parameters = xmlnode.Element("parameters");
            // Requires a bidcard attribute; without it this line throws NullReferenceException.
            bidcard = new BidCard(parameters.Attribute("bidcard").Value);

            return this;
        }

        public override String ToString()
        {
            String toReturn = "LastCardPlayeMe -> "+bidcard.ToString();
            return toReturn;
        }

        public override bool isVisibleForAll()
        {
            return true;

        }

    }
}
