/*
 * Tests whether a preference identified by a string is active with a given integer value in the
 * BidSystemPreferences set that evaluate selects by the evaluating seat's team. The id and value
 * come from the constructor or from generate reading XML.
 */
using System;
using ZentaRa.Bidding.ExtendedModel;
using System.Xml.Linq;
using ZentaRa.Utilities;
using ZentaRa.Model;

namespace ZentaRa.Bidding.DecisionBid.Comparables
{
    public class ComparableIsActivePreferenceOpponents : ComparableAbstract, Comparable
    {
        private String idpreference;
        /// <summary>
        /// Passed unchanged to isActivePreference together with the id.
        /// </summary>
        private int value;

        public ComparableIsActivePreferenceOpponents(String idpreference, int value)
            : this()
        {
            this.idpreference = idpreference;
            this.value = value;
        }

        public ComparableIsActivePreferenceOpponents()
        {

        }

        public bool evaluate(ZentaRa.Bidding.ExtendedModel.BidKnowledge bidKnowledge)
        {
            // The preference set is chosen by which side the evaluating seat is on: if it is on
            // East's team, North-South's Instance is read, otherwise DefaultInstance.
            if (Utils.isTeam(bidKnowledge.Position, Position.E))
            {
                return ZentaRa.Bidding.ExtendedModel.BidSystemPreferences.Instance.isActivePreference(this.idpreference, this.value);
            }
            return ZentaRa.Bidding.ExtendedModel.BidSystemPreferences.DefaultInstance.isActivePreference(this.idpreference, this.value);
        }

        /// <summary>
        /// Reads preferenceID and value from the parameters child; Int32.Parse throws
        /// FormatException if value is not an integer.
        /// </summary>
        public Comparable generate(XElement xmlnode)
        {
            XElement parameters = xmlnode.Element("parameters");
            this.idpreference = parameters.Attribute("preferenceID").Value;
            this.value = Int32.Parse(parameters.Attribute("value").Value);
            return this;
        }

        public override String ToString()
        {
            // Concatenates id and value with nothing between, so id "P" with value 2 gives "P2".
            String s = this.idpreference + String.Empty + this.value;
            return s;
        }

        public override bool isVisibleForAll() {
            return true;
        }
    }
}
