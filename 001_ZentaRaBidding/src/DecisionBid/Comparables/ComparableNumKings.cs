/*
 * Models the rule that the hand's king count lies within inclusive bounds. It gives a direct test
 * on BidKnowledge.NumKings and derives honor, distribution, suit-length, card and control
 * knowledge from those bounds. Most deductions give a definite answer only at the extremes: min 4,
 * meaning every king is held, or max 0, meaning none is. deduceHdpPair combines the distribution
 * and pair honor ranges in the same way as the other comparables.
 */
using System;
using ZentaRa.Bidding.ExtendedModel;
using ZentaRa.Model;
using System.Collections.Generic;
using System.Xml.Linq;

namespace ZentaRa.Bidding.DecisionBid.Comparables
{
    public class ComparableNumKings : ComparableAbstract, Comparable
    {
        private int min;
        private int max;

        /// <summary>
        /// The arguments come as max first and then min, the reverse of the field order and of
        /// ComparableBetweenDP's constructor.
        /// </summary>
        public ComparableNumKings(int max, int min) : this()
        {
            this.min = min;
            this.max = max;
        }
        public ComparableNumKings()
        {
        }

        public bool evaluate(BidKnowledge bidKnowledge)
        {
            if (bidKnowledge.NumKings >= min && bidKnowledge.NumKings <= max)
            {
                return true;
            }
            return false;
        }


        public override Range deduceHonorPoints(BidKnowledge bk)
        {
            // The lower bound counts 3 points per required king. The upper bound works out to 28 +
            // 3 * max: max 1 gives 31, and max 4 gives 40.
            return new Range(min * 3, Math.Min(40, 40 - (12 - max * 3)));
        }

        public override Range deduceHonorPointsPair(BidKnowledge bk)
        {
            return new Range(min * 3, 40);
        }
        
        public override KnowStatus deduceIsVoid(BidKnowledge bk)
        {
            // Holding all four kings means every suit has a card, so no suit can be void.
            if (min == 4)
            {
                return KnowStatus.no;
            }

            return KnowStatus.unknown;
        }

        public override Range deduceDistributionPoints(BidKnowledge bk)
        {
            // Each required king above the first lowers the maximum by one, so min 2 gives 0..8
            // and min 4 gives 0..6.
            if (min > 1)
            {
                return new Range(0, 9 - (min - 1));
            }
            
            return new Range(0, 9);
        }


        public override Range deduceHdpPair(BidKnowledge bk)
        {
            Range pair = new Range(0, 23);
            Range dp = deduceDistributionPoints(bk);
            Range hp = deduceHonorPointsPair(bk);

            pair.Min = dp.Min;
            // pair.Max becomes 14 + dp.Max. Both bounds of the shift are then added to the pair
            // honor range before limitRange(0, 40) is applied.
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
                // With all four kings held, every suit has at least one card.
                if (min == 4)
                {
                    ranges.Add(s, new Range(1, 13));
                }
                else
                {
                    ranges.Add(s, new Range(0, 13));
                }
            }
            return ranges;
        }

        public override Range deduceLongSuitNumCards(BidKnowledge bk)
        {
            // With no kings held, a single suit can hold at most 12 cards.
            if (max == 0)
            {
                return new Range(4, 12);
            }
            
            return new Range(4, 13);
        }

        public override Dictionary<Suit, Range> deduceNumSuitCardsPair(BidKnowledge bk)
        {
            Dictionary<Suit, Range> result = new Dictionary<Suit, Range>();
            foreach (KeyValuePair<Suit, Range> pair in deduceNumSuitCards(bk))
            {
                result.Add(pair.Key, new Range(pair.Value.Min, 13));
            }
            return result;
        }
        
        public override Range deduceNumKings(BidKnowledge bk)
        {
            return new Range(min, max);
        }

        public override List<Card> deduceHasCards(BidKnowledge bk)
        {
            List<Card> res = new List<Card>();
            // min 4 fixes the value-13 card of every suit as held. Below that the list is empty.
            if (min == 4)
            {
                foreach (Suit s in Enum.GetValues(typeof(Suit)))
                {
                    res.Add(new Card(s, 13));
                }
            }
            return res;
        }

        public override List<Card> deduceNotHasCards(BidKnowledge bk)
        {
            List<Card> res = new List<Card>();
            // max 0 fixes the value-13 card of every suit as absent.
            if (max == 0)
            {
                foreach (Suit s in Enum.GetValues(typeof(Suit)))
                {
                    res.Add(new Card(s, 13));
                }
            }
            return res;
        }

        public override Dictionary<Suit, KnowStatus> deduceControlInSuit(BidKnowledge bk)
        {
            Dictionary<Suit, KnowStatus> res = new Dictionary<Suit, KnowStatus>();
            foreach (Suit s in Enum.GetValues(typeof(Suit)))
            {
                res.Add(s, KnowStatus.unknown);
            }
            if (min == 4)
            {
                foreach (Suit s in Enum.GetValues(typeof(Suit)))
                {
                    res[s] = KnowStatus.yes;
                }
            }

            return res;
        }

        /// <summary>
        /// Reads the max and min attributes of the parameters child into this instance and returns
        /// it. int.Parse throws on non-integer text.
        /// </summary>
        public Comparable generate(XElement xmlnode)
        {
            XElement parameters = xmlnode.Element("parameters");
            max = int.Parse(parameters.Attribute("max").Value);
            min = int.Parse(parameters.Attribute("min").Value);
            return this;
        }

        public override string ToString()
        {
            string result = "NumKings[" + min + "," + max +"]";
            return result;
        }

    }

}
