/*
 * Rule condition that passes when the partner's first bid card has the same name as a configured
 * BidCard, built from the bidcard XML attribute. It fails whenever the partner has no first bid
 * card yet. It also overrides isVisibleForAll to return true.
 */
using System;
using ZentaRa.Bidding.DecisionBid;
using ZentaRa.Model;
using ZentaRa.Bidding.ExtendedModel;
using System.Xml.Linq;
using ZentaRa.Utilities;

namespace ZentaRa.Bidding.DecisionBid.Comparables
{
    public class ComparablePartnerFirstCardPlayed : ComparableAbstract, Comparable
    {
        private BidCard bidcard;

        public ComparablePartnerFirstCardPlayed(BidCard bidcard)
            : this()
        {
            this.bidcard = bidcard;
        }

        public ComparablePartnerFirstCardPlayed()
        {
        }

        public Boolean evaluate(BidKnowledge bidKnowledge)
        {
            if (bidKnowledge.FirstBidCardPartner == null)
            {
                return false;
            }

            // Matching is by getName() text equality rather than object identity, so a separately
            // built BidCard with the same name matches.
            if (bidKnowledge.FirstBidCardPartner.getName().Equals(bidcard.getName()))
            {
                return true;
            }
            return false;
        }

        public Comparable generate(XElement xmlnode)
        {
            XElement parameter = xmlnode.Element("parameters");
            this.bidcard = new BidCard(parameter.Attribute("bidcard").Value);
            return this;
        }


        public override string ToString()
        {
            String generalDescriptionn = "BidCard -> " + this.bidcard.ToString();

            return generalDescriptionn;
        }


        public override Boolean isVisibleForAll()
        {
            return true;
        }
    }
}
