/*
 * A bidding condition that matches when the number of aces shown in a Blackwood answer is one of
 * an allowed list. From that list it derives bounds on honor points, distribution points, suit
 * lengths, aces and kings, plus known held or missing cards, stoppers and controls. The list comes
 * from the list constructor or from generate, which parses the "nums" attribute. When isFiveAces()
 * is true, the king of the fitted suit counts as a fifth ace. Every deduce method sorts, and some
 * also reverse, the shared list in place, so the caller's list order changes.
 */
using System;
using System.Collections.Generic;
using ZentaRa.Model;
using ZentaRa.Utilities;
using System.Linq;
using System.Xml.Linq;

namespace ZentaRa.Bidding.DecisionBid.Comparables
{
    /// <summary>
    /// Implements Aces Blackwood
    /// </summary>
    public class ComparableAcesBlackwood : ComparableAbstract, Comparable
    {
        /// <summary>
        /// Allowed ace counts, for example {0, 3} or {1, 4}. It stays null until the list
        /// constructor or generate sets it. Its order changes between calls, so each method
        /// re-sorts it before taking a minimum. An empty list makes First throw.
        /// </summary>
        List<int> acesBlackwood;
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="acesBlackwood">Possible number of aces</param>
        public ComparableAcesBlackwood(List<int> acesBlackwood)
            : this()
        {
            this.acesBlackwood = acesBlackwood;
        }
        public ComparableAcesBlackwood()
        {
        }
        public bool evaluate(ExtendedModel.BidKnowledge bidKnowledge)
        {
            // NumAces is the held ace count; the fitted king may be added below.
            int numAces = bidKnowledge.NumAces;
            // With a suit fit in five-aces mode, the fitted king counts as an extra key card. It
            // is found by comparing card names against a rank-13 Card of that suit. Example: 2
            // aces plus the fitted king gives 3.
            if (isFiveAces() && bidKnowledge.FittedSuit != BidSuit.NT && bidKnowledge.Hand.Exists(x => x.getName().Equals(new Card(Utils.bidSuitToSuit(bidKnowledge.FittedSuit), 13).getName())))
            {
                numAces++;
            }
            return acesBlackwood.Contains(numAces);
        }
        public override Range deduceHonorPoints(ExtendedModel.BidKnowledge bk)
        {
            // Sort and then Reverse leave the list in descending order, so the two First calls
            // read the minimum and then the maximum.
            acesBlackwood.Sort();
            int min = acesBlackwood.First();
            acesBlackwood.Reverse();
            int max = acesBlackwood.First();
            // Five-aces minimum: 0 for no key cards, otherwise 3 for the first and 4 for each
            // further one. Example: min 3 gives 3 + 2*4 = 11.
            int minHonor = (min == 0 ? 0 : 3 + Math.Max(0, min - 1) * 4);
            // Five-aces maximum: 40 minus what the other three hands must hold, capped at 37.
            // Example: max 2 gives key value 7, so 40 - (19 - 7) = 28.
            int maxHonor = Math.Min(37, 40 - (19 - (max == 0 ? 0 : 3 + Math.Max(0, max - 1) * 4)));
            // Standard mode: 4 points per ace. Example: {1, 4} gives 4 to min(37, 40 - (16 - 16))
            // = 37; with max 1 the top is 28.
            return new Range(isFiveAces() ? minHonor : min * 4, isFiveAces() ? maxHonor : Math.Min(37, 40 - (16 - max * 4)));
        }
        public override Range deduceHonorPointsPair(ExtendedModel.BidKnowledge bk)
        {
            // The partnership keeps this hand's lower bound, and its upper bound opens to the full
            // 40.
            Range rn = deduceHonorPoints(bk);
            return new Range(rn.Min, 40);
        }
        public override KnowStatus deduceIsVoid(ExtendedModel.BidKnowledge bk)
        {
            acesBlackwood.Sort();
            int min = acesBlackwood.First();
            // Holding all four aces rules out a void; fewer leaves it open.
            if (min >= 4)
            {
                return KnowStatus.no;
            }
            else
            {
                return KnowStatus.unknown;
            }
        }
        public override Range deduceDistributionPoints(ExtendedModel.BidKnowledge bk)
        {
            acesBlackwood.Sort();
            int min = acesBlackwood.First();
            // Each key card beyond the first lowers the distribution ceiling by one. Five-aces
            // mode starts this at min 3, standard mode at min 2. Example: min 4 gives 0 to 6.
            if (isFiveAces())
            {
                if (min > 2)
                {
                    return new Range(0, 9 - (min - 1));
                }
                else
                {
                    return new Range(0, 9);
                }
            }
            if (min > 1)
            {
                return new Range(0, 9 - (min - 1));
            }
            else
            {
                return new Range(0, 9);
            }
        }
        public override List<int> deduceAcesBlackwood(ExtendedModel.BidKnowledge bk)
        {
            // This returns the field itself, so the caller shares the same list that the deduce
            // methods reorder.
            return acesBlackwood;
        }
        public override Dictionary<Suit, Range> deduceNumSuitCards(ExtendedModel.BidKnowledge bk)
        {
            acesBlackwood.Sort();
            int min = acesBlackwood.First();
            Dictionary<Suit, Range> dRes = new Dictionary<Suit, Range>();
            if (isFiveAces())
            {
                foreach (Suit suit in Enum.GetValues(typeof(Suit)))
                {
                    // Only when all five key cards are shown does every suit hold its ace, so each
                    // suit has 1 to 10 cards. The fitted suit also holds the king, so it has 2 to
                    // 10.
                    if (min == 5)
                    {
                        if (bk.FittedSuit != BidSuit.NT && Utils.bidSuitToSuit(bk.FittedSuit) == suit)
                        {
                            dRes.Add(suit, new Range(2, 10));
                        }
                        else
                        {
                            dRes.Add(suit, new Range(1, 10));
                        }
                    }
                    else
                    {
                        dRes.Add(suit, new Range(0, 13));
                    }
                }
            }
            else
            {
                foreach (Suit suit in Enum.GetValues(typeof(Suit)))
                {
                    // Four aces shown means one ace in each suit, so each suit has at least 1
                    // card.
                    if (min == 4)
                    {
                        dRes.Add(suit, new Range(1, 10));
                    }
                    else
                    {
                        dRes.Add(suit, new Range(0, 13));
                    }
                }
            }
            return dRes;
        }
        public override Range deduceLongSuitNumCards(ExtendedModel.BidKnowledge bk)
        {
            acesBlackwood.Sort();
            acesBlackwood.Reverse();
            int max = acesBlackwood.First();
            // With no ace shown, the longest suit can hold at most 12 cards.
            if (max == 0)
            {
                return new Range(4, 12);
            }
            return new Range(4, 13);
        }
        public override Dictionary<Suit, Range> deduceNumSuitCardsPair(ExtendedModel.BidKnowledge bk)
        {
            Dictionary<Suit, Range> res = new Dictionary<Suit, Range>();
            foreach (KeyValuePair<Suit, Range> pair in deduceNumSuitCards(bk))
            {
                // The partnership keeps each suit's minimum from this hand, and its maximum opens
                // to 13.
                res.Add(pair.Key, new Range(pair.Value.Min, 13));
            }
            return res;
        }
        public override Range deduceNumAces(ExtendedModel.BidKnowledge bk)
        {
            acesBlackwood.Sort();
            int min = acesBlackwood.First();
            acesBlackwood.Reverse();
            int max = acesBlackwood.First();
            if (isFiveAces())
            {

                // The fitted king is removed from the key-card count to get aces. The minimum
                // drops by one, floored at 0, and a maximum of 5 becomes 4. A smaller maximum
                // stays unchanged, since it may be made up of aces alone.
                return new Range(Math.Max(0, min - 1), max == 5 ? 4 : max);
            }
            return new Range(min, max);
        }
        public override Range deduceNumKings(ExtendedModel.BidKnowledge bk)
        {
            acesBlackwood.Sort();
            int min = acesBlackwood.First();
            // Five key cards shown means the fitted king is held, so at least one king.
            if (isFiveAces() && min == 5)
            {
                return new Range(1, 4);
            }
            return new Range(0, 4);
        }
        public override List<Card> deduceHasCards(ExtendedModel.BidKnowledge bk)
        {
            List<Card> res = new List<Card>();

            acesBlackwood.Sort();
            int min = acesBlackwood.First();

            if (isFiveAces())
            {
                if (min == 5)
                {

                    foreach (Suit suit in Enum.GetValues(typeof(Suit)))
                    {
                        // Rank 14 is the ace. Every ace is held when all key cards are shown.
                        res.Add(new Card(suit, 14));
                    }
                    if (bk.FittedSuit != BidSuit.NT)
                    {
                        // The fitted king is added only when a trump suit exists.
                        res.Add(new Card(Utils.bidSuitToSuit(bk.FittedSuit), 13));
                    }
                }
            }
            else
            {
                if (min == 4)
                {

                    foreach (Suit suit in Enum.GetValues(typeof(Suit)))
                    {
                        res.Add(new Card(suit, 14));
                    }
                }
            }
            return res;
        }
        public override List<Card> deduceNotHasCards(ExtendedModel.BidKnowledge bk)
        {
            List<Card> res = new List<Card>();

            acesBlackwood.Sort();
            acesBlackwood.Reverse();
            int max = acesBlackwood.First();
            // A maximum of 0 means no ace is held, and in five-aces mode no fitted king either.
            if (max == 0)
            {

                foreach (Suit suit in Enum.GetValues(typeof(Suit)))
                {
                    res.Add(new Card(suit, 14));
                }
                if (isFiveAces())
                {
                    if (bk.FittedSuit != BidSuit.NT)
                    {
                        res.Add(new Card(Utils.bidSuitToSuit(bk.FittedSuit), 13));
                    }
                }
            }

            return res;
        }
        public override Dictionary<Suit, KnowStatus> deduceStopperInSuit(ExtendedModel.BidKnowledge bk)
        {
            Dictionary<Suit, KnowStatus> res = new Dictionary<Suit, KnowStatus>();

            // Each suit starts unknown and becomes yes only when all aces are shown, since an ace
            // stops every suit. Partial counts leave all suits unknown.
            foreach (Suit suit in Enum.GetValues(typeof(Suit)))
            {
                res.Add(suit, KnowStatus.unknown);
            }

            acesBlackwood.Sort();
            int min = acesBlackwood.First();

            if (isFiveAces())
            {
                if (min == 5)
                {

                    foreach (Suit suit in Enum.GetValues(typeof(Suit)))
                    {
                        res[suit] = KnowStatus.yes;
                    }
                }
            }
            else
            {
                if (min == 4)
                {

                    foreach (Suit suit in Enum.GetValues(typeof(Suit)))
                    {
                        res[suit] = KnowStatus.yes;
                    }
                }
            }
            return res;
        }

        public override Dictionary<Suit, KnowStatus> deduceControlInSuit(ExtendedModel.BidKnowledge bk)
        {
            Dictionary<Suit, KnowStatus> res = new Dictionary<Suit, KnowStatus>();

            foreach (Suit suit in Enum.GetValues(typeof(Suit)))
            {
                res.Add(suit, KnowStatus.unknown);
            }

            // The same rule as the stoppers: all aces shown gives every suit a control.
            acesBlackwood.Sort();
            int min = acesBlackwood.First();

            if (isFiveAces())
            {
                if (min == 5)
                {

                    foreach (Suit suit in Enum.GetValues(typeof(Suit)))
                    {
                        res[suit] = KnowStatus.yes;
                    }
                }
            }
            else
            {
                if (min == 4)
                {

                    foreach (Suit suit in Enum.GetValues(typeof(Suit)))
                    {
                        res[suit] = KnowStatus.yes;
                    }
                }
            }
            return res;
        }

        public override Dictionary<Suit, KnowStatus> deduceFirstControlInSuit(ExtendedModel.BidKnowledge bk)
        {
            Dictionary<Suit, KnowStatus> res = new Dictionary<Suit, KnowStatus>();

            foreach (Suit suit in Enum.GetValues(typeof(Suit)))
            {
                res.Add(suit, KnowStatus.unknown);
            }

            // First-round controls follow the same all-aces rule.
            acesBlackwood.Sort();
            int min = acesBlackwood.First();

            if (isFiveAces())
            {
                if (min == 5)
                {

                    foreach (Suit suit in Enum.GetValues(typeof(Suit)))
                    {
                        res[suit] = KnowStatus.yes;
                    }
                }
            }
            else
            {
                if (min == 4)
                {

                    foreach (Suit suit in Enum.GetValues(typeof(Suit)))
                    {
                        res[suit] = KnowStatus.yes;
                    }
                }
            }
            return res;
        }

        /// <summary>
        /// Generate a Comparable by parsing an XML Element
        /// </summary>
        /// <param name="xmlnode">The XML Element containing the comparable</param>
        /// <returns>The comparable generated</returns>
        public Comparable generate(XElement xmlnode)
        {
            // A missing "parameters" element or "nums" attribute throws NullReferenceException.
            // This instance is filled in and returned.
            XElement cmp = xmlnode.Element("parameters");
            acesBlackwood = Utils.stringToInts(cmp.Attribute("nums").Value);
            return this;
        }

        public override string ToString()
        {
            // This lists the allowed counts in their current order, which the deduce methods may
            // have changed.
            string res = "AcesBlackwood ->" + Utils.toStringList(acesBlackwood);
            return res;

        }

    }
}
