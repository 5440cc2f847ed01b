/*
 * Bidding condition on whether a hand holds a void, checked against BidKnowledge.IsVoid, that also
 * narrows what the hand can hold once it is met: honour points, distribution points, suit lengths,
 * the longest suit, aces and kings. The flag comes from the bool constructor or from generate, and
 * every deduce override branches on it alone; only deduceHdpPair uses the BidKnowledge argument,
 * passing it on to the other deductions.
 */
namespace ZentaRa.Bidding.DecisionBid.Comparables {
    using ZentaRa.Bidding.ExtendedModel;
    using ZentaRa.Model;
    using ZentaRa.Utilities;
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Xml.Linq;

    public class ComparableIsVoid : ComparableAbstract, Comparable {
        /// <summary>
        /// Required void status; stays false if only the parameterless constructor runs and
        /// generate is never called.
        /// </summary>
        private bool isVoid;

        public ComparableIsVoid(bool isVoid)
            : this() {
            this.isVoid = isVoid;
        }

        public ComparableIsVoid() { }

        public bool evaluate(BidKnowledge bidKnowledge) {
            return bidKnowledge.IsVoid == isVoid;
        }

        public override Range deduceHonorPoints(BidKnowledge bk) {
            if (isVoid) {
                return new Range(0, 30);
            } else {
                return new Range(0, 37);
            }
        }

        public override KnowStatus deduceIsVoid(BidKnowledge bk) {
            if (isVoid) {
                return KnowStatus.yes;
            } else {
                return KnowStatus.no;
            }
        }

        public override Range deduceDistributionPoints(BidKnowledge bk) {
            if (isVoid) {
                return new Range(2, 8);
            } else {
                return new Range(0, 9);
            }
        }

        /// <summary>
        /// Widens the pair range from deduceHonorPointsPair by a distribution range whose floor is
        /// this hand's minimum and whose cap is 23 less the gap from 9 to this hand's maximum. With
        /// a void, (2,8) gives (2,22), so the pair range gains 2 below and 22 above; without one,
        /// (0,9) gives (0,23). The sum then goes through limitRange(0, 40).
        /// </summary>
        public override Range deduceHdpPair(BidKnowledge bk) {
            Range distPts = new Range(0, 23);
            Range dpPair = deduceDistributionPoints(bk);
            Range hpPair = deduceHonorPointsPair(bk);
            distPts.Min = dpPair.Min;
            distPts.Max = 23 - (9 - dpPair.Max);
            hpPair.Min = hpPair.Min + distPts.Min;
            hpPair.Max = hpPair.Max + distPts.Max;
            hpPair.limitRange(0, 40);
            return hpPair;
        }

        /// <summary>
        /// Without a void every suit is held to 1..10 cards; with one, no suit is picked out as the
        /// void, so each stays 0..13.
        /// </summary>
        public override Dictionary<Suit, Range> deduceNumSuitCards(BidKnowledge bk) {
            Dictionary<Suit, Range> t = new Dictionary<Suit, Range>();
            foreach (Suit suit in Enum.GetValues(typeof(Suit))) {
                    if (!isVoid) {
                        t.Add(suit, new Range(1, 10));
                    } else {
                        t.Add(suit, new Range(0, 13));
                    }
            }
            return t;
        }

        public override Range deduceLongSuitNumCards(BidKnowledge bk) {
            if (!isVoid) {
                return new Range(4, 10);
            } else {
                return new Range(4, 13);
            }
        }

        public override Dictionary<Suit, Range> deduceNumSuitCardsPair(BidKnowledge bk) {
            Dictionary<Suit, Range> t = new Dictionary<Suit, Range>();
            foreach (Suit suit in Enum.GetValues(typeof(Suit))) {
                if (!isVoid) {
                    t.Add(suit, new Range(1, 13));
                } else {
                    t.Add(suit, new Range(0, 13));
                }
            }
            return t;
        }

        public override Range deduceNumAces(BidKnowledge bk) {
            if (isVoid) {
                return new Range(0, 3);
            }
            return new Range(0, 4);
        }

        public override Range deduceNumKings(BidKnowledge bk) {
            if (isVoid) {
                return new Range(0, 3);
            }
            return new Range(0, 4);
        }

        /// <summary>
        /// Overwrites the flag from the bool attribute of the parameters child and returns this
        /// same instance; a missing element or attribute throws NullReferenceException, and text
        /// other than true or false throws FormatException.
        /// </summary>
        public Comparable generate(XElement xmlnode) {
            XElement parameters = xmlnode.Element("parameters");
            this.isVoid = bool.Parse(parameters.Attribute("bool").Value);
            return this;
        }

        public override String ToString() {
            String ret = "IsVoid -->" + isVoid;
            return ret;
        }
    }
}
