/*
 * Tests whether the hand's ace count lies inside the inclusive range [min, max]. The deduce
 * overrides derive facts from those bounds. Honor points are counted at 4 per ace. Holding all
 * four aces (min 4) rules out a void, gives every suit at least one card, lists every ace as held
 * and marks stoppers and controls in all suits. Holding no aces (max 0) lists every ace as not
 * held. generate fills both bounds from XML and returns the same instance.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ZentaRa.Bidding.ExtendedModel;
using ZentaRa.Model;
using System.Xml.Linq;

namespace ZentaRa.Bidding.DecisionBid.Comparables
{

    public class ComparableNumAces : ComparableAbstract, Comparable
    {
        private int min;
        private int max;

        /// <summary>
        /// Parameters come in the order max, then min. Swapping them at a call site inverts the
        /// range.
        /// </summary>
        public ComparableNumAces(int max, int min) : this()
        {
            this.min = min;
            this.max = max;
        }

        public ComparableNumAces()
        {
        }

        public bool evaluate(ZentaRa.Bidding.ExtendedModel.BidKnowledge bidKnowledge)
        {
            if (bidKnowledge.NumAces >= this.min && bidKnowledge.NumAces <= this.max)
                return true;
            else
                return false;
        }

        public override Range deduceHonorPoints(ZentaRa.Bidding.ExtendedModel.BidKnowledge bk)
        {
            // The floor is 4 points per required ace. The ceiling is 40-(16-4*max), which is
            // 24+4*max. Example: max 1 gives 28, and max 4 gives 40.
            return new Range(this.min * 4, Math.Min(40, 40 - (16 - this.max * 4)));
        }

        public override Range deduceHonorPointsPair(ZentaRa.Bidding.ExtendedModel.BidKnowledge bk)
        {
            return new Range(this.min * 4, 40);
        }

        public override KnowStatus deduceIsVoid(ZentaRa.Bidding.ExtendedModel.BidKnowledge bk)
        {
            // All four aces put a card in every suit, so a void is ruled out.
            if (this.min == 4)
            {
                return KnowStatus.no;
            }
            return KnowStatus.unknown;
        }

        public override Range deduceDistributionPoints(ZentaRa.Bidding.ExtendedModel.BidKnowledge bk)
        {
            // Each required ace beyond the first lowers the distribution ceiling by one. Example:
            // min 3 gives (0,7).
            if (this.min > 1)
                return new Range(0, 9 - (this.min - 1));
            else
                return new Range(0, 9);
        }

        public override Range deduceHdpPair(ZentaRa.Bidding.ExtendedModel.BidKnowledge bk)
        {
            // Example: min 3 gives distribution (0,7), so the add-on is (0,21). Pair honor (12,40)
            // becomes (12,61), which is clamped to (12,40).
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

            foreach (Suit s in Enum.GetValues(typeof(Suit)))
                if (this.min == 4)
                    retMap.Add(s, new Range(1, 13));
                else
                    retMap.Add(s, new Range(0, 13));

            return retMap;
        }

        public override Range deduceLongSuitNumCards(ZentaRa.Bidding.ExtendedModel.BidKnowledge bk)
        {
            // With max 0, the longest suit holds no ace, so it is capped at 12 cards.
            if (this.max == 0)
                return new Range(4, 12);
            return new Range(4, 13);
        }

        public override Dictionary<Suit, Range> deduceNumSuitCardsPair(ZentaRa.Bidding.ExtendedModel.BidKnowledge bk)
        {
            Dictionary<Suit, Range> retMap = new Dictionary<Suit, Range>();
            // Keeps each suit's single-hand floor but lets the pair hold up to 13 cards.
            foreach (KeyValuePair<Suit, Range> entry in this.deduceNumSuitCards(bk))
                retMap.Add(entry.Key, new Range(entry.Value.Min, 13));
            return retMap;
        }

        public override Range deduceNumAces(ZentaRa.Bidding.ExtendedModel.BidKnowledge bk)
        {
            return new Range(this.min, this.max);
        }

        public override List<Card> deduceHasCards(ZentaRa.Bidding.ExtendedModel.BidKnowledge bk)
        {
            List<Card> retList = new List<Card>();
            // Rank 14 in each of the four suits is listed as held when min is 4.
            if (this.min == 4)
            {
                foreach (Suit s in Enum.GetValues(typeof(Suit)))
                    retList.Add(new Card(s, 14));
            }
            return retList;
        }

        public override List<Card> deduceNotHasCards(ZentaRa.Bidding.ExtendedModel.BidKnowledge bk)
        {
            List<Card> retList = new List<Card>();
            if (this.max == 0)
            {
                foreach (Suit s in Enum.GetValues(typeof(Suit)))
                    retList.Add(new Card(s, 14));
            }
            return retList;
        }

        public override Dictionary<Suit, KnowStatus> deduceStopperInSuit(ZentaRa.Bidding.ExtendedModel.BidKnowledge bk)
        {
            Dictionary<Suit, KnowStatus> retMap = new Dictionary<Suit, KnowStatus>();
            foreach (Suit s in Enum.GetValues(typeof(Suit)))
            {
                retMap.Add(s, KnowStatus.unknown);
            }
            // Each of the three status deductions starts every suit at unknown and switches all
            // four suits to yes only when min is 4.
            if (this.min == 4)
            {
                foreach (Suit s in Enum.GetValues(typeof(Suit)))
                {
                    retMap[s] = KnowStatus.yes;
                }
            }
            return retMap;
        }

        public override Dictionary<Suit, KnowStatus> deduceControlInSuit(ZentaRa.Bidding.ExtendedModel.BidKnowledge bk)
        {
            Dictionary<Suit, KnowStatus> retMap = new Dictionary<Suit, KnowStatus>();
            foreach (Suit s in Enum.GetValues(typeof(Suit)))
            {
                retMap.Add(s, KnowStatus.unknown);
            }
            if (this.min == 4)
            {
                foreach (Suit s in Enum.GetValues(typeof(Suit)))
                {
                    retMap[s] = KnowStatus.yes;
                }
            }
            return retMap;
        }

        public override Dictionary<Suit, KnowStatus> deduceFirstControlInSuit(ZentaRa.Bidding.ExtendedModel.BidKnowledge bk)
        {
            Dictionary<Suit, KnowStatus> retMap = new Dictionary<Suit, KnowStatus>();
            foreach (Suit s in Enum.GetValues(typeof(Suit)))
            {
                retMap.Add(s, KnowStatus.unknown);
            }
            if (this.min == 4)
            {
                foreach (Suit s in Enum.GetValues(typeof(Suit)))
                {
                    retMap[s] = KnowStatus.yes;
                }
            }
            return retMap;
        }


        public Comparable generate(XElement xmlnode)
        {
            // Reads max before min. A missing element or attribute, or a non-numeric value,
            // throws.
            XElement node = xmlnode.Element("parameters");
            this.max = Int32.Parse(node.Attribute("max").Value);
            this.min = Int32.Parse(node.Attribute("min").Value);

            return this;
        }

        public override String ToString()
        {
            String retStr = "NumAces[" + this.min + "," + this.max + "]";
            return retStr;
        }
    }
}
