/*
 * Tests whether the partner's first recorded call was a pass, or was not one when isPass is false;
 * the flag comes from the bool attribute of the rule XML.
 */
using ZentaRa.Bidding.ExtendedModel;
using ZentaRa.Model;
using ZentaRa.Utilities;
using System;
using System.Xml.Linq;
using System.Linq;

namespace ZentaRa.Bidding.DecisionBid.Comparables
{
    public class ComparablePartnerFirstCardIsPass : ComparableAbstract, Comparable
    {
        
        private bool isPass;

        public ComparablePartnerFirstCardIsPass(bool isPass)
            : this()
        {
            this.isPass = isPass;
        }

        public ComparablePartnerFirstCardIsPass()
            : base()
        {
        }


        


        public bool evaluate(BidKnowledge bidKnowledge)
        {
            // A partner with no calls yet fails the test for either setting of isPass.
            if (bidKnowledge.allPlayListCard(RelativePosition.Partner).Count == 0)
            {
                return false;
            }

            // Only the first call in the partner's list is checked, through its IsSpecialPASS
            // flag; later calls do not affect the result.
            return bidKnowledge.allPlayListCard(RelativePosition.Partner).First().IsSpecialPASS == isPass;
        }

        public Comparable generate(XElement xmlnode)
        {
            XElement parameters = xmlnode.Element("parameters");
            isPass = bool.Parse(parameters.Attribute("bool").Value);

            return this;
        }

        public override String ToString()
        {
            String toString = "ComparablePartnerFirstCardIsPass -> "+isPass.ToString();
            return toString;
        }

        public override bool isVisibleForAll()
        {
            return true;

        }

    }
}
