using System;
using System.Collections.Generic;
using System.Linq;
using ZentaRa.Model;
using ZentaRa.Utilities;
using System.Xml.Linq;



namespace ZentaRa.Bidding.DecisionBid.Comparables
{
    public class ComparableAcesBlackwoodTeam : ComparableAbstract, Comparable
    {

        List<int> acesBlackwood;
        /// <summary>
        /// Constructeur de la classe
        /// </summary>
        /// <param name="acesBlackwood">the number of ace known by the comparable</param>
        public ComparableAcesBlackwoodTeam(List<int> acesBlackwood)
            : this()
        {
            this.acesBlackwood = acesBlackwood;
        }
        public ComparableAcesBlackwoodTeam()
        {
        }

        // evaluate the current comparable with the number of ace know by the bidder an his partner
        public bool evaluate(ExtendedModel.BidKnowledge bidKnowledge)
        {
            if (acesBlackwood.Contains(bidKnowledge.NumAcesBlackwoodTeam))
            {
                return true;
            }
            return false;
        }

        //not used now
        private List<int> AcesBlackwoodIndPromised(ExtendedModel.BidKnowledge bk)
        {
            ExtendedModel.BidCard lastBid = bk.LastBidCardPartner;
            return null;

        }

        /// <summary>
        /// Generate a Comparable by parsing an XML Element
        /// </summary>
        /// <param name="xmlnode">The XML Element containing the comparable</param>
        /// <returns>The comparable generated</returns>
        public Comparable generate(XElement xmlnode)
        {
            XElement cmp = xmlnode.Element("parameters");
            // The list replaces any given to the constructor; a missing nums attribute throws.
            acesBlackwood = Utils.stringToInts(cmp.Attribute("nums").Value);
            return this;
        }

        public override string ToString()
        {
            string res = "AcesBlackwooodTeam ->" + Utils.toStringList(acesBlackwood);
            return res;

        }


    }
}
