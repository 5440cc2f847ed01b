/*
 * Tests whether a BidKnowledge's OwnLongSuit equals a configured suit, and in that case reports
 * the suit as the long suit, holding at least four cards. The suit comes from the constructor or
 * from the first suit parsed out of the XML suit attribute in generate. The pair suit ranges reuse
 * the own-hand lower bounds with a ceiling of 13.
 */
using System;
using System.Collections.Generic;
using ZentaRa.Bidding.ExtendedModel;
using System.Xml.Linq;
using ZentaRa.Utilities;
using ZentaRa.Model;

namespace ZentaRa.Bidding.DecisionBid.Comparables
{

    public class ComparableIsLongSuit : ComparableAbstract, Comparable
    {
        Suit suit;

        public ComparableIsLongSuit(Suit suit)
            : this()
        {
            this.suit = suit;
        }

        public ComparableIsLongSuit()
        {

        }

        public bool evaluate(BidKnowledge bidKnowledge)
        {
            if (bidKnowledge.OwnLongSuit == suit)
            {
                return true;
            }
            else
            {
                return false;
            }
        }


        public override Dictionary<Suit, Range> deduceNumSuitCards(BidKnowledge bk)
        {
            Dictionary<Suit, Range> toReturn = new Dictionary<Suit, Range>();

            foreach (Suit su in Enum.GetValues(typeof(Suit)))
            {
                toReturn.Add(su, new Range(0, 13));
            }

            // The configured suit is always in the dictionary, because the loop adds every Suit
            // value.
            toReturn[this.suit].Min = 4;
            return toReturn;
        }

        public override BidSuitKnow deduceLongSuit(BidKnowledge bk)
        {
            // Converts by name, so BidSuitKnow needs a member named exactly like the suit;
            // otherwise Enum.Parse throws.
            return (BidSuitKnow)Enum.Parse(typeof(BidSuitKnow), suit.ToString());
        }

        public override Dictionary<Suit, Range> deduceNumSuitCardsPair(BidKnowledge bk)
        {
            Dictionary<Suit, Range> toReturn = new Dictionary<Suit, Range>();

            foreach (KeyValuePair<Suit, Range> k in deduceNumSuitCards(bk))
            {
                toReturn.Add(k.Key, new Range(k.Value.Min,13));
            }
            return toReturn;
        }



        public Comparable generate(XElement xmlnode)
        {
            XElement parameters = xmlnode.Element("parameters");
            // Only the first suit from the parsed string is kept.
            this.suit = Utils.stringToSuit(parameters.Attribute("suit").Value)[0];
            return this;
        }

        public override string ToString()
        {
            String toReturn = "IsLongSuit -> " + suit.ToString();
            return toReturn;
        }

    }
}
