/*
 * Matches when the partner's last bid card is a normal bid whose BidSuit is one of a configured
 * list of suits. The list comes from the constructor or from the "bidsuit" attribute parsed by
 * Utils.stringToBidSuitList in generate.
 */
using System;
using System.Collections.Generic;

using ZentaRa.Bidding.ExtendedModel;
using ZentaRa.Model;
using ZentaRa.Utilities;

using System.Xml.Linq;

namespace ZentaRa.Bidding.DecisionBid.Comparables {
    /// <summary>
    /// Checks if the suit of the last card played by the partner is included
    /// in the list of suits given in the constructor.
    /// </summary>
    public class ComparableLastPartnerSuitPlayed : ComparableAbstract, Comparable {
        private List<BidSuit> suits;

        public ComparableLastPartnerSuitPlayed(List<BidSuit> suits) : this() {
            this.suits = suits;
        }

        public ComparableLastPartnerSuitPlayed() {
        }
             
        public bool evaluate(BidKnowledge bidKnowledge) {
            BidKnowledge bk = bidKnowledge;

            // Special cards are rejected before the suit test, just like a missing partner bid.
            if (bk.LastBidCardPartner == null || bk.LastBidCardPartner.IsSpecial)
                return false;

            // Returns on the first matching suit; an empty list never matches.
            foreach (BidSuit suit in suits) {
                if (bk.LastBidCardPartner.BidSuit == suit) 
                    return true;
            }

            return false;
        }
        
        public Comparable generate(XElement xmlnode) {
            XElement param = xmlnode.Element("parameters");
            suits = Utils.stringToBidSuitList(param.Attribute("bidsuit").Value);

            return this;
        }

        public override string ToString() {
            // Uses List.ToString, which prints the type name rather than the suits.
            string s = "Last Partner Suit -> " + suits.ToString();

            return s;
        }

        public override bool isVisibleForAll() {
            return true;
        }
    }
}
