/*
 * Tests whether the own K-point count in a BidKnowledge lies inside an inclusive minKP..maxKP
 * range, and translates that range into ranges and statuses about the hand and the pair. minKP and
 * maxKP are the only state. They come from the two-argument constructor or from generate, which
 * fills them from XML and returns the same instance. The deduce overrides read only these two
 * fields and ignore their BidKnowledge argument. Most of them map K-point values through fixed
 * tables or thresholds, and several act only for specific exact values. deduceHonorPointsPair
 * builds on deduceHonorPoints, and deduceHdpPair combines it with deduceDistributionPoints.
 */
using System.Collections.Generic;
using ZentaRa.Model;
using System.Xml.Linq;
using ZentaRa.Bidding.ExtendedModel;

namespace ZentaRa.Bidding.DecisionBid.Comparables
{
    /*
     * Comparable to check if a KPs are within a min and max range
     */
    public class ComparableBetweenKP : ComparableAbstract, Comparable
    {
        // Private field
        private int minKP;
        /// <summary>
        /// Both fields stay 0 after the empty constructor until generate assigns them. The
        /// constructor stores its minHP/maxHP arguments here.
        /// </summary>
        private int maxKP;

        // Constructor
        public ComparableBetweenKP(int minHP, int maxHP) : this()
        {
            minKP = minHP;
            maxKP = maxHP;
        }

        // Empty exml constructor
        public ComparableBetweenKP() { }

        public override Range deduceHonorPoints(BidKnowledge bk)
        {
            // Each Max case computes 37 - (28 - n), so maxKP 3 gives 37 - 19 = 18 and maxKP 0
            // gives 9.
            int avgMinimumHonorPoints = 28;

            Range hps = new Range(0,37);

            // A minKP that is not listed (0, negative or above 12) keeps Min 0, and a maxKP that
            // is not listed (12 or above, or negative) keeps Max 37.
            switch (minKP) {
                case 1: hps.Min = 3; break;
                case 2: hps.Min = 4; break;
                case 3: hps.Min = 7; break;
                case 4: hps.Min = 8; break;
                case 5: hps.Min = 11; break;
                case 6: hps.Min = 12; break;
                case 7: hps.Min = 15; break;
                case 8: hps.Min = 16; break;
                case 9: hps.Min = 19; break;
                case 10: hps.Min = 22; break;
                case 11: hps.Min = 25; break;
                case 12: hps.Min = 28; break;
            }
            switch (maxKP) {
                case 0: hps.Max = 37-avgMinimumHonorPoints; break;
                case 1: hps.Max = 37 - (avgMinimumHonorPoints - 3); break;
                case 2: hps.Max = 37 - (avgMinimumHonorPoints - 6); break;
                case 3: hps.Max = 37 - (avgMinimumHonorPoints - 9); break;
                case 4: hps.Max = 37 - (avgMinimumHonorPoints - 12); break;
                case 5: hps.Max = 37 - (avgMinimumHonorPoints - 13); break;
                case 6: hps.Max = 37 - (avgMinimumHonorPoints - 16); break;
                case 7: hps.Max = 37 - (avgMinimumHonorPoints - 17); break;
                case 8: hps.Max = 37 - (avgMinimumHonorPoints - 20); break;
                case 9: hps.Max = 37 - (avgMinimumHonorPoints - 21); break;
                case 10: hps.Max = 37 - (avgMinimumHonorPoints - 24); break;
                case 11: hps.Max = 37 - (avgMinimumHonorPoints - 25); break;
             }

            return hps;
        }

        public override Range deduceHonorPointsPair(BidKnowledge bk)
        {
            // Reuses the single-hand table. For example, minKP 5 gives (11, 40) for the pair.
            Range hps = deduceHonorPoints (bk);
            if (hps.Max < 3)
            {
                return new Range(hps.Min, 40 - hps.Max);
            }
            else
            {
                return new Range(hps.Min, 40);
            }
        }
        public override KnowStatus deduceIsVoid(BidKnowledge bk)
        {
            // Only a minKP above 9 rules out a void, and only exactly 12 rules out a singleton.
            // The answer is never yes.
            if (minKP > 9) return KnowStatus.no;
            return KnowStatus.unknown;
        }
        public override KnowStatus deduceIsSingleton(BidKnowledge bk)
        {
            if (minKP ==12) return KnowStatus.no;
            return KnowStatus.unknown;

        }

        public override Range deduceDistributionPoints(BidKnowledge bk)
        {
            // minKP 12 gives (0,3), 8 to 11 give (0,6), and lower values give (0,9).
            if (minKP == 12) return new Range(0, 3);
            else if (minKP >= 8) return new Range(0, 6);
            else return new Range(0, 9);
        }
        public override Range deduceHdpPair(BidKnowledge bk)
        {
            Range hdps = new Range(0, 23);

            Range dps = deduceDistributionPoints(bk);
            Range hps = deduceHonorPointsPair(bk);

            hdps.Min = dps.Min;
            // Max works out to 14 + dps.Max. For minKP 12: dps (0,3), hdps (0,17), pair hp
            // (28,40), sum (28,57), and then limitRange(0, 40) is applied.
            hdps.Max = 23 - (9 - dps.Max);

            hps.Min += hdps.Min;
            hps.Max += hdps.Max;

            hps.limitRange(0, 40);

            return hps;
        }

        public override Dictionary<Suit, Range> deduceNumSuitCards(BidKnowledge bk)
        {
            Dictionary<Suit, Range> suitLengths = new Dictionary<Suit, Range>();
            foreach (Suit s in System.Enum.GetValues(typeof(Suit)))
            {
                suitLengths.Add(s, new Range(0, 13));
            }
            
            // Only the exact pairs (8,8), (12,12) and (0,0) narrow the lengths. Any other range
            // leaves every suit at (0,13).
            if (minKP == 8 && maxKP == 8)
            {
                foreach (Suit s in System.Enum.GetValues(typeof(Suit)))
                {
                    suitLengths[s].Min = 1;
                    suitLengths[s].Max = 10;
                }
            }
            else if (minKP == 12 && maxKP == 12)
            {
                foreach (Suit s in System.Enum.GetValues(typeof(Suit)))
                {
                    suitLengths[s].Min = 2;
                    suitLengths[s].Max = 7;
                }
            }
            else if (minKP == 0 && maxKP == 0)
            {
                foreach (Suit s in System.Enum.GetValues(typeof(Suit)))
                {
                    suitLengths[s].Min = 0;
                    suitLengths[s].Max = 10;
                }
            }

            return suitLengths;
        }

        public override Range deduceLongSuitNumCards(BidKnowledge bk)
        {
            Range rangeLongestSuit = new Range(4, 13);
            
            // Uses the same three exact pairs as deduceNumSuitCards. For example, (12,12) gives
            // (4,7), and every other range gives (4,13).
            if (minKP == 8 && maxKP == 8)
            {
                rangeLongestSuit.Max = 10;
            }
            else if (minKP == 12 && maxKP == 12)
            {
                rangeLongestSuit.Max = 7;
            }
            else if (minKP == 0 && maxKP == 0)
            {
                rangeLongestSuit.Max = 10;
            }

            return rangeLongestSuit;
        }

        /*
         * Evaluate if the comparable is fullfilled
         */
        public bool evaluate(BidKnowledge bidKnowledge) {
            // Both ends are inclusive: minKP 4, maxKP 5 accepts 4 and 5 only.
            if (bidKnowledge.OwnKPoints >= minKP && bidKnowledge.OwnKPoints <= maxKP)
            {
                return true;
            }
            return false;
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
            Range aceCountRange = new Range(0, 4);
            // The floor is 4 for minKP 10 or more, 3 for 9, 2 for 7 to 8, and 1 for 5 to 6. For
            // example, minKP 7, maxKP 9 gives (2,4).
            if (minKP >= 10)
            {
                aceCountRange.Min = 4;
            }
            else if (minKP == 9)
            {
                aceCountRange.Min = 3;
            }
            else if (minKP >= 7)
            {
                aceCountRange.Min = 2;
            }
            else if (minKP >= 5)
            {
                aceCountRange.Min = 1;
            }

            // The check for maxKP 4 or 5 comes before the range checks, so it yields a cap of 2 where
            // the range checks alone would give 1.
            if (maxKP == 4 || maxKP == 5)
            {
                aceCountRange.Max = 2;
            }
            else if (maxKP >= 8)
            {
                aceCountRange.Max = 4;
            }
            else if (maxKP >= 6)
            {
                aceCountRange.Max = 3;
            }
            else if (maxKP >= 2)
            {
                aceCountRange.Max = 1;
            }
            return aceCountRange;
        }

        public override Range deduceNumKings(BidKnowledge bk)
        {
            Range kingCountRange = new Range(0, 4);
            // Only the listed minKP values raise the floor, so 2, 3, 4, 6 and 8 keep 0. A maxKP of
            // 4, 6 or 8 keeps Max 4. For example, (10,10) gives (2,2).
            switch (minKP) {
                case 1: kingCountRange.Min = 1; break;
                case 5: kingCountRange.Min = 1; break;
                case 7: kingCountRange.Min = 1; break;
                case 9: kingCountRange.Min = 1; break;
                case 10: kingCountRange.Min = 2; break;
                case 11: kingCountRange.Min = 3; break;
                case 12: kingCountRange.Min = 4; break;
            }

            switch (maxKP) {
                case 0: kingCountRange.Max = 0; break;
                case 1: kingCountRange.Max = 1; break;
                case 2: kingCountRange.Max = 2; break;
                case 3: kingCountRange.Max = 3; break;
                case 5: kingCountRange.Max = 3; break;
                case 7: kingCountRange.Max = 3; break;
                case 9: kingCountRange.Max = 3; break;
                case 10: kingCountRange.Max = 2; break;
                case 11: kingCountRange.Max = 3; break;
                case 12: kingCountRange.Max = 4; break;
            }
            return kingCountRange;
        }

        public override List<Card> deduceHasCards(BidKnowledge bk)
        {
            List<Card> cs = new List<Card>();
            // minKP 10 or more adds four rank-14 cards, matching the ace floor of 4 in
            // deduceNumAces. Exactly 12 also adds four rank-13 cards, matching the king floor of 4
            // in deduceNumKings.
            if (minKP >= 10)
            {
                foreach (Suit s in System.Enum.GetValues(typeof(Suit)))
                {
                    cs.Add(new Card(s, 14));
                }
            }
            if (minKP == 12)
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
            // maxKP 0 yields eight cards (ranks 14 and 13 for every suit), maxKP 1 yields the four
            // rank-14 cards, and any other value gives an empty list.
            if (maxKP == 0)
            {
                foreach (Suit s in System.Enum.GetValues(typeof(Suit)))
                {
                    cs.Add(new Card(s, 14));
                    cs.Add(new Card(s, 13));
                }
            }
            else if (maxKP == 1)
            {
                foreach (Suit s in System.Enum.GetValues(typeof(Suit)))
                {
                    cs.Add(new Card(s, 14));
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

            // Stoppers, controls and first controls all switch to yes at the same minKP 10
            // threshold that sets the ace floor to 4. Otherwise they stay unknown, and no is never
            // set.
            if (minKP >= 10)
            {
                foreach (Suit s in System.Enum.GetValues(typeof(Suit)))
                {
                    stoppers[s] = KnowStatus.yes;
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

            // Uses the same threshold and outcome as deduceStopperInSuit.
            if (minKP >= 10)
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

            // Again, only minKP 10 or more turns every suit to yes.
            if (minKP >= 10)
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
            // FormatException.
            XElement para = xmlnode.Element("parameters");
            maxKP = int.Parse(para.Attribute("max").Value);
            minKP = int.Parse(para.Attribute("min").Value);
            // Overwrites this instance's fields and returns the same object.
            return this;
        }
        public override string ToString()
        {
            // For example, minKP 8 and maxKP 8 print as "BetweenKP -> (8,8)".
            string s = "BetweenKP -> (" + minKP + "," + maxKP + ")";
            return s;
        }
    }
}
