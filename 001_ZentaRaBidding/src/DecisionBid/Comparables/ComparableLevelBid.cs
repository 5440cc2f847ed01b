using ZentaRa.Bidding.ExtendedModel;
using ZentaRa.Utilities;
using System.Xml.Linq;

namespace ZentaRa.Bidding.DecisionBid.Comparables
{
    /// <summary>
    /// Comparable of the level of bid
    /// </summary>
    public class ComparableLevelBid : ComparableAbstract, Comparable
    {
        /// <summary>
        /// Inclusive level bounds for the latest non-special bid.
        /// </summary>
        private int min;
        private int max;

        public ComparableLevelBid(int min, int max)
            : this()
        {
            this.min = min;
            this.max = max;
        }

        public ComparableLevelBid()
        {
        }

        /// <summary>
        /// Apply funcion comparable to bid passed as a parameter
        /// </summary>
        /// <param name="bidKnowledge"></param>
        /// <returns>true or false when the funxion comparable suceds</returns>
        public bool evaluate(BidKnowledge bidKnowledge)
        {
            // Skips special bids such as pass; if none exists, FindLast returns null and the
            // comparable does not succeed.
            BidCard bidcard = bidKnowledge.AllPlayedBidCards.FindLast(x => !x.IsSpecial);
            if (bidcard != null && bidcard.Value >= min && bidcard.Value <= max)
            {
                return true;
            }
            return false;
        }

        #region Implemented for Comparable interface

        public Comparable generate(XElement xmlnode)
        {
            XElement xmlparams = xmlnode.Element("parameters");
            // Both bounds are required and must be integers, or int.Parse throws.
            max = int.Parse(xmlparams.Attribute("max").Value);
            min = int.Parse(xmlparams.Attribute("min").Value);
            return this;
        }

        public override string ToString()
        {
            string result = "LevelBid -> (" + min + "," + max + ")";
            return result;
        }

        /// <summary>
        /// The level test is shown to every player.
        /// </summary>
        public override bool isVisibleForAll()
        {
            return true;
        }


        #endregion
    }
}
