/*
 * Tests whether the team's Blackwood king count, as held in BidKnowledge, is one of a configured
 * set of counts. generate fills that set from the nums attribute of the rule XML before evaluate
 * is called.
 */
using ZentaRa.Bidding.ExtendedModel;
using ZentaRa.Model;
using ZentaRa.Utilities;
using System;
using System.Xml.Linq;
using System.Collections.Generic;

namespace ZentaRa.Bidding.DecisionBid.Comparables
{
    public class ComparableKingsBlackwoodTeam : ComparableAbstract, Comparable
    {
        
        private List<int> kingsBlackwood;

        public ComparableKingsBlackwoodTeam(List<int> kingsBlackwood)
            : this()
        {
            this.kingsBlackwood = kingsBlackwood;
        }

        public ComparableKingsBlackwoodTeam()
            : base()
        {
        }


        


        /// <summary>
        /// A plain membership test on the list: with counts 0 and 1 loaded, a team count of 1
        /// passes and 2 fails. The list stays null until the one-argument constructor or generate
        /// sets it.
        /// </summary>
        public bool evaluate(BidKnowledge bidKnowledge)
        {
            if (kingsBlackwood.Contains(bidKnowledge.NumKingsBlackwoodTeam))
            {
                return true;
            }
            return false;

        }

        private List<int> KingsBlackwoodIndPromised(BidKnowledge bk)
        {
            BidCard card = bk.LastBidCardPartner;
            return null;

        }
        

        public Comparable generate(XElement xmlnode)
        {
            XElement parameters = xmlnode.Element("parameters");
            kingsBlackwood = Utils.stringToInts(parameters.Attribute("nums").Value);
            return this;
        }

        public override String ToString()
        {
            String toReturn = "AcesBlackwooodTeam ->" + Utils.toStringList(kingsBlackwood);
            return toReturn;
        }

    }
}
