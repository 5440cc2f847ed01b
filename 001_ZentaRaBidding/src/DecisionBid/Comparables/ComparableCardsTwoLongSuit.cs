/*
 * Represents a bidding condition on the combined length of the player's two longest suits, checked
 * against an inclusive min..max through BidKnowledge.CardsTwoLongsSuits. The deductions translate
 * those bounds, through fixed thresholds, into honor and distribution ranges, void and singleton
 * answers, per-suit lengths and the length of the single longest suit. deduceHdpPair combines this
 * class's distribution range with the inherited pair honor range. The bounds come from the
 * constructor or from generate reading XML.
 */
using ZentaRa.Bidding.DecisionBid.Comparables;
using ZentaRa.Bidding.ExtendedModel;
using ZentaRa.Model;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;

namespace ZentaRa.Bidding.DecisionBid.Comparables {
    public class ComparableCardsTwoLongSuit : ComparableAbstract, Comparable {
        /// <summary>
        /// Inclusive bounds on the total cards of the two longest suits; both default to 0.
        /// </summary>
        private int min, max;

        public ComparableCardsTwoLongSuit(int min, int max)
            : this() {
            this.min = min;
            this.max = max;
        }

        // para manusear a serializacao a partir do XML
        public ComparableCardsTwoLongSuit() {

        }

        /// <summary>
        /// Both ends are inclusive: min 8 with max 9 accepts totals of 8 or 9.
        /// </summary>
        public bool evaluate(BidKnowledge bidKnowledge) {
            // Se caso tem o bom numero de cartas e restricoes
            if (bidKnowledge.CardsTwoLongsSuits >= min && bidKnowledge.CardsTwoLongsSuits <= max) {
                return true;
            } else {
                return false;
            }
        }

        public override Range deduceHonorPoints(BidKnowledge bk) {
            Range r = new Range(0, 37);

            // The ceiling drops as the two suits hold more cards: min 8 caps at 36 and min 13 at
            // 20. Values of min below 8 keep 37.
            if (min == 13) {
                r.Max = 20;
            } else if (min == 12) {
                r.Max = 24;
            } else if (min == 11) {
                r.Max = 28;
            } else if (min == 10) {
                r.Max = 31;
            } else if (min == 9) {
                r.Max = 34;
            } else if (min == 8) {
                r.Max = 36;
            }

            return r;

        }

        public override KnowStatus deduceIsVoid(BidKnowledge bk) {
            // Twelve or more cards in two suits leave at most one card for the other two, so one
            // of them must be empty.
            if (min >= 12) {
                return KnowStatus.yes;
            }
            return KnowStatus.unknown;
        }

        public override KnowStatus deduceIsSingleton(BidKnowledge bk) {
            if (min >= 12) {
                return KnowStatus.yes;
            }
            return KnowStatus.unknown;
        }

        public override Range deduceDistributionPoints(BidKnowledge bk) {
            Range r = new Range(0, 9);

            // The floor is min - 7, so min 9 gives 2. The ceiling comes from max through a table,
            // for example 10 gives 4.
            if (min >= 7) {
                r.Min = min - 7;
            }

            if (max == 7) {
                r.Max = 0;
            } else if (max == 8) {
                r.Max = 2;
            } else if (max == 9) {
                r.Max = 3;
            } else if (max == 10) {
                r.Max = 4;
            } else if (max == 11) {
                r.Max = 6;
            } else if (max == 12) {
                r.Max = 7;
            } else if (max == 13) {
                r.Max = 9;
            }

            return r;
        }

        public override Range deduceHdpPair(BidKnowledge bk) {
            Range r = new Range(0, 23);

            Range distPoints = deduceDistributionPoints(bk);
            Range honorPoints = deduceHonorPointsPair(bk);

            // The added range is distribution Min..(14 + distribution Max); max 10 gives 0..18. It
            // is added to the inherited pair honor range and then passed to limitRange(0, 40).
            r.Min = distPoints.Min;
            r.Max = 23 - (9 - distPoints.Max);

            honorPoints.Min = honorPoints.Min + r.Min;
            honorPoints.Max = honorPoints.Max + r.Max;

            honorPoints.limitRange(0, 40);

            return honorPoints;
        }

        public override Dictionary<Suit, Range> deduceNumSuitCards(BidKnowledge bk) {
            Dictionary<Suit, Range> ret = new Dictionary<Suit, Range>();

            // Every suit gets the same range. A total of exactly 7 forces a 4-3-3-3 shape, so each
            // suit has 3..4 cards. A max of 8 gives 1..5, and larger totals only lower the
            // ceiling.
            foreach (Suit itemB in Enum.GetValues(typeof(Suit))) {
                Range r = new Range(0, 13);

                if (min == 7 && max == 7) {
                    r.Min = 3;
                    r.Max = 4;
                } else if (max == 8) {
                    r.Min = 1;
                    r.Max = 5;
                } else if (max == 9) {
                    r.Max = 7;
                } else if (max == 10) {
                    r.Max = 8;
                } else if (max == 11) {
                    r.Max = 10;
                } else if (max == 12) {
                    r.Max = 11;
                }

                ret.Add(itemB, r);

            }
            return ret;
        }

        public override Range deduceLongSuitNumCards(BidKnowledge bk) {

            Range r = new Range(4, 13);

            if (min >= 7 && max <= 13) {
                // The floor is min/2 rounded up, so min 9 gives 5. The ceiling starts at 4 before
                // the loop adds to it.
                r.Min = (int)Math.Truncate((double)(min + 1) / 2);
                r.Max = 4;

                for (int i = 8; i <= max; i++) {
                    // The step uses i's parity, so each value from 8 up to max adds 1 or 2 cards;
                    // for example max 9 gives 7.
                    r.Max = r.Max + ((i % 2) + 1);
                }
            }

            return r;

        }

        public override Dictionary<Suit, Range> deduceNumSuitCardsPair(BidKnowledge bk) {
            Dictionary<Suit, Range> ret = new Dictionary<Suit, Range>();

            foreach (Suit itemB in Enum.GetValues(typeof(Suit))) {
                Range r = new Range(0, 13);

                // On the partner side, only floors are set: 3 when max is 7 and 1 when max is 8.
                // All ceilings stay 13.
                if (max == 7) {
                    r.Min = 3;
                } else if (max == 8) {
                    r.Min = 1;
                }
                ret.Add(itemB, r);
            }

            return ret;
        }

        public Comparable generate(XElement xmlnode) {
            /// <condition type="CardsTwoLongSuit">
            /// <parameters max="9" min="6"/>
            /// </condition>
            XElement queriesElement = xmlnode.Element("parameters");
            // Reads max and min from the parameters child and returns this instance, now
            // configured.
            max = int.Parse(queriesElement.Attribute("max").Value);
            min = int.Parse(queriesElement.Attribute("min").Value);
            return this;
        }

        public override string ToString() {
            string str = "CardsTwoLongSuit -> (" + min + "," + max + ") ";
            return str;
        }
    }
}
