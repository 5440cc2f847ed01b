/*
 * Acts as a condition that passes when the right opponent, reached through RelativePosition.Rigth,
 * last made a non-special bid in the configured BidSuit. isVisibleForAll marks it visible for all.
 * The suit is set by the constructor or by generate.
 */
using ZentaRa.Model;
using ZentaRa.Bidding.ExtendedModel;
using ZentaRa.Bidding;
using System.Xml.Linq;
using ZentaRa.Utilities;

namespace ZentaRa.Bidding.DecisionBid.Comparables
{
    public class ComparableLastSuitOponentRight : ComparableAbstract, Comparable
    {
        BidSuit suit;
        public ComparableLastSuitOponentRight(BidSuit suit) : this()
        {
            this.suit = suit;
        }

        public ComparableLastSuitOponentRight() { }

        public bool evaluate(BidKnowledge bidKnowledge)
        {
            // When the right opponent has not bid yet, the result is false. This check has to
            // precede the IsSpecial read.
            if (bidKnowledge.getLasBidCardOponent(RelativePosition.Rigth) == null)
            {
                return false;
            }

            if (bidKnowledge.getLasBidCardOponent(RelativePosition.Rigth).IsSpecial)
            {
                return false;
            }

            if (bidKnowledge.getLasBidCardOponent(RelativePosition.Rigth).BidSuit == suit)
            {
                return true;
            }
            return false;
        }

        public Comparable generate(XElement xmlnode)
        {
            XElement decisionparameters = xmlnode.Element("parameters");
            // Reads the bidsuit attribute through Utils.stringToBidSuit and replaces the suit held
            // by this instance.
            suit = Utils.stringToBidSuit(decisionparameters.Attribute("bidsuit").Value);
            return this;
        }

        override public string ToString()
        {
            string s = "LastSuitOponentRight -> " + suit;
            return s;
        }

        override public bool isVisibleForAll()
        {
            return true;
        }
    }
}
