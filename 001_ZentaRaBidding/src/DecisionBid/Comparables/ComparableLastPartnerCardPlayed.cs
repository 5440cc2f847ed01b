/*
 * Matches when the partner's last bid card has the same getName() text as the configured BidCard.
 * The card comes from the constructor or from the "bidcard" XML attribute in generate. With no
 * partner bid, evaluate returns false.
 */
using System;

using ZentaRa.Bidding.ExtendedModel;
using ZentaRa.Utilities;

using System.Xml.Linq;

namespace ZentaRa.Bidding.DecisionBid.Comparables {
    /// <summary>
    /// Checks if the the last card played by the partner is the card given by the constructor.
    /// </summary>
    public class ComparableLastPartnerCardPlayed : ComparableAbstract, Comparable {
        /// <summary>
        /// Null after the parameterless constructor until generate runs.
        /// </summary>
        private BidCard bidcard;

        public ComparableLastPartnerCardPlayed(BidCard bidcard) : this() {
            this.bidcard = bidcard;
        }

        public ComparableLastPartnerCardPlayed() {
        }
             
        public bool evaluate(BidKnowledge bidKnowledge) {
            BidKnowledge bk = bidKnowledge;

            if (bk.LastBidCardPartner == null)
                return false;

            // Compares by name text, so two separate BidCard instances for the same bid still
            // match.
            if (bk.LastBidCardPartner.getName().Equals(bidcard.getName()))
                return true;
            else 
                return false;
        }

        public Comparable generate(XElement xmlnode) {
            XElement param = xmlnode.Element("parameters");
            // Builds the card from its text form and replaces any card set earlier, then returns
            // this instance.
            bidcard = new BidCard(param.Attribute("bidcard").Value);
            return this;
        }

        public override string ToString() {
            String s = "LastPartnerCardPlayed -> " + bidcard.ToString();

            return s;
        }

        public override bool isVisibleForAll() {
            return true;
        }    
    }
}
