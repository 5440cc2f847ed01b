/*
 * Tests whether the honor points held in the hand's two longest suits add up to a value inside the
 * inclusive bounds [minHP, maxHP]. evaluate asks getLongSuits for the first long suit among all
 * four suits, removes it, and asks again among the three that remain. The deduce overrides turn
 * the same two bounds into ranges for total and pair honor points, suit lengths, aces and kings.
 * generate fills both bounds from the XML "parameters" element and returns this same instance.
 * Until generate runs, the parameterless constructor leaves both bounds at zero.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ZentaRa.Bidding.ExtendedModel;
using ZentaRa.Model;
using System.Xml.Linq;

namespace ZentaRa.Bidding.DecisionBid.Comparables
{

    public class ComparableHPTwoLongSuit : ComparableAbstract, Comparable
    {
        /// <summary>
        /// Inclusive lower bound on the two-suit honor point sum. It is also read by the
        /// suit-length, ace and king deductions.
        /// </summary>
        private int minHP;
        private int maxHP;

        public ComparableHPTwoLongSuit(int minHP, int maxHP) :this()
        {
            this.minHP = minHP;
            this.maxHP = maxHP;
        }

        public ComparableHPTwoLongSuit()
        {
        }

        public bool evaluate(ZentaRa.Bidding.ExtendedModel.BidKnowledge bidKnowledge)
        {
            List<Suit> suits = new List<Suit>() { Suit.C, Suit.D, Suit.H, Suit.S };
            // ElementAt(0) takes the first suit getLongSuits returns and throws if that sequence
            // is empty.
            Suit s1 = bidKnowledge.getLongSuits(suits).ElementAt(0);
            // Removing s1 before the second call keeps s2 a different suit, so two distinct suits
            // are summed.
            suits.Remove(s1);
            Suit s2 = bidKnowledge.getLongSuits(suits).ElementAt(0);
            // Example: 5 points in s1 and 4 in s2 give 9, which passes for bounds (8,12) and fails
            // for (10,14).
            int sumHP = bidKnowledge.NumSuitHonorPoints[s1] + bidKnowledge.NumSuitHonorPoints[s2];
            if (sumHP >= this.minHP && sumHP <= this.maxHP)
                return true;
            else
                return false;
        }

        public override Range deduceHonorPoints(ZentaRa.Bidding.ExtendedModel.BidKnowledge bk)
        {
            // Upper bound is maxHP plus 18, capped at 37. For maxHP 10 this gives 28, and for
            // maxHP 20 it gives 37.
            return new Range(this.minHP, Math.Min(37, this.maxHP + 18));
        }

        public override Range deduceHonorPointsPair(ZentaRa.Bidding.ExtendedModel.BidKnowledge bk)
        {
            return new Range(this.minHP, 40);
        }

        public override Range deduceHdpPair(ZentaRa.Bidding.ExtendedModel.BidKnowledge bk)
        {
            // Adds the inherited distribution point range to the pair honor range. The upper
            // add-on is 23-(9-distMax), which is distMax+14, so a distribution maximum of 9 adds
            // 23 before the total is clamped to 0..40.
            Range retRange = new Range(0, 23);
            Range distRange = this.deduceDistributionPoints(bk);
            Range honorRange = this.deduceHonorPointsPair(bk);

            retRange.Min = distRange.Min;
            retRange.Max = 23 - (9 - distRange.Max);

            honorRange.Min += retRange.Min;
            honorRange.Max += retRange.Max;
            honorRange.limitRange(0, 40);
            return honorRange;

        }

        public override Dictionary<Suit, Range> deduceNumSuitCards(ZentaRa.Bidding.ExtendedModel.BidKnowledge bk)
        {
            Dictionary<Suit, Range> retMap = new Dictionary<Suit, Range>();
            // Each suit gets the same cap. When maxHP is below 10, the cap is chosen by maxHP
            // alone (0 → 9, 1-2 → 10, 3-5 → 11, 6-9 → 12). Otherwise minHP decides: exactly 10 →
            // 13, 11-14 → 12, 15-17 → 11, 18-19 → 10, 20 → 9. Any other minHP, including 0-9,
            // falls through to 13.
            foreach (Suit s in Enum.GetValues(typeof(Suit)))
                if (this.maxHP == 0)
                {
                    retMap.Add(s, new Range(0, 9));
                }
                else if (this.maxHP < 3)
                {
                    retMap.Add(s, new Range(0, 10));
                }
                else if (this.maxHP < 6)
                {
                    retMap.Add(s, new Range(0, 11));
                }
                else if (this.maxHP < 10)
                {
                    retMap.Add(s, new Range(0, 12));
                }
                else if (this.minHP == 10)
                {
                    retMap.Add(s, new Range(0, 13));
                }
                else if (this.minHP > 10 && this.minHP < 15)
                {
                    retMap.Add(s, new Range(0, 12));
                }
                else if (this.minHP > 10 && this.minHP < 18)
                {
                    retMap.Add(s, new Range(0, 11));
                }
                else if (this.minHP > 10 && this.minHP < 20)
                {
                    retMap.Add(s, new Range(0, 10));
                }
                else if (this.minHP == 20)
                {
                    retMap.Add(s, new Range(0, 9));
                }
                else
                {
                    retMap.Add(s, new Range(0, 13));
                }

            return retMap;
        }

        public override Range deduceLongSuitNumCards(ZentaRa.Bidding.ExtendedModel.BidKnowledge bk)
        {
            // Only the upper bound moves, using the same maxHP thresholds as deduceNumSuitCards.
            // When maxHP is 10 or more, it stays at 13.
            Range retRange = new Range(4,13);
            if (this.maxHP == 0)
            {
                retRange.Max = 9;
            }
            else if (this.maxHP < 3)
            {
                retRange.Max = 10;
            }
            else if (this.maxHP < 6)
            {
                retRange.Max = 11;
            }
            else if (this.maxHP < 10)
            {
                retRange.Max = 12;
            }
            return retRange;
        }


        public override Dictionary<Suit, Range> deduceNumSuitCardsPair(ZentaRa.Bidding.ExtendedModel.BidKnowledge bk)
        {
            Dictionary<Suit, Range> retMap = new Dictionary<Suit, Range>();
            // Keeps each suit's single-hand minimum but widens the pair maximum to 13.
            foreach (KeyValuePair<Suit, Range> entry in this.deduceNumSuitCards(bk))
                retMap.Add(entry.Key, new Range(entry.Value.Min, 13));
            return retMap;
        }

        public override Range deduceNumAces(ZentaRa.Bidding.ExtendedModel.BidKnowledge bk)
        {
            Range retRange = new Range(0, 4);

            // The minimum comes from minHP and the maximum from maxHP, independently. Example:
            // bounds (13,15) give (1,4); bounds (0,5) give (0,3).
            if (this.minHP > 16)
            {
                retRange.Min = 2;
            }
            else if (this.minHP > 12)
            {
                retRange.Min = 1;
            }
            if (this.maxHP < 4)
            {
                retRange.Max = 2;
            }
            else if (this.maxHP < 8)
            {
                retRange.Max = 3;
            }
            return retRange;
        }

        public override Range deduceNumKings(ZentaRa.Bidding.ExtendedModel.BidKnowledge bk)
        {
            Range retRange = new Range(0, 4);

            // Example: bounds (16,20) give (1,4) kings; bounds (0,2) give (0,2).
            if (this.maxHP < 3)
            {
                retRange.Max = 2;
            }
            else if (this.maxHP < 6)
            {
                retRange.Max = 3;
            }

            if (this.minHP > 17)
            {
                retRange.Min = 2;
            }
            else if (this.minHP > 14)
            {
                retRange.Min = 1;
            }
            return retRange;
        }


        public Comparable generate(XElement xmlnode)
        {
            // Reads max before min. A missing element or attribute, or a non-numeric value for
            // Int32.Parse, throws.
            XElement node = xmlnode.Element("parameters");
            this.maxHP = Int32.Parse(node.Attribute("max").Value);
            this.minHP = Int32.Parse(node.Attribute("min").Value);

            return this;
        }

        public override String ToString()
        {
            String retStr = "HPTwoLongSuit -> (" + this.minHP + "," + this.maxHP + ")";
            return retStr;
        }
    }
}
