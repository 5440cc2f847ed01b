/*
 * Rule condition that holds when the bidder's own long suit is not the configured suit. It narrows
 * the bidder's own length in that suit to 0–6 cards and leaves every other suit at 0–13. The suit
 * comes either from the constructor or from generate reading XML.
 */
using System;
using System.Collections.Generic;
using ZentaRa.Bidding.DecisionBid;
using ZentaRa.Model;
using ZentaRa.Bidding.ExtendedModel;
using System.Xml.Linq;
using ZentaRa.Utilities;


namespace ZentaRa.Bidding.DecisionBid.Comparables
{
    public class ComparableIsNotLongSuit : ComparableAbstract, Comparable
    {
        private Suit suit;

        public ComparableIsNotLongSuit(Suit suit)
            : this()
        {
            this.suit = suit;
        }

        public ComparableIsNotLongSuit()
        {
        }

        public Boolean evaluate(BidKnowledge bidKnowledge)
        {
            // Compares against the stored suit only, so the condition fails exactly when
            // OwnLongSuit equals it.
            return !(bidKnowledge.OwnLongSuit == suit);
        }

        public override Dictionary<Suit, Range> deduceNumSuitCards(BidKnowledge bk)
        {
            Dictionary<Suit, Range> map = new Dictionary<Suit, Range>();
            foreach (Suit s in Enum.GetValues(typeof(Suit)))
            {
                if (this.suit == s)
                {
                    // Only the named suit is capped, with six as the bound this condition asserts;
                    // every other suit keeps the full 0–13.
                    map.Add(s, new Range(0, 6));
                }
                else
                {
                    map.Add(s, new Range(0, 13));
                }
            }
            return map;
        }



        public Comparable generate(XElement xmlnode)
        {
            XElement parameter = xmlnode.Element("parameters");
            suit = Utils.stringToSuit(parameter.Attribute("suit").Value)[0];
            return this;
        }


        public override string ToString()
        {
            String generalDescriptionn = "IsNotLongSuit -> " + this.suit.ToString();

            return generalDescriptionn;
        }
    }
}
