using ZentaRa.Bidding.ExtendedModel;
using ZentaRa.Utilities;
using System.Xml.Linq;

namespace ZentaRa.Bidding.DecisionBid.Comparables
{
    /// <summary>
    /// Comparable of the order bid
    /// </summary>
    public class ComparableOrderBid : ComparableAbstract, Comparable
    {
        /// <summary>
        /// Inclusive bounds for how many bids have been made since the opening, counting the
        /// opening as 1.
        /// </summary>
        private int min;
        private int max;

        public ComparableOrderBid(int min, int max)
            : this()
        {
            this.min = min;
            this.max = max;
        }

        public ComparableOrderBid()
        {
        }

        /// <summary>
        /// Apply funcion comparable to bid passed as a parameter
        /// </summary>
        /// <param name="bidKnowledge"></param>
        /// <returns>true or false when the funxion comparable suceds</returns>
        public bool evaluate(BidKnowledge bidKnowledge)
        {
            int order = 1;
            BidCard openBC = bidKnowledge.getOpenBidCard();
            if (openBC == null)
            {
                // With no opening yet, PASS_ORDER_BID stands in for the order.
                order = Utils.PASS_ORDER_BID;
            }
            else
            {
                // Matches the opening by name, so the first bid with that name counts; e.g. 5 bids
                // with the opening at index 1 gives 4.
                order = bidKnowledge.AllPlayedBidCards.Count - bidKnowledge.AllPlayedBidCards.FindIndex(x => x.getName().Equals(openBC.getName()));
            }
            if (order >= min && order <= max)
            {
                return true;
            }
            return false;
        }

        #region Implemented for Comparable interface

        public Comparable generate(XElement xmlnode)
        {
            XElement xmlparams = xmlnode.Element("parameters");
            // Both bounds are required integers; a missing attribute or bad text throws.
            max = int.Parse(xmlparams.Attribute("max").Value);
            min = int.Parse(xmlparams.Attribute("min").Value);
            return this;
        }

        public override string ToString()
        {
            string result = "Order Bid -> (" + min + "," + max + ")";
            return result;
        }

        public override bool isVisibleForAll()
        {
            return true;
        }

        #endregion
    }
}
