/*
 * Tests whether the player's LoserHands count lies between minLoserHands and maxLoserHands,
 * inclusive. It maps those bounds onto limits for honor points, distribution points, combined
 * points, suit lengths, aces, kings, missing cards and controls. A higher minimum lowers upper
 * limits, and a lower maximum raises minimums or proves controls. The bounds come from the
 * constructor or from the "min" and "max" attributes read in generate.
 */
using System;
using System.Collections.Generic;

using ZentaRa.Bidding.ExtendedModel;
using ZentaRa.Model;
using ZentaRa.Utilities;

using System.Xml.Linq;

namespace ZentaRa.Bidding.DecisionBid.Comparables {
    /// <summary>
    /// Checks if the number of loser hands of the player is within the given range
    /// and determines the range of other specifications of the hand.
    /// </summary>
    public class ComparableNumLoserHands : ComparableAbstract, Comparable {
        /// <summary>
        /// Inclusive bounds on the loser count; both stay 0 until set.
        /// </summary>
        private int minLoserHands;
        private int maxLoserHands;

        public ComparableNumLoserHands(int minCards, int maxCards) : this() {
            this.minLoserHands = minCards;
            this.maxLoserHands = maxCards;
        }

        public ComparableNumLoserHands() {
        }

        /// <summary>
        /// Each bound is looked up in its own table. minLoserHands from 0 to 12 sets the maximum,
        /// and maxLoserHands from 0 to 5 sets the minimum. For example, (4,5) yields 2..32. A
        /// minimum of 13 or more, or a maximum of 6 or more, leaves that end at its default of 0 or
        /// 37.
        /// </summary>
        public override Range deduceHonorPoints(BidKnowledge bk) {
            Range range = new Range(0, 37);

            switch(minLoserHands) {
                case 0:
                    range.Max = 37;
                    break;
                case 1:
                    range.Max = 36;
                    break;
                case 2:
                    range.Max = 35;
                    break;
                case 3:
                    range.Max = 34;
                    break;
                case 4:
                    range.Max = 32;
                    break;
                case 5:
                    range.Max = 29;
                    break;
                case 6:
                    range.Max = 26;
                    break;
                case 7:
                    range.Max = 23;
                    break;
                case 8:
                    range.Max = 20;
                    break;
                case 9:
                    range.Max = 16;
                    break;
                case 10:
                    range.Max = 12;
                    break;
                case 11:
                    range.Max = 8;
                    break;
                case 12:
                    range.Max = 4;
                    break;
            }

            switch(maxLoserHands) {
                case 0:
                    range.Min = 10;
                    break;
                case 1:
                    range.Min = 10;
                    break;
                case 2:
                    range.Min = 6;
                    break;
                case 3:
                    range.Min = 6;
                    break;
                case 4:
                    range.Min = 3;
                    break;
                case 5:
                    range.Min = 2;
                    break;                
            }

            return range;
        }

        /// <summary>
        /// Takes the player's own minimum and allows up to 40 for the partnership.
        /// </summary>
        public override Range deduceHonorPointsPair(BidKnowledge bk) {
            return new Range(deduceHonorPoints(bk).Min, 40);
        }

        /// <summary>
        /// More than 9 losers rules out a void; a lower minimum leaves it unknown.
        /// </summary>
        public override KnowStatus deduceIsVoid(BidKnowledge bk) {
            if (minLoserHands > 9)
                return KnowStatus.no;

            return KnowStatus.unknown;
        }

        /// <summary>
        /// More than 10 losers rules out a singleton as well.
        /// </summary>
        public override KnowStatus deduceIsSingleton(BidKnowledge bk) {
            if (minLoserHands > 10)
                return KnowStatus.no;

            return KnowStatus.unknown;
        }

        public override Range deduceDistributionPoints(BidKnowledge bk) {
            // Each loser above 3 takes one point off the maximum, so a minimum of 6 gives 0..6.
            // The minimum is always 0.
            if (minLoserHands > 3)
                return new Range(0, 9 - (minLoserHands - 3));

            return new Range(0, 9);
        }

        /// <summary>
        /// Builds a distribution band from deduceDistributionPoints. Its Min equals distPoints.Min,
        /// and its Max is 23 minus the points distPoints lost from 9. It adds both ends to the
        /// partnership honor range and bounds the sum with limitRange(0, 40). For example, (6,8)
        /// gives distribution 0..6, a band of 0..20, and honor 0..40, so the sum is 0..60 before
        /// limitRange.
        /// </summary>
        public override Range deduceHdpPair(BidKnowledge bk) {
            Range hdp = new Range(0, 23);
            Range distPoints = deduceDistributionPoints(bk);
            Range honorPoints = deduceHonorPointsPair(bk);

            hdp.Min = distPoints.Min;
            hdp.Max = 23 - (9 - distPoints.Max);

            honorPoints.Min += hdp.Min;
            honorPoints.Max += hdp.Max;

            honorPoints.limitRange(0, 40);

            return honorPoints;
        }

        public override Dictionary<Suit, Range> deduceNumSuitCards(BidKnowledge bk) {
            Dictionary<Suit, Range> final = new Dictionary<Suit, Range>();

            foreach (Suit suit in Enum.GetValues(typeof(Suit))) {
                final.Add(suit, new Range(0, 13));
            }

            // The singleton test comes first. Ruling out singletons (more than 10 losers) implies
            // no void too, so every suit needs 2 cards; otherwise ruling out only voids needs 1.
            if (deduceIsSingleton(bk) == KnowStatus.no) {
                foreach (Suit suit in Enum.GetValues(typeof(Suit))) {
                    final[suit].Min = 2;
                }
            } else if (deduceIsVoid(bk) == KnowStatus.no) {
                foreach (Suit suit in Enum.GetValues(typeof(Suit))) {
                    final[suit].Min = 1;
                }
            }
            return final;
        }

        /// <summary>
        /// Keeps each suit's lower bound from deduceNumSuitCards and lets every upper bound reach
        /// 13.
        /// </summary>
        public override Dictionary<Suit, Range> deduceNumSuitCardsPair(BidKnowledge bk) {
            Dictionary<Suit, Range> final = new Dictionary<Suit, Range>();

            foreach (KeyValuePair<Suit, Range> pair in deduceNumSuitCards(bk)) {
                final.Add(pair.Key, new Range(pair.Value.Min, 13));
            }
            return final;
        }

        /// <summary>
        /// 10, 11 or 12 losers cap aces at 3, 2 or 1. A maximum of 0 or 1 loser needs at least one
        /// ace.
        /// </summary>
        public override Range deduceNumAces(BidKnowledge bk) {
            Range range = new Range(0, 4);

            switch(minLoserHands) {
                case 10:
                    range.Max = 3;
                    break;
                case 11:
                    range.Max = 2;
                    break;
                case 12:
                    range.Max = 1;
                    break;
            }
            switch(maxLoserHands) {
                case 0:
                    range.Min = 1;
                    break;
                case 1:
                    range.Min = 1;
                    break;
            }

            return range;
        }

        public override Range deduceNumKings(BidKnowledge bk) {
            Range range = new Range(0, 4);

            // Only a hand with no losers at all must hold a king.
            if (maxLoserHands == 0) {
                range.Min = 1;
            }

            return range;
        }

        public override System.Collections.Generic.List<Card> deduceNotHasCards(BidKnowledge bk) {
            List<Card> list = new List<Card>();

            // With 12 losers, the rank-14 card of every suit is listed as absent.
            if(minLoserHands == 12) {
                foreach (Suit suit in Enum.GetValues(typeof(Suit))) {
                    list.Add(new Card(suit, 14));
                }
            }
            return list;
        }

        public override Dictionary<Suit, KnowStatus> deduceControlInSuit(BidKnowledge bk) {
            Dictionary<Suit, KnowStatus> list = new Dictionary<Suit, KnowStatus>();
            foreach (Suit suit in Enum.GetValues(typeof(Suit))) {
                list.Add(suit, KnowStatus.unknown);
            }

            // At most one loser marks control in every suit. The 12-loser check runs afterwards,
            // so its "no" would win if both applied.
            if (maxLoserHands < 2) {
                foreach (Suit suit in Enum.GetValues(typeof(Suit))) {
                    list[suit] = KnowStatus.yes;
                }
            }

            if (minLoserHands == 12) {
                foreach (Suit suit in Enum.GetValues(typeof(Suit))) {
                    list[suit] = KnowStatus.no;
                }
            }

            return list;
        }

        public override Dictionary<Suit, KnowStatus> deduceFirstControlInSuit(BidKnowledge bk) {
            Dictionary<Suit, KnowStatus> list = new Dictionary<Suit, KnowStatus>();
            foreach (Suit suit in Enum.GetValues(typeof(Suit))) {
                list.Add(suit, KnowStatus.unknown);
            }

            // First-round control in every suit is claimed only for a hand with no losers. The
            // 12-loser check again runs last.
            if (maxLoserHands == 0) {
                foreach (Suit suit in Enum.GetValues(typeof(Suit))) {
                    list[suit] = KnowStatus.yes;
                }
            }

            if (minLoserHands == 12) {
                foreach (Suit suit in Enum.GetValues(typeof(Suit))) {
                    list[suit] = KnowStatus.no;
                }
            }

            return list;
        }

        public bool evaluate(BidKnowledge bidKnowledge) {
            BidKnowledge bk = bidKnowledge;

            // Inclusive on both ends: with bounds (4,6), exactly 4 or 6 losers pass.
            if (bk.LoserHands >= minLoserHands && bk.LoserHands <= maxLoserHands)
                return true;
            else 
                return false;
        }

        /// <summary>
        /// Overwrites both bounds on this instance and returns it. A missing element or attribute
        /// throws a NullReferenceException, and non-numeric text makes int.Parse throw.
        /// </summary>
        public Comparable generate(XElement xmlnode) {
            XElement param = xmlnode.Element("parameters");
            maxLoserHands = int.Parse(param.Attribute("max").Value);
            minLoserHands = int.Parse(param.Attribute("min").Value);

            return this;
        }

        public override string ToString() {
            string s = "NumLoserHands -> (" + minLoserHands + "," + maxLoserHands + ")";

            return s;
        }
    }
}
