/*
 * Matches when the last bid made by the left-hand opponent has the same name as a configured bid
 * card. That card is set by the constructor or by generate, from the "bidcard" attribute of the
 * parameters element. When that opponent has made no bid, the match simply fails. isVisibleForAll
 * returns true.
 */
using ZentaRa.Bidding.ExtendedModel;
using ZentaRa.Utilities;
using System.Xml.Linq;

namespace ZentaRa.Bidding.DecisionBid.Comparables
{
    /// <summary>
    /// Comparable of the last card to left opponent
    /// </summary>
    public class ComparableLastCardOponentLeft : ComparableAbstract, Comparable
    {
        /// <summary>
        /// Target bid, compared by name only.
        /// </summary>
        private BidCard bidcard;

        public ComparableLastCardOponentLeft(BidCard bidcard)
            : this()
        {
            this.bidcard = bidcard;
        }

        public ComparableLastCardOponentLeft()
        {
        }

        /// <summary>
        /// Apply funcion comparable to bid passed as a parameter
        /// </summary>
        /// <param name="bidKnowledge"></param>
        /// <returns>true or false when the funxion comparable suceds</returns>
        public bool evaluate(BidKnowledge bidKnowledge)
        {
            // A null last bid for this seat is treated as no match instead of being dereferenced.
            if (bidKnowledge.getLasBidCardOponent(Model.RelativePosition.Left) == null)
            {
                return false;
            }
            if (bidKnowledge.getLasBidCardOponent(Model.RelativePosition.Left).getName().Equals(bidcard.getName()))
            {
                return true;
            }
            return false;
        }

        #region Implemented for Comparable interface

        public Comparable generate(XElement xmlnode)
        {
            XElement xmlparams = xmlnode.Element("parameters");
            // Builds the target from its text form; a missing parameters element or attribute
            // throws here.
            bidcard = new BidCard(xmlparams.Attribute("bidcard").Value);
            return this;
        }

        public override string ToString()
        {
            string result = "LastCardOponentLeft -> " + bidcard;
            return result;
        }

        public override bool isVisibleForAll()
        {
            return true;
        }

        #endregion
    }
}
