using ZentaRa.Model;
using System;
using System.Xml.Linq;
using ZentaRa.Utilities;

namespace ZentaRa.Bidding.DecisionBid.Comparables
{
    /// <summary>
    /// Evaluates if a suit has been fitted wether it's the suit of the bidder or his partner
    /// </summary>
    public class ComparableIsFittedSuit : ComparableAbstract, Comparable
    {
        private Suit suit;

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="suit">The suit concerned</param>
        public ComparableIsFittedSuit(Suit suit)
            : this()
        {
            this.suit = suit;
        }
        public ComparableIsFittedSuit()
        {
        }
        /// <summary>
        /// False whenever no suit is fitted, even if this condition's suit would otherwise match.
        /// </summary>
        public bool evaluate(ExtendedModel.BidKnowledge bidKnowledge)
        {
            if (bidKnowledge.FittedSuit == BidSuit.NT)
            {
                return false;
            }
            return Utils.bidSuitToSuit(bidKnowledge.FittedSuit) == suit;
        }
        /// <summary>
        /// Generate a Comparable by parsing an XML Element
        /// </summary>
        /// <param name="xmlnode">The XML Element containing the comparable</param>
        /// <returns>The comparable generated</returns>        
        public Comparable generate(XElement xmlnode)
        {
            XElement cmp = xmlnode.Element("parameters");
            // Only the first suit parsed from the attribute is kept; further suits are ignored.
            suit = Utils.stringToSuit(cmp.Attribute("suit").Value)[0];
            return this;
        }

        public override string ToString()
        {
            string res = "IsFittedSuit -> " + suit.ToString();
            return res;

        }

        /// <summary>
        /// Marked visible to all, since the fitted suit is agreed by both partners in the auction.
        /// </summary>
        public override bool isVisibleForAll()
        {
            return true;
        }
    }
}
