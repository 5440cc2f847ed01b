/*
 * Matches when the right-hand opponent's last bid has the same name as a configured bid card. It
 * mirrors the left-opponent check, but looks up RelativePosition.Rigth. That card is set by the
 * constructor or by generate, from the "bidcard" attribute. No bid from that seat means no match.
 * isVisibleForAll returns true.
 */
using ZentaRa.Bidding.ExtendedModel;
using ZentaRa.Utilities;
using System.Xml.Linq;

namespace ZentaRa.Bidding.DecisionBid.Comparables
{
    /// <summary>
    /// Comparable of the last card to right opponent
    /// </summary>
    public class ComparableLastCardOponentRight : ComparableAbstract, Comparable
    {
        /// <summary>
        /// Target bid, compared by name only.
        /// </summary>
        private BidCard bidcard;

        public ComparableLastCardOponentRight(BidCard bidcard)
            : this()
        {
            this.bidcard = bidcard;
        }

        public ComparableLastCardOponentRight()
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
            if (bidKnowledge.getLasBidCardOponent(Model.RelativePosition.Rigth)==null)
            {
                return false;
            }
            if (bidKnowledge.getLasBidCardOponent(Model.RelativePosition.Rigth).getName().Equals(bidcard.getName()))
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
            string result = "LastCardOponentRigth -> " + bidcard;
            return result;
        }

        public override bool isVisibleForAll()
        {
            return true;
        }

        #endregion
    }
}
