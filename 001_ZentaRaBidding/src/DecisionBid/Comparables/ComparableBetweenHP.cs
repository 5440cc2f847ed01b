/*
 * Tests whether the own honor-point count in a BidKnowledge lies inside an inclusive min..max
 * range, and turns that range into ranges and yes/no/unknown statuses about the hand and the pair.
 * min and max are the only state. They come either from the two-argument constructor or from
 * generate, which reads them from XML and returns the same instance. Every deduce override reads
 * only min and max, ignores its BidKnowledge argument, and builds a new Range, list or dictionary
 * on each call, so callers may change what they get back. deduceHdpPair is built on top of
 * deduceDistributionPoints and deduceHonorPointsPair.
 */
using System.Collections.Generic;
using ZentaRa.Model;
using System.Xml.Linq;
using ZentaRa.Bidding.ExtendedModel;

namespace ZentaRa.Bidding.DecisionBid.Comparables
{
    /*
     * Comparable to check if a HPs are within a min and max range
     */
    public class ComparableBetweenHP : ComparableAbstract, Comparable
    {
        // Private field
        private int min;
        /// <summary>
        /// Both bounds are inclusive in evaluate. They stay 0 after the empty constructor until
        /// generate assigns them.
        /// </summary>
        private int max;

        // Constructor
        public ComparableBetweenHP(int minHP, int maxHP) : this()
        {
            min = minHP;
            max = maxHP;
        }

        // Empty exml constructor
        public ComparableBetweenHP() { }

        /*
         * Evaluate if the comparable is fullfilled
         */
        public bool evaluate(BidKnowledge bidKnowledge) {
            // Both ends are inclusive: min 12, max 14 accepts 12, 13 and 14, while min 15, max 14
            // accepts nothing.
            if (bidKnowledge.OwnHonorPoints >= min && bidKnowledge.OwnHonorPoints <= max)
            {
                return true;
            }
            return false;
        }

        public override Range deduceHonorPoints(BidKnowledge bk)
        {
            // Returns the stored bounds unchanged, as a new Range on each call.
            return new Range(min,max);
        }
        public override Range deduceHonorPointsPair(BidKnowledge bk)
        {
            // Pair hp is the remaining hps
            if (max < 3)
            {
                // With max 2 this gives (min, 38). Any max of 3 or more leaves the upper bound at
                // 40.
                return new Range(min, 40 - max);
            }
            else
            {
                return new Range(min, 40);
            }
        }
        public override KnowStatus deduceIsVoid(BidKnowledge bk)
        {
            // Only a min above 30 rules out a void, and only a min above 34 rules out a singleton.
            // Otherwise the answer is unknown and never yes.
            if (min > 30) return KnowStatus.no;
            return KnowStatus.unknown;
        }
        public override KnowStatus deduceIsSingleton(BidKnowledge bk)
        {
            if (min > 34) return KnowStatus.no;
            return KnowStatus.unknown;

        }

        public override Range deduceDistributionPoints(BidKnowledge bk)
        {
            // Only min is checked: 37 gives (0,0), 36 gives (0,1), 31 to 35 give (0,2), and
            // anything lower gives (0,9).
            if (min == 37) return new Range(0, 0);
            else if (min == 36) return new Range(0, 1);
            else if (min > 30) return new Range(0, 2);
            else return new Range(0, 9);
        }
        public override Range deduceHdpPair(BidKnowledge bk)
        {
            Range hdps = new Range(0, 23);

            Range dps = deduceDistributionPoints(bk);
            Range hps = deduceHonorPointsPair(bk);

            hdps.Min = dps.Min;
            // Max works out to 14 + dps.Max, so min 36 (dps 0..1) gives hdps (0,15).
            hdps.Max = 23 - (9 - dps.Max);

            hps.Min += hdps.Min;
            // Trace for min 10, max 12: dps (0,9), hdps (0,23), pair hp (10,40), sum (10,63), and
            // then limitRange(0, 40) is applied.
            hps.Max += hdps.Max;

            hps.limitRange (0, 40);

            return hps;
        }

        public override Dictionary<Suit, Range> deduceNumSuitCards(BidKnowledge bk)
        {
            Dictionary<Suit, Range> suitLengths = new Dictionary<Suit, Range>();
            foreach (Suit s in System.Enum.GetValues(typeof(Suit)))
            {
                // Each suit gets its own Range, so the loops below can change one suit without
                // touching the others.
                suitLengths.Add(s, new Range(0, 13));
            }

            // The min checks set both bounds. The max checks further down run afterwards and
            // replace only Max, so min 0, max 2 ends as (0,10) per suit.
            if (min == 37)
            {
                foreach (Suit s in System.Enum.GetValues(typeof(Suit)))
                {
                    suitLengths[s].Min = 3;
                    suitLengths[s].Max = 4;
                }
            }
            else if (min == 36)
            {
                foreach (Suit s in System.Enum.GetValues(typeof(Suit)))
                {
                    suitLengths[s].Min = 2;
                    suitLengths[s].Max = 4;
                }               
            }
            else if (min > 30)
            {
                foreach (Suit s in System.Enum.GetValues(typeof(Suit)))
                {
                    suitLengths[s].Min = 1;
                    suitLengths[s].Max = 6;
                }
            }

            if (max == 0)
            {
                foreach (Suit s in System.Enum.GetValues(typeof(Suit)))
                {
                    suitLengths[s].Max = 9;
                }
            }
            else if (max < 3)
            {
                foreach (Suit s in System.Enum.GetValues(typeof(Suit)))
                {
                    suitLengths[s].Max = 10;
                }
            }   
            else if (max < 6)
            {
                foreach (Suit s in System.Enum.GetValues(typeof(Suit)))
                {
                    suitLengths[s].Max = 11;
                }
            }
            else if (max < 10)
            {
                foreach (Suit s in System.Enum.GetValues(typeof(Suit)))
                {
                    suitLengths[s].Max = 12;
                }
            }

            return suitLengths;
        }

        public override Range deduceLongSuitNumCards(BidKnowledge bk)
        {
            // Unlike deduceNumSuitCards this is one else-if chain, so a matching min check skips
            // every max check. For example, min 36 gives (4,4) and min 0, max 5 gives (4,11).
            Range rangeLongSuit = new Range(4, 13);
            if (min == 37)
            {
                rangeLongSuit.Max = 4;
            }
            else if (min == 36)
            {
                rangeLongSuit.Max = 4;
            }
            else if (min > 30)
            {
                rangeLongSuit.Max = 6;
            }
            else if (max == 0)
            {
                rangeLongSuit.Max = 9;
            }
            else if (max < 3)
            {
                rangeLongSuit.Max = 10;
            }
            else if (max < 6)
            {
                rangeLongSuit.Max = 11;
            }
            else if (max < 10)
            {
                rangeLongSuit.Max = 12;
            }
            return rangeLongSuit;
        }

       

        public override Dictionary<Suit, Range> deduceNumSuitCardsPair(BidKnowledge bk) 
        {
            Dictionary<Suit, Range> suitLengths = new Dictionary<Suit, Range>();

            foreach (KeyValuePair<Suit, Range> s in deduceNumSuitCards(bk))
            {
                // Keeps each suit's Min from deduceNumSuitCards but resets Max to 13.
                suitLengths.Add(s.Key, new Range(s.Value.Min, 13));
            }

            return suitLengths;
        }

        public override Range deduceNumAces(BidKnowledge bk)
        {
            // max caps the count in steps of 4, and min raises the floor. For example, min 26, max
            // 30 gives (1,4), and min 0, max 7 gives (0,1).
            Range aceCountRange = new Range(0, 4);
            if (max < 4)
            {
                aceCountRange.Max = 0;
            }
            else if (max < 8)
            {
                aceCountRange.Max = 1;
            }
            else if (max < 12)
            {
                aceCountRange.Max = 2;
            }
            else if (max < 16)
            {
                aceCountRange.Max = 3;
            }

            if (min > 34)
            {
                aceCountRange.Min = 4;
            }
            else if(min > 31)
            {
                aceCountRange.Min = 3;
            }
            else if (min > 28)
            {
                aceCountRange.Min = 2;
            }
            else if (min > 24)
            {
                aceCountRange.Min = 1;
            }
            return aceCountRange;
        }

        public override Range deduceNumKings(BidKnowledge bk)
        {
            // Kings use steps of 3 on max. For example, max 7 gives Max 2 and min 30 gives Min 1.
            Range kingCountRange = new Range(0, 4);
            if (max < 3)
            {
                kingCountRange.Max = 0;
            }
            else if (max < 6)
            {
                kingCountRange.Max = 1;
            }
            else if (max < 9)
            {
                kingCountRange.Max = 2;
            }
            else if (max < 12)
            {
                kingCountRange.Max = 3;
            }

            if (min > 35)
            {
                kingCountRange.Min = 4;
            }
            else if (min > 33)
            {
                kingCountRange.Min = 3;
            }
            else if (min > 31)
            {
                kingCountRange.Min = 2;
            }
            else if (min > 28)
            {
                kingCountRange.Min = 1;
            }
            return kingCountRange;
        }

        public override List<Card> deduceHasCards(BidKnowledge bk)
        {
            List<Card> cs = new List<Card>();
            // The two ifs are independent: min 35 adds four rank-14 cards, and min 36 adds eight
            // cards. The thresholds match the ace floor of 4 in deduceNumAces (min above 34) and
            // the king floor of 4 in deduceNumKings (min above 35).
            if (min > 34)
            {
                foreach (Suit s in System.Enum.GetValues(typeof(Suit)))
                {
                    cs.Add(new Card(s, 14));
                }
            }
            if (min > 35)
            {
                foreach (Suit s in System.Enum.GetValues(typeof(Suit)))
                {
                    cs.Add(new Card(s, 13));
                }
            }
            return cs;
        }

        public override List<Card> deduceNotHasCards(BidKnowledge bk)
        {
            List<Card> cs = new List<Card>();
            // Only exact max values 0 to 3 add cards, each adding one rank for every suit. Max 2
            // yields four rank-13 cards, and any max of 4 or more returns an empty list.
            if (max == 3)
            {
                foreach (Suit s in System.Enum.GetValues(typeof(Suit)))
                {
                    cs.Add(new Card(s, 14));
                }
            }
            if (max == 2)
            {
                foreach (Suit s in System.Enum.GetValues(typeof(Suit)))
                {
                    cs.Add(new Card(s, 13));
                }
            }
            if (max == 1)
            {
                foreach (Suit s in System.Enum.GetValues(typeof(Suit)))
                {
                    cs.Add(new Card(s, 12));
                }
            }
            if (max == 0)
            {
                foreach (Suit s in System.Enum.GetValues(typeof(Suit)))
                {
                    cs.Add(new Card(s, 11));
                }
            }

            return cs;
        }

        public override Dictionary<Suit, KnowStatus> deduceStopperInSuit(BidKnowledge bk)
        {
            Dictionary<Suit, KnowStatus> stoppers = new Dictionary<Suit, KnowStatus>();
            foreach (Suit s in System.Enum.GetValues(typeof(Suit))) 
            {
                stoppers.Add(s, KnowStatus.unknown);
            }

            // The max == 0 block runs afterwards, so it would overwrite yes with no. No other path
            // sets no.
            if (min >= 33)
            {
                foreach (Suit s in System.Enum.GetValues(typeof(Suit)))
                {
                    stoppers[s] = KnowStatus.yes;
                }
            }
            if (max == 0)
            {
                foreach (Suit s in System.Enum.GetValues(typeof(Suit)))
                {
                    stoppers[s] = KnowStatus.no;
                }
            }

            return stoppers;
        }

        public override Dictionary<Suit, KnowStatus> deduceControlInSuit(BidKnowledge bk)
        {
            Dictionary<Suit, KnowStatus> controls = new Dictionary<Suit, KnowStatus>();
            foreach (Suit s in System.Enum.GetValues(typeof(Suit))) 
            {
                controls.Add(s, KnowStatus.unknown);
            }

            // Controls can only become yes or stay unknown, and max is never checked.
            if (min >= 33)
            {
                foreach (Suit s in System.Enum.GetValues(typeof(Suit)))
                {
                    controls[s] = KnowStatus.yes;
                }
            }
            return controls;
        }

        public override Dictionary<Suit, KnowStatus> deduceFirstControlInSuit(BidKnowledge bk)
        {
            Dictionary<Suit, KnowStatus> firstControls = new Dictionary<Suit, KnowStatus>();
            foreach (Suit s in System.Enum.GetValues(typeof(Suit)))
            {
                firstControls.Add(s, KnowStatus.unknown);
            }

            // The threshold of min above 34 is the same one that sets the ace floor to 4 in
            // deduceNumAces.
            if (min > 34)
            {
                foreach (Suit s in System.Enum.GetValues(typeof(Suit)))
                {
                    firstControls[s] = KnowStatus.yes;
                }
            }
            return firstControls;
        }



        public Comparable generate(XElement xmlnode)
        {
            // Expects a "parameters" child with integer attributes "max" and "min". A missing
            // element or attribute causes a NullReferenceException, and a non-integer causes a
            // FormatException from int.Parse.
            XElement para = xmlnode.Element("parameters");
            max = int.Parse( para.Attribute("max").Value );
            min = int.Parse( para.Attribute("min").Value );
            // Overwrites this instance's bounds and returns the same object rather than a new one.
            return this;
        }
        public override string ToString()
        {
            // For example, min 12 and max 14 print as "BetweenHP -> (12,14)".
            string s = "BetweenHP -> ("+min+","+max+")";
            return s;
        }
    }
}
