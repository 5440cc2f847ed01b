/*
 * Tests the forcing state of the auction knowledge. Set to true, it passes when either ForcingGame
 * or Forcing is set; set to false, it passes only when neither is set. The flag comes from the
 * constructor or from the "bool" attribute read by generate. isVisibleForAll returns true, unlike
 * the abstract default it overrides.
 */
using System;
using ZentaRa.Bidding.ExtendedModel;
using ZentaRa.Model;
using System.Xml.Linq;

namespace ZentaRa.Bidding.DecisionBid.Comparables
{
    public class ComparableIsForcing : ComparableAbstract, Comparable
    {
        /// <summary>
        /// Defaults to false when the parameterless constructor is used and generate has not run.
        /// </summary>
        private Boolean isFrocing;

        public ComparableIsForcing(Boolean forcing) : this() 
        {
            this.isFrocing = forcing;
        }

        public ComparableIsForcing() 
        {
        }

        public bool evaluate(ZentaRa.Bidding.ExtendedModel.BidKnowledge bidKnowledge)
        {
            if (this.isFrocing)
            {
                if (bidKnowledge.ForcingGame)
                    return true;
                else
                    return bidKnowledge.Forcing;
            }
            return !bidKnowledge.ForcingGame && !bidKnowledge.Forcing;
        }

        public Comparable generate(XElement xmlnode)
        {
            XElement node = xmlnode.Element("parameters");
            // Boolean.Parse accepts "true" or "false" in any letter case and throws on anything
            // else.
            this.isFrocing = Boolean.Parse(node.Attribute("bool").Value);
            return this;
        }

        public override String ToString()
        {
            String retStr = "IsForcing";
            return retStr;
        }

        public override bool isVisibleForAll()
        {
            return true;
        }
    }
}
