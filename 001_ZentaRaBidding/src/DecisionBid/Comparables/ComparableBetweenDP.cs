/*
 * Turns a rule that a hand's distribution points lie between a lower and an upper bound into a
 * yes-or-no test and into ranges or yes/no/unknown answers about the hand. The bounds come from
 * the two-argument constructor or from generate, which fills them on the same instance. evaluate
 * checks a live BidKnowledge, while each deduce method reads only the stored bounds and maps them
 * through fixed thresholds. deduceHdpPair combines deduceDistributionPoints with
 * deduceHonorPointsPair, and deduceNumSuitCardsPair widens deduceNumSuitCards.
 */
using System;
using ZentaRa.Bidding.ExtendedModel;
using ZentaRa.Model;
using System.Collections.Generic;
using System.Xml.Linq;

namespace ZentaRa.Bidding.DecisionBid.Comparables
{
    public class ComparableBetweenDP : ComparableAbstract, Comparable
    {
        /// <summary>
        /// Lower and upper bounds, both inclusive. They stay 0 after the parameterless constructor
        /// until generate sets them.
        /// </summary>
        private int min;
        private int max;

        public ComparableBetweenDP(int min, int max) : this()
        {
            this.min = min;
            this.max = max;
        }
        public ComparableBetweenDP()
        {
        }

        public bool evaluate(BidKnowledge bidKnowledge)
        {
            // Both ends are inclusive, so with min 7 and max 9 a value of 9 passes and 10 fails.
            if (bidKnowledge.OwnDistributionPoints >= min && bidKnowledge.OwnDistributionPoints <= max)
            {
                return true;
            }
            return false;
        }


        /// <summary>
        /// The upper bound starts at 37 and is lowered by a table keyed on max. The lower bound
        /// starts at 0 and is raised only for min 7, 8 or 9. For example, min 8 and max 9 give
        /// 6..10, and max 0 or any max above 9 leaves the cap at 37.
        /// </summary>
        public override Range deduceHonorPoints(BidKnowledge bk)
        {
            Range hp = new Range(0, 37);

            if (max == 1)
            {
                hp.Max = 36;
            }
            else if (max == 2)
            {
                hp.Max = 34;
            }
            else if (max == 3)
            {
                hp.Max = 31;
            }
            else if (max == 4)
            {
                hp.Max = 28;
            }
            else if (max == 5)
            {
                hp.Max = 24;
            }
            else if (max == 6)
            {
                hp.Max = 21;
            }
            else if (max == 7)
            {
                hp.Max = 18;
            }
            else if (max == 8)
            {
                hp.Max = 14;
            }
            else if (max == 9)
            {
                hp.Max = 10;
            }

            if (min == 9)
            {
                hp.Min = 10;
            }
            else if (min == 8)
            {
                hp.Min = 6;
            }
            else if (min == 7)
            {
                hp.Min = 3;
            }

            return hp;
        }

       
        /// <summary>
        /// Only the lower bound moves here, using the same min 7/8/9 steps as deduceHonorPoints.
        /// The upper bound stays 40.
        /// </summary>
        public override Range deduceHonorPointsPair(BidKnowledge bk)
        {
            Range hp = new Range(0, 40);

            if (min == 9)
            {
                hp.Min = 10;
            }
            else if (min == 8)
            {
                hp.Min = 6;
            }
            else if (min == 7)
            {
                hp.Min = 3;
            }

            return hp;
        }
        

        public override KnowStatus deduceIsVoid(BidKnowledge bk)
        {
            // min is tested first, so a range with min above 6 answers yes even if max were also
            // below 3.
            if (min > 6)
            {
                return KnowStatus.yes;
            }
            if (max < 3)
            {
                return KnowStatus.no;
            }
            return KnowStatus.unknown;
           

        }

        public override KnowStatus deduceIsSingleton(BidKnowledge bk)
        {

            // Only min 8 and min 9 give a definite answer. Every other min is unknown.
            if (min ==9)
            {
                return KnowStatus.no;
            }
            if (min == 8)
            {
                return KnowStatus.yes;
            }
            return KnowStatus.unknown;
        }

        public override Range deduceDistributionPoints(BidKnowledge bk)
        {
            return new Range(min, max);
        }


        /// <summary>
        /// The distribution range is shifted into a 0..23 scale, where pair.Min equals min and
        /// pair.Max equals 14 + max. That shift is then added to the pair honor range before it
        /// goes through limitRange(0, 40). For example, min 8 and max 9 give 6+8 = 14 as the lower
        /// bound and 40+23 = 63 as the upper bound before limiting.
        /// </summary>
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


        /// <summary>
        /// Every suit gets its own Range object, so the per-suit edits below never alias each
        /// other. Only max 0, 1 or 2 narrows the 0..13 default: to 3..4, 2..4 or 1..6 in every
        /// suit.
        /// </summary>
        public override Dictionary<Suit, Range> deduceNumSuitCards(BidKnowledge bk)
        {
            Dictionary<Suit, Range> ranges = new Dictionary<Suit, Range>();
            foreach (Suit s in Enum.GetValues(typeof(Suit)))
            {
                ranges.Add(s, new Range(0, 13));
            }

            if (max == 0)
            {
                foreach (Suit s in Enum.GetValues(typeof(Suit)))
                {
                    ranges[s].Min = 3;
                    ranges[s].Max = 4;
                }
            }
            else if (max == 1)
            {
                foreach (Suit s in Enum.GetValues(typeof(Suit)))
                {
                    ranges[s].Min = 2;
                    ranges[s].Max = 4;
                }
            }
            else if (max == 2)
            {
                foreach (Suit s in Enum.GetValues(typeof(Suit)))
                {
                    ranges[s].Min = 1;
                    ranges[s].Max = 6;
                }
            }
            return ranges;
        }

        public override Range deduceLongSuitNumCards(BidKnowledge bk)
        {
            // The upper bound grows with max, so max 3 gives 4..7. The lower bound is raised only
            // for min 7, 8 or 9, to 11, 12 or 13 cards.
            Range ranges = new Range( 4,13);
            ranges.Max = 4 + max;
            
            if (max == 0)
            {
                ranges.Min = 4;
            }

            if (min == 9)
            {
                ranges.Min = 13;
            }
            else if (min == 8)
            {
                ranges.Min = 12;
            }
            else if (min == 7)
            {
                ranges.Min = 11;
            }

            return ranges;
        }

        public override Dictionary<Suit, Range> deduceNumSuitCardsPair(BidKnowledge bk)
        {
            Dictionary<Suit, Range> result = new Dictionary<Suit, Range>();
            // Keeps each suit's minimum from deduceNumSuitCards but reopens the maximum to 13.
            foreach (KeyValuePair<Suit, Range> pair in deduceNumSuitCards(bk))
            {
                result.Add(pair.Key, new Range(pair.Value.Min, 13));
            }
            return result;
        }

        public override Range deduceNumAces(BidKnowledge bk)
        {
            // min 9 pins the count to exactly 1. min 8 caps it at 2 and min 7 at 3. Lower min
            // values leave 0..4.
            Range res = new Range( 0, 4);
            if (min == 9)
            {
                res.Max = 1;
                res.Min = 1;
            }
            else if (min == 8)
            {
                res.Max = 2;
            }
            else if (min == 7)
            {
                res.Max = 3;
            }

            return res;
        }

        public override Range deduceNumKings(BidKnowledge bk)
        {
            Range res = new Range(0, 4);
            if (min == 9)
            {
                res.Max = 1;
                res.Min = 1;
            }
            else if (min == 8)
            {
                res.Max = 2;
            }
            else if (min == 7)
            {
                res.Max = 3;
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

            // All suits become yes once min reaches 8. Otherwise every suit stays unknown.
            if (min >= 8)
            {
                foreach (Suit s in Enum.GetValues(typeof(Suit)))
                {
                    res[s] = KnowStatus.yes;
                }
            }
            return res;
        }

        public override Dictionary<Suit, KnowStatus> deduceFirstControlInSuit(BidKnowledge bk)
        {
            Dictionary<Suit, KnowStatus> res = new Dictionary<Suit, KnowStatus>();
            foreach (Suit s in Enum.GetValues(typeof(Suit)))
            {
                res.Add(s, KnowStatus.unknown);
            }

            // Only min 9 sets all suits to yes. This is narrower than the min >= 8 test in
            // deduceControlInSuit.
            if (min == 9)
            {
                foreach (Suit s in Enum.GetValues(typeof(Suit)))
                {
                    res[s] = KnowStatus.yes;
                }
            }
            return res;
        }

        /// <summary>
        /// Reads the max and min attributes of the parameters child and overwrites this instance's
        /// bounds. int.Parse throws on non-integer text.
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
            string result = "BetweenDP -> (" + min + "," + max + ")";
            return result;
        }

    }
}
