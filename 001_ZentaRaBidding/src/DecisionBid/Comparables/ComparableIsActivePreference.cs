/*
 * Tests whether a bidding-system preference currently has a given option selected. generate loads
 * the preference id and option number from the rule XML, and evaluate hands both to the preference
 * store picked by the bidder's partnership.
 */
using ZentaRa.Bidding.ExtendedModel;
using ZentaRa.Model;
using ZentaRa.Utilities;
using System;
using System.Xml.Linq;

namespace ZentaRa.Bidding.DecisionBid.Comparables
{
    public class ComparableIsActivePreference : ComparableAbstract, Comparable
    {
        
        private string idpreference;
        private int value;

        public ComparableIsActivePreference(string idpreference, int value)
            : this()
        {
            this.idpreference = idpreference;
            this.value = value;
        }

        public ComparableIsActivePreference()
            : base()
        {
        }


        


        public bool evaluate(BidKnowledge bidKnowledge)
        {
            // Seats on North's team read Instance, the system they bid with (BidBoxLoader). The
            // other team reads DefaultInstance, so each partnership can play its own system.
            if (Utils.isTeam(bidKnowledge.Position, Position.N))
            {
                return BidSystemPreferences.Instance.isActivePreference(idpreference, value);
            }
            return BidSystemPreferences.DefaultInstance.isActivePreference(idpreference, value);
        }

        /// <summary>
        /// Reads preferenceID and value from the parameters child and returns this same instance; a
        /// missing element or attribute throws NullReferenceException, and a non-numeric value
        /// throws FormatException.
        /// </summary>
        public Comparable generate(XElement xmlnode)
        {
            XElement parameters = xmlnode.Element("parameters");
            idpreference = parameters.Attribute("preferenceID").Value;
            value = int.Parse(parameters.Attribute("value").Value);

            return this;
        }

        public override String ToString()
        {
            // Joins the id and the option with no separator, so id p and option 2 give p2.
            String toReturn = idpreference+string.Empty+ value;
            return toReturn;
        }

        public override bool isVisibleForAll()
        {
            return true;

        }

    }
}
