/*
 * Represents a bidding condition on the length of the player's long suit, bounded by an inclusive
 * min..max. evaluate compares BidKnowledge.CardsLongSuit with those bounds. The deduce overrides
 * turn the same two numbers into ranges for honor points, distribution points, suit lengths, aces
 * and kings, mostly through fixed lookup tables. The bounds come from the two-argument constructor
 * or from generate, which fills them from XML on an instance built with the parameterless
 * constructor. generate must run before evaluate or any deduction on such an instance.
 */
using ZentaRa.Bidding.DecisionBid.Comparables;
using ZentaRa.Bidding.ExtendedModel;
using ZentaRa.Model;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;

namespace ZentaRa.Bidding.DecisionBid.Comparables {
    public class ComparableCardsLongSuit : ComparableAbstract, Comparable {
        /// <summary>
        /// Inclusive bounds on long-suit length; both stay 0 until the two-argument constructor or
        /// generate sets them.
        /// </summary>
        private int min, max;

        public ComparableCardsLongSuit(int min, int max)
            : this() {
            this.min = min;
            this.max = max;
        }

        public ComparableCardsLongSuit() {
        }

        public bool evaluate(BidKnowledge bidKnowledge) {
            // Both ends are inclusive: with min 6 and max 9, a 6-card or 9-card long suit passes,
            // while 5 or 10 cards fail.
            if (bidKnowledge.CardsLongSuit >= min && bidKnowledge.CardsLongSuit <= max) {
                return true;
            } else {
                return false;
            }
        }

        public override Range deduceHonorPoints(BidKnowledge bk)
        {
            // Starts at 0..37 and lets a long suit of min cards lower the ceiling, so min 7 gives
            // 0..31. A min not listed, such as 4, keeps the ceiling at 37.
            Range r = new Range(0, 37);

            switch(min)
            {
                case 5: r.Max = 35; break;
                case 6: r.Max = 33; break;
                case 7: r.Max = 31; break;
                case 8: r.Max = 28; break;
                case 9: r.Max = 25; break;
                case 10: r.Max = 22; break;
                case 11: r.Max = 18; break;
                case 12: r.Max = 14; break;
                case 13: r.Max = 10; break;

            }

            // Only a max of 10 or more raises the floor; for example, min 12 with max 12 yields
            // 6..14.
            switch(max)
            {
                case 10: r.Min = 1; break;
                case 11: r.Min = 3; break;
                case 12: r.Min = 6; break;
                case 13: r.Min = 10; break;

            }

            return r;
        }

        public override Range deduceHonorPointsPair(BidKnowledge bk) {
            // The pair range only gets the floor derived from max, the same value as
            // deduceHonorPoints; its ceiling stays at 40.
            Range r = new Range(0, 40);

            switch (max) {
                case 10: r.Min = 1; break;
             case 11: r.Min = 3; break;
                case 12: r.Min = 6; break;
                case 13: r.Min = 10; break;
            }

            return r;

        }

        public override KnowStatus deduceIsSingleton(BidKnowledge bk) {
            // Only the exact 12-card case answers yes; every other pair of bounds stays unknown.
            if (min == 12 && max == 12) {
                return KnowStatus.yes;
            }
            return KnowStatus.unknown;
        }

        public override Range deduceDistributionPoints(BidKnowledge bk) {
            // The floor is one point per card above four, so min 7 gives Min 3. The ceiling comes
            // from the max table, and a max of 13 is not listed, so it stays at 9. For example,
            // min 6 with max 9 gives 2..6.
            Range r = new Range(0, 9);

            if (min > 4) {
                r.Min = min - 4;
            }

            switch (max) {
                case 4: r.Max = 1; break;
                case 5: r.Max = 3; break;
                case 6: r.Max = 5; break;
                case 7: r.Max = 6; break;
                case 8: r.Max = 6; break;
                case 9: r.Max = 6; break;
                case 10: r.Max = 6; break;
                case 11: r.Max = 7; break;
                case 12: r.Max = 8; break;
            }

            return r;
        }

        public override Range deduceHdpPair(BidKnowledge bk) {
            Range r = new Range(0, 23);

            // The added range is distribution Min..(14 + distribution Max). Min 6 with max 9 gives
            // 2..20, and adding that to the pair range 0..40 gives 2..60 before limitRange(0, 40)
            // is applied.
            Range distPoints = deduceDistributionPoints(bk);
            Range honorPoints = deduceHonorPointsPair(bk);

            r.Min = distPoints.Min;
            r.Max = 23 - (9 - distPoints.Max);


            honorPoints.Min = honorPoints.Min + r.Min;
            honorPoints.Max = honorPoints.Max + r.Max;

            honorPoints.limitRange(0, 40);

            return honorPoints;
        }

        public override Dictionary<Suit, Range> deduceNumSuitCards(BidKnowledge bk) {
            Dictionary<Suit, Range> ret = new Dictionary<Suit, Range>();

            // With a longest suit of at most 4 cards, three suits hold at most 12 cards, so no
            // suit can be empty; that gives each suit 1..4. Any other max gives 0..max.
            foreach (Suit itemB in Enum.GetValues(typeof(Suit))) {
                if (max == 4) {
                    ret.Add(itemB, new Range(1, max));
                }
                else {
                    ret.Add(itemB, new Range(0, max));
                }
            }

            return ret;
        }

        // nao faz nada com o pair
        public override Range deduceLongSuitNumCards(BidKnowledge bk) {
            // A long suit is taken to be at least 4 cards, so a lower min is raised: min 2 with
            // max 6 gives 4..6.
            return new Range(System.Math.Max(4, min), max);
        }

        public override Dictionary<Suit, Range> deduceNumSuitCardsPair(BidKnowledge bk) {
            Dictionary<Suit, Range> ret = new Dictionary<Suit, Range>();

            // Keeps each suit's floor from deduceNumSuitCards but opens the ceiling to 13.
            foreach (KeyValuePair<Suit, Range> pairA in deduceNumSuitCards(bk)) {
                ret.Add(pairA.Key, new Range(pairA.Value.Min, 13));
            }

            return ret;
        }

        public override Range deduceNumAces(BidKnowledge bk) {
            Range r = new Range(0, 4);

            // The ace ceiling falls as the long suit reaches 11 to 13 cards, and min 13 also
            // forces at least one. Min 13 with max 13 therefore gives exactly 1.
            switch (max) {
                case 11: r.Max = 3; break;
                case 12: r.Max = 2; break;
                case 13: r.Max = 1; break;
            }

            if (min == 13) {
                r.Min = 1;
            }

            return r;
        }

        public override Range deduceNumKings(BidKnowledge bk) {
            Range r = new Range(0, 4);

            // Uses the same thresholds as deduceNumAces, applied to kings.
            switch (max) {
                case 11: r.Max = 3; break;
                case 12: r.Max = 2; break;
                case 13: r.Max = 1; break;
            }

            if (min == 13) {
                r.Min = 1;
            }

            return r;
        }

        public Comparable generate(XElement xmlnode) {
            /// <condition type="CardsLongSuit">
            /// <parameters max="9" min="6"/>
            /// </condition>

            XElement queriesElement = xmlnode.Element("parameters");
            // Reads max and min from the parameters child and returns this same instance, now
            // configured. int.Parse throws on a non-numeric value.
            max = int.Parse(queriesElement.Attribute("max").Value);
            min = int.Parse(queriesElement.Attribute("min").Value);
            return this;
        }
        public override string ToString() {
            string str = "Num Cards LongSuit -> ("+min+","+max+") ";
            return str;
        }
    }
}
