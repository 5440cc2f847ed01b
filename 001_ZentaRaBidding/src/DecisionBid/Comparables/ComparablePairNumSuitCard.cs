using System;
using System.Collections.Generic;
using System.Linq;
using ZentaRa.Bidding.ExtendedModel;
using System.Xml.Linq;
using ZentaRa.Model;
using ZentaRa.Utilities;

namespace ZentaRa.Bidding.DecisionBid.Comparables
{
    /// <summary>
    /// Condition that holds when the partnership's known length in at least one listed suit lies
    /// within minCards..maxCards.
    /// </summary>
    public class ComparablePairNumSuitCard : ComparableAbstract, Comparable
    {
        private int minCards, maxCards;
        private List<Suit> suits;

        public ComparablePairNumSuitCard() { }

        /// <summary>
        /// A listed suit matches only when its whole team range fits inside the bounds; the list
        /// works as an "or".
        /// </summary>
        public bool evaluate(BidKnowledge bidKnowledge)
        {
            foreach (Suit s in suits)
            {
                if (bidKnowledge.NumSuitCardsTeam[s].Min >= minCards && bidKnowledge.NumSuitCardsTeam[s].Max <= maxCards)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Only a single listed suit is narrowed; every other suit keeps 0..13.
        /// </summary>
        public override Dictionary<Suit, Range> deduceNumSuitCardsPair(BidKnowledge bk)
        {
            Dictionary<Suit, Range> res = new Dictionary<Suit, Range>();
            foreach (Suit s in Enum.GetValues(typeof(Suit)))
            {
                if (suits.Count == 1 && s == suits.First())
                {
                    res.Add(s, new Range(minCards, maxCards));
                }
                else
                {
                    res.Add(s, new Range(0, 13));
                }
            }
            return res;
        }

        public Comparable generate(XElement xmlnode)
        {
            XElement parameters = xmlnode.Element("parameters");
            this.maxCards = int.Parse(parameters.Attribute("max").Value);
            this.minCards = int.Parse(parameters.Attribute("min").Value);
            this.suits = Utils.stringToSuit(parameters.Attribute("suit").Value);
            return this;
        }

        public override string ToString()
        {
            string asString =
                "PairNumSuitCards -> (" +
                minCards + "," +
                maxCards + ") suits: " +
                string.Join(",", suits);

            return asString;
        }
    }
}
