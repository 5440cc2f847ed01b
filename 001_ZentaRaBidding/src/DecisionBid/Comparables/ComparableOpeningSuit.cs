/*
 * Tests whether the first non-special bid among the played bid cards was made in a given bid suit,
 * read from a constructor argument or an XML parameters node.
 */
using System;
using ZentaRa.Bidding.ExtendedModel;
using System.Xml.Linq;
using ZentaRa.Model;
using ZentaRa.Utilities;

namespace ZentaRa.Bidding.DecisionBid.Comparables
{
    public class ComparableOpeningSuit : ComparableAbstract, Comparable
    {
        BidSuit suit;

        public ComparableOpeningSuit(BidSuit suit)
            : this()
        {
            this.suit = suit;
        }

        public ComparableOpeningSuit() { }

        /// <summary>
        /// Only the first non-special card decides, even if a later one matches. The result is
        /// false when every card is special or none were played.
        /// </summary>
        public bool evaluate(BidKnowledge bidKnowledge)
        {
            foreach (BidCard bc in bidKnowledge.AllPlayedBidCards)
            {
                if (!bc.IsSpecial)
                {
                    return suit.Equals(bc.BidSuit);
                }
            }
            return false;
        }

        public Comparable generate(System.Xml.Linq.XElement xmlnode)
        {
            XElement parameters = xmlnode.Element("parameters");
            
            this.suit = Utils.stringToBidSuit(parameters.Attribute("bidsuit").Value);
            return this;
        }

        public override string ToString()
        {
            string asString =
                "Opening Suit -> " + suit.ToString();

            return asString;
        }

        public override bool isVisibleForAll(){
            return true;
        }
    }
}
