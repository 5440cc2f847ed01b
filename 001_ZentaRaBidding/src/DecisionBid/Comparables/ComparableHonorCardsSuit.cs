/*
 * Tests whether the count of honor cards in one chosen suit lies inside the inclusive range [min,
 * max]. The deduce overrides map these two counts through fixed tables onto honor point ranges,
 * the length of that suit, ace and king counts, and specific cards held or not held. They also set
 * stopper and control statuses, leaving every other suit unknown. generate fills min, max and the
 * suit from XML and returns the same instance.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ZentaRa.Bidding.ExtendedModel;
using ZentaRa.Model;
using ZentaRa.Utilities;
using System.Xml.Linq;

namespace ZentaRa.Bidding.DecisionBid.Comparables
{

    public class ComparableHonorCardsSuit : ComparableAbstract, Comparable
    {
        /// <summary>
        /// Inclusive lower bound on the suit's honor card count. Values 2 to 5 tighten the
        /// deductions.
        /// </summary>
        private int min;
        /// <summary>
        /// Inclusive upper bound. Values 0 to 3 tighten the honor point maximum, and 0 also marks
        /// cards as not held and the stopper as absent.
        /// </summary>
        private int max;
        private Suit suit;

        public ComparableHonorCardsSuit(int min, int max, Suit s) :this()
        {
            this.min = min;
            this.max = max;
            this.suit = s;
        }

        public ComparableHonorCardsSuit()
        {
        }

        public bool evaluate(ZentaRa.Bidding.ExtendedModel.BidKnowledge bidKnowledge)
        {
            if (bidKnowledge.NumSuitHonorCards[this.suit] >= this.min && bidKnowledge.NumSuitHonorCards[this.suit] <= this.max)
                return true;
            else
                return false;
        }

        public override Range deduceHonorPoints(ZentaRa.Bidding.ExtendedModel.BidKnowledge bk)
        {
            // Each if is independent, so min and max each pick their own bound. min 2/3/4/5 raises
            // the floor to 1/3/6/10, and max 3/2/1/0 lowers the ceiling to 36/34/31/27. Any other
            // value keeps 0 or 37.
            Range range = new Range(0, 37);
            if (this.min == 2)
                range.Min = 1;
            if (this.min == 3)
                range.Min = 3;
            if (this.min == 4)
                range.Min = 6;
            if (this.min == 5)
                range.Min = 10;
   
            if (this.max == 3)
                range.Max = 36;
            if (this.max == 2)
                range.Max = 34;
            if (this.max == 1)
                range.Max = 31;
            if (this.max == 0)
                range.Max = 27;

            return range;
        }

        public override Range deduceHonorPointsPair(ZentaRa.Bidding.ExtendedModel.BidKnowledge bk)
        {
            // Same floors as deduceHonorPoints, but the pair ceiling stays at 40.
            Range range = new Range(0, 40);
            if (this.min == 2)
                range.Min = 1;
            if (this.min == 3)
                range.Min = 3;
            if (this.min == 4)
                range.Min = 6;
            if (this.min == 5)
                range.Min = 10;
            return range;
        }

        public override Range deduceHdpPair(ZentaRa.Bidding.ExtendedModel.BidKnowledge bk)
        {
            Range retRange = new Range(0, 23);
            // The inherited distribution range is added to the pair honor range: its minimum on
            // the low side and distMax+14 on the high side, clamped to 0..40.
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
                retMap.Add(s, new Range(0, 13));
            
            // Only the chosen suit's range is narrowed. The floor becomes min, and the ceiling
            // becomes 13-(5-max), which is max+8. Example: max 2 gives at most 10 cards, and max 5
            // gives 13.
            Range sr = retMap[this.suit];
            sr.Min = this.min;
            sr.Max = 13 - (5 - this.max);

            return retMap;
        }

        public override Dictionary<Suit, Range> deduceNumSuitCardsPair(ZentaRa.Bidding.ExtendedModel.BidKnowledge bk)
        {
            Dictionary<Suit, Range> retMap = new Dictionary<Suit, Range>();
            foreach (Suit s in Enum.GetValues(typeof(Suit)))
                retMap.Add(s, new Range(0, 13));

            Range sr = retMap[this.suit];
            // For the pair only the floor is raised; the ceiling stays at 13.
            sr.Min = this.min;
            return retMap;
        }

        public override Range deduceNumAces(ZentaRa.Bidding.ExtendedModel.BidKnowledge bk)
        {
            // With min 5, at least one ace is deduced; otherwise the full 0..4 range is returned.
            if (this.min == 5)
                return new Range(1, 4);
            else
                return new Range(0, 4);
        }

        public override Range deduceNumKings(ZentaRa.Bidding.ExtendedModel.BidKnowledge bk)
        {
            if (this.min == 5)
                return new Range(1, 4);
            else
                return new Range(0, 4);
        }

        public override List<Card> deduceHasCards(ZentaRa.Bidding.ExtendedModel.BidKnowledge bk)
        {
            List<Card> retList = new List<Card>();

            // With min 5, all five cards of rank 10 through 14 in the suit are listed as held. Any
            // other min returns an empty list.
            if (this.min == 5)
            {
                for (int i = 0; i < 5; ++i)
                {
                    retList.Add(new Card(this.suit, 10 + i));
                }
            }

            return retList;
        }

        public override List<Card> deduceNotHasCards(ZentaRa.Bidding.ExtendedModel.BidKnowledge bk)
        {
            List<Card> retList = new List<Card>();

            // With max 0, all five cards of rank 10 through 14 in the suit are listed as not held.
            if (this.max == 0)
            {
                for (int i = 0; i < 5; ++i)
                {
                    retList.Add(new Card(this.suit, 10 + i));
                }
            }

            return retList;
        }

        public override Dictionary<Suit, KnowStatus> deduceStopperInSuit(ZentaRa.Bidding.ExtendedModel.BidKnowledge bk)
        {
            Dictionary<Suit, KnowStatus> retMap = new Dictionary<Suit, KnowStatus>();
            // min is tested first, so min of 3 or more gives yes even if max were 0. max 0 gives
            // no, and every other case is unknown.
            foreach (Suit s in Enum.GetValues(typeof(Suit)))
                if (s == this.suit && this.min >= 3)
                    retMap.Add(s, KnowStatus.yes);
                else if (s == this.suit && this.max == 0)
                    retMap.Add(s, KnowStatus.no);
                else
                    retMap.Add(s, KnowStatus.unknown);

            return retMap;
        }

        public override Dictionary<Suit, KnowStatus> deduceControlInSuit(ZentaRa.Bidding.ExtendedModel.BidKnowledge bk)
        {
            Dictionary<Suit, KnowStatus> retMap = new Dictionary<Suit, KnowStatus>();
            // Yes only for the chosen suit when min is at least 4.
            foreach (Suit s in Enum.GetValues(typeof(Suit)))
                if (s == this.suit && this.min >= 4)
                    retMap.Add(s, KnowStatus.yes);
                else
                    retMap.Add(s, KnowStatus.unknown);

            return retMap;
        }

        public override Dictionary<Suit, KnowStatus> deduceFirstControlInSuit(ZentaRa.Bidding.ExtendedModel.BidKnowledge bk)
        {
            Dictionary<Suit, KnowStatus> retMap = new Dictionary<Suit, KnowStatus>();
            // Yes only for the chosen suit when min is 5.
            foreach (Suit s in Enum.GetValues(typeof(Suit)))
                if (s == this.suit && this.min >= 5)
                    retMap.Add(s, KnowStatus.yes);
                else
                    retMap.Add(s, KnowStatus.unknown);

            return retMap;
        }



        public Comparable generate(XElement xmlnode)
        {
            XElement node = xmlnode.Element("parameters");
            this.max = Int32.Parse(node.Attribute("max").Value);
            this.min = Int32.Parse(node.Attribute("min").Value);
            // Takes the first suit from the stringToSuit result for the "suit" attribute.
            this.suit = Utils.stringToSuit(node.Attribute("suit").Value)[0];

            return this;
        }

        public override String ToString()
        {
            String retStr = "HonorCardsSuit -> (" + this.min + "," + this.max + "," + this.suit + ") ";
            return retStr;
        }
    }
}
