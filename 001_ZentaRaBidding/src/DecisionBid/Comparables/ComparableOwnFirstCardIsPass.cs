/*
 * Tests whether the bidder's first recorded call was a pass, or was not a pass when isPass is
 * false; the flag comes from the bool attribute in the rule XML.
 */
using ZentaRa.Bidding.ExtendedModel;
using ZentaRa.Model;
using ZentaRa.Utilities;
using System;
using System.Xml.Linq;
using System.Linq;

namespace ZentaRa.Bidding.DecisionBid.Comparables
{
    public class ComparableOwnFirstCardIsPass : ComparableAbstract, Comparable
    {
        
        private bool isPass;
        

        public ComparableOwnFirstCardIsPass(bool isPass)
            : this()
        {
            this.isPass = isPass;
        }

        public ComparableOwnFirstCardIsPass()
            : base()
        {
        }

        


        public bool evaluate(BidKnowledge bidKnowledge)
        {
            // With no calls yet the test fails whatever isPass holds, so a false setting does not
            // mean "no pass so far".
            if (bidKnowledge.allPlayListCard(RelativePosition.Me).Count == 0)
            {
                return false;
            }

            return bidKnowledge.allPlayListCard(RelativePosition.Me).First().IsSpecialPASS == isPass;
        }

        public Comparable generate(XElement xmlnode)
        {
            XElement parameters = xmlnode.Element("parameters");
            // bool.Parse accepts true or false in any letter case and throws FormatException for
            // other text.
            isPass = bool.Parse(parameters.Attribute("bool").Value);

            return this;
        }

        public override String ToString()
        {
            String toReturn = "ComparableOwnFirstCardIsPass -> "+isPass.ToString();
            return toReturn;
        }

        public override bool isVisibleForAll()
        {
            return true;

        }

    }
}
