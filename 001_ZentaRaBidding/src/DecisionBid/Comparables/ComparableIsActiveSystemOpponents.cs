/*
 * Tests whether the System of the BidSystemPreferences set picked by the evaluating seat's team
 * equals a stored SystemsBidding value, set from the constructor or from XML by generate.
 */
using System;
using ZentaRa.Bidding.ExtendedModel;
using ZentaRa.Utilities;
using ZentaRa.Model;
using System.Xml.Linq;

namespace ZentaRa.Bidding.DecisionBid.Comparables
{
    public class ComparableIsActiveSystemOpponents : ComparableAbstract, Comparable
    {
        private SystemsBidding bidSystem;

        public ComparableIsActiveSystemOpponents(String bidSystem)
            : this()
        {
            // Parsing ignores case, so the text need only match a SystemsBidding name up to letter
            // case; an unknown name throws ArgumentException.
            this.bidSystem = (SystemsBidding)Enum.Parse(typeof(SystemsBidding), bidSystem, true);
        }

        public ComparableIsActiveSystemOpponents()
        {

        }

        public bool evaluate(ZentaRa.Bidding.ExtendedModel.BidKnowledge bidKnowledge)
        {
            // Seats on East's team read Instance, all others DefaultInstance.
            if (Utils.isTeam(bidKnowledge.Position, Position.E))
            {
                return ZentaRa.Bidding.ExtendedModel.BidSystemPreferences.Instance.System == this.bidSystem;
            }
            return ZentaRa.Bidding.ExtendedModel.BidSystemPreferences.DefaultInstance.System == this.bidSystem;
        }

        public Comparable generate(XElement xmlnode)
        {
            XElement parameters = xmlnode.Element("parameters");
            // Reads the bidSystem attribute of the parameters child with the same case-insensitive
            // parse.
            this.bidSystem = (SystemsBidding)Enum.Parse(typeof(SystemsBidding), parameters.Attribute("bidSystem").Value, true);
            return this;
        }

        public override String ToString()
        {
            String s = "Active Sytem Opponents: " + this.bidSystem;
            return s;
        }

        public override bool isVisibleForAll() {
            return true;
        }
    }
}
