/*
 * Rule condition that passes when the suit of the partner's first bid card equals a configured
 * BidSuit, parsed from the bidsuit XML attribute through Utils.stringToBidSuit. It fails when the
 * partner has no first bid card. Like the first-card condition, it overrides isVisibleForAll to
 * return true.
 */
using System;
using ZentaRa.Bidding.DecisionBid;
using ZentaRa.Model;
using ZentaRa.Bidding.ExtendedModel;
using System.Xml.Linq;
using ZentaRa.Utilities;

namespace ZentaRa.Bidding.DecisionBid.Comparables
{
    public class ComparablePartnerFirstSuitPlayed : ComparableAbstract, Comparable
    {
        private BidSuit suit;

        public ComparablePartnerFirstSuitPlayed(BidSuit suit)
            : this()
        {
            this.suit = suit;
        }

        public ComparablePartnerFirstSuitPlayed()
        {
        }

        public Boolean evaluate(BidKnowledge bidKnowledge)
        {
            // The null check must come first because the next test reads BidSuit from the
            // partner's first bid card.
            if (bidKnowledge.FirstBidCardPartner == null)
            {
                return false;
            }

            if (bidKnowledge.FirstBidCardPartner.BidSuit == this.suit)
            {
                return true;
            }
            return false;
        }

        public Comparable generate(XElement xmlnode)
        {
            XElement parameter = xmlnode.Element("parameters");
            this.suit = Utils.stringToBidSuit(parameter.Attribute("bidsuit").Value);
            return this;
        }


        public override string ToString()
        {
            String generalDescriptionn = "First Suit Partner -> " + this.suit.ToString();

            return generalDescriptionn;
        }


        public override Boolean isVisibleForAll()
        {
            return true;
        }
    }
}
