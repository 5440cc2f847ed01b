/*
 * Models the rule that the hand holds none of a given list of cards. It answers a direct test
 * against the hand and derives bounds on honor points, suit lengths, aces, kings, stoppers and
 * controls from the excluded cards alone. The list comes from the constructor or from generate,
 * which parses an XML attribute with Utils.stringToCards. deduceLongSuitNumCards builds on
 * deduceNumSuitCards, and deduceHdpPair merges deduceDistributionPoints with the inherited pair
 * honor range.
 */
using System;
using ZentaRa.Bidding.ExtendedModel;
using ZentaRa.Model;
using System.Collections.Generic;
using System.Xml.Linq;
using ZentaRa.Utilities;
using System.Linq;

namespace ZentaRa.Bidding.DecisionBid.Comparables
{
    public class ComparableNotHasCards : ComparableAbstract, Comparable
    {        
        /// <summary>
        /// Cards the hand must not contain. The list stays null after the parameterless constructor
        /// until generate runs.
        /// </summary>
        private List<Card> cards;

        public ComparableNotHasCards(List<Card> cards) : this()
        {
            this.cards = cards;
        }
        public ComparableNotHasCards()
        {
        }

        public bool evaluate(BidKnowledge bidKnowledge) 
        {
            // Cards are matched by getName() rather than by reference. Any single match fails the
            // rule, and an empty list always passes.
            foreach (Card c in cards)
            {
                if (bidKnowledge.Hand.Exists(x => x.getName() == c.getName()))
                {
                    return false;
                }
            }

            return true;
        }
        
        public override Range deduceHonorPoints(BidKnowledge bk)
        {
            // Each excluded card above value 10 removes (value - 10) points from a 40-point total,
            // so an excluded value-14 and value-13 card give 40 - 7 = 33. The result is then
            // capped at 37.
            return new Range(0, 37) { Max = Math.Min(37, 40 - cards.FindAll(card => card.Value > 10).Select(card => card.Value - 10).Sum()) };
         
        }

        public override KnowStatus deduceIsVoid(BidKnowledge bk)
        {
            
            foreach (Suit s in Enum.GetValues(typeof(Suit)))
            {
                // A suit counts as void only when all 13 of its cards are in the excluded list.
                if (cards.Count(x => x.Suit == s) == 13)
                {
                    return KnowStatus.yes;
                }
            }
            
            return KnowStatus.unknown;

        }
        

        public override Range deduceDistributionPoints(BidKnowledge bk)
        {
            Range res = new Range(0,9);
            int suitC = 0;
            foreach (Suit s in Enum.GetValues(typeof(Suit)))
            {
                // Each suit left with fewer than 3 possible cards adds 3 minus that count to the
                // minimum. For example, excluding all 13 cards of one suit (+3) and 12 of another
                // (+2) gives a minimum of 5.
                suitC = 13 - cards.FindAll(x => x.Suit == s).Count;
                if (suitC < 3)
                {
                    res.Min += 3 - suitC;
                }
            }
            return res;
        }

        public override Range deduceHdpPair(BidKnowledge bk)
        {
            Range pair = new Range(0, 23);
            Range dp = deduceDistributionPoints(bk);
            Range hp = deduceHonorPointsPair(bk);

            pair.Min = dp.Min;
            pair.Max = 23 - (9 - dp.Max);

            hp.Min += pair.Min;
            hp.Max += pair.Max;

            hp.limitRange(0, 40);

            return hp;
        }
        
        public override Dictionary<Suit, Range> deduceNumSuitCards(BidKnowledge bk)
        {
            Dictionary<Suit, Range> ranges = new Dictionary<Suit, Range>();
            foreach (Suit s in Enum.GetValues(typeof(Suit)))
            {
                // Each suit's maximum is 13 minus the number of excluded cards in that suit.
                ranges.Add(s, new Range(0, 13 - cards.FindAll(x=> x.Suit == s).Count));
            }
            return ranges;
        }

        public override Range deduceLongSuitNumCards(BidKnowledge bk)
        {
            // Picks the per-suit range with the largest maximum. OrderByDescending is stable, so
            // on a tie the first suit in enum order wins.
            return deduceNumSuitCards(bk).Values.ToList().OrderByDescending(x => x.Max).First();
        }
        
        public override Range deduceNumAces(BidKnowledge bk)
        {
            return new Range(0,4-cards.FindAll(x=> x.Value == 14).Count);   
        }

        public override Range deduceNumKings(BidKnowledge bk)
        {
            return new Range(0, 4 - cards.FindAll(x => x.Value == 13).Count);
        }
        
        public override List<Card> deduceNotHasCards(BidKnowledge bk)
        {
            // Returns a new list holding the same Card objects, so callers can add to or remove
            // from it without touching the stored list.
            return new List<Card>(cards);
        }
        
        public override Dictionary<Suit, KnowStatus> deduceStopperInSuit(BidKnowledge bk)
        {
            Dictionary<Suit, KnowStatus> res = new Dictionary<Suit,KnowStatus>();
            foreach (Suit s in Enum.GetValues(typeof(Suit)))
            {
                // A suit is marked no only when the excluded list holds its 14, 13, 12 and 11
                // cards together.
                if (cards.Exists(x => x.Value == 14 && x.Suit == s) && cards.Exists(x => x.Value == 13 && x.Suit == s)
                    && cards.Exists(x => x.Value == 12 && x.Suit == s) && cards.Exists(x => x.Value == 11 && x.Suit == s))
                {
                    res.Add(s, KnowStatus.no);
                }
                else
                {
                    res.Add(s, KnowStatus.unknown);
                }
            }
            return res;
        }

        public override Dictionary<Suit, KnowStatus> deduceControlInSuit(BidKnowledge bk)
        {
            Dictionary<Suit, KnowStatus> res = new Dictionary<Suit, KnowStatus>();
            int numC = 0;
            foreach (Suit s in Enum.GetValues(typeof(Suit)))
            {
                numC = cards.Count(x => x.Suit == s);
                // Excluding 12 or 13 cards of a suit sets it to yes. deduceFirstControlInSuit
                // below requires all 13.
                if (numC == 13 || numC == 12)
                {
                    res.Add(s, KnowStatus.yes);
                }
                else
                {
                    res.Add(s, KnowStatus.unknown);
                }
            }
            return res;
        }

        public override Dictionary<Suit, KnowStatus> deduceFirstControlInSuit(BidKnowledge bk)
        {
            Dictionary<Suit, KnowStatus> res = new Dictionary<Suit, KnowStatus>();
            int numC = 0;
            foreach (Suit s in Enum.GetValues(typeof(Suit)))
            {
                numC = cards.Count(x => x.Suit == s);
                if (numC == 13)
                {
                    res.Add(s, KnowStatus.yes);
                }
                else
                {
                    res.Add(s, KnowStatus.unknown);
                }
            }
            return res;
        }

        public Comparable generate(XElement xmlnode)
        {
            XElement parameters = xmlnode.Element("parameters");
            cards = Utils.stringToCards(parameters.Attribute("cards").Value);
            return this;
        }

        public override string ToString()
        {
            string result = "NotHasCards -> ";
            foreach (Card c in cards)
            {
                result += c.ToString() + "; ";
            }
            return result;
        }

    }
}
