using ZentaRa.Bidding.ExtendedModel;
using ZentaRa.Model;
using ZentaRa.Utilities;
using System.Xml.Linq;

namespace ZentaRa.Bidding.DecisionBid.Comparables
{
    /// <summary>
    /// Comparable of the role players
    /// </summary>
    public class ComparableRolePlayer : ComparableAbstract, Comparable
    {
        /// <summary>
        /// Role a bidder must hold for the rule to match.
        /// </summary>
        private RolePlayer role;

        public ComparableRolePlayer(RolePlayer role)
            : this()
        {
            this.role = role;
        }

        public ComparableRolePlayer()
        {
        }

        /// <summary>
        /// Apply funcion comparable to bid passed as a parameter
        /// </summary>
        /// <param name="bidKnowledge"></param>
        /// <returns>true or false when the funxion comparable suceds</returns>
        public bool evaluate(BidKnowledge bidKnowledge)
        {
            // Matches only on an exact role; no role counts for another.
            if (bidKnowledge.RolePlayer == role)
            {
                return true;
            }
            return false;
        }

        #region Implemented for Comparable interface

        public Comparable generate(XElement xmlnode)
        {
            XElement xmlparams = xmlnode.Element("parameters");
            // Throws if the "parameters" element or "role" attribute is missing.
            role = Utils.stringToRolePlayer(xmlparams.Attribute("role").Value);
            return this;
        }

        public override string ToString()
        {
            string result = "Role Player -> " + role;
            return result;
        }

        /// <summary>
        /// The role test is shown to every player, not just the bidder.
        /// </summary>
        public override bool isVisibleForAll()
        {
            return true;
        }

        #endregion
    }
}
