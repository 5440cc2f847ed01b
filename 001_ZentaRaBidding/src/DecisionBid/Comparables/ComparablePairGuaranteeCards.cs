/*
 * Tests the partnership's guaranteed minimum length in one suit, taken from NumSuitCardsTeam,
 * against a threshold. The test is at least minCards when guarantee is set, and fewer than
 * minCards otherwise.
 */
using ZentaRa.Bidding.ExtendedModel;
using ZentaRa.Model;
using ZentaRa.Utilities;
using System;
using System.Xml.Linq;
using System.Linq;

namespace ZentaRa.Bidding.DecisionBid.Comparables
{
    public class ComparablePairGuaranteeCards : ComparableAbstract, Comparable
    {
        
        private ComparablePairNumSuitCard numSuit;
        private bool guarantee;
        private int minCards;
        private Suit suit;

        public ComparablePairGuaranteeCards(int minCards, Suit suit,bool guarantee)
            : this()
        {
            this.guarantee = guarantee;
            this.minCards = minCards;
            this.suit = suit;
        }

        public ComparablePairGuaranteeCards()
            : base()
        {
        }


        


        public bool evaluate(BidKnowledge bidKnowledge)
        {
            if (guarantee)
            {
                // Only Min is used. With minCards 8 and a team range of 7 to 10, the guarantee
                // form gives false and the other form gives true.
                return bidKnowledge.NumSuitCardsTeam[suit].Min >= minCards ;
            }

            return bidKnowledge.NumSuitCardsTeam[suit].Min < minCards;

        }

        public Comparable generate(XElement xmlnode)
        {
            XElement parameters = xmlnode.Element("parameters");
            minCards = int.Parse(parameters.Attribute("min").Value);
            // Utils.stringToSuit yields suits and only the first is kept; First throws
            // InvalidOperationException when none is returned.
            suit = (Utils.stringToSuit(parameters.Attribute("suit").Value)).First();

            return this;
        }

        public override String ToString()
        {
            return "team " + suit + (guarantee ? " >= " : " < ") + minCards;
        }

    }
}
