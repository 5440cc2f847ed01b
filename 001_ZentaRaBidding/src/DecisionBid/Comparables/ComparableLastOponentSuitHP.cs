/*
 * Bidding condition on the honour points held in the suit of the opponents' most recent bid, with
 * inclusive bounds set by the constructor or by generate from XML. evaluate tests the bounds
 * against BidKnowledge.NumSuitHonorPoints, and the deduce overrides turn the same bounds into
 * limits on distribution, suit lengths, aces, kings, specific cards, stoppers and controls.
 * Suit-specific deductions act only when LastBidCardOponent exists and is not NT; otherwise they
 * return unconstrained or unknown results. The card deductions count A=4, K=3, Q=2, J=1, so a suit
 * holds at most 10.
 */
namespace ZentaRa.Bidding.DecisionBid.Comparables {
    using ZentaRa.Bidding.ExtendedModel;
    using ZentaRa.Model;
    using ZentaRa.Utilities;
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Xml.Linq;

    public class ComparableLastOponentSuitHP : ComparableAbstract, Comparable {
        /// <summary>
        /// Inclusive bounds on honour points in the opponent's suit; generate fills them from the
        /// min and max attributes.
        /// </summary>
        private int minHP;
        private int maxHP;

        public ComparableLastOponentSuitHP(int minHP, int maxHP) : this() {
            this.minHP = minHP;
            this.maxHP = maxHP;
        }

        public ComparableLastOponentSuitHP() { }

        /// <summary>
        /// No opponent bid, or an NT one, leaves no suit to inspect, so the condition fails.
        /// Otherwise the suit's points must lie within the bounds; with 4 and 6, K+Q (5) passes and
        /// A+K (7) does not.
        /// </summary>
        public bool evaluate(BidKnowledge bidKnowledge) {
            if (bidKnowledge.LastBidCardOponent == null || bidKnowledge.LastBidCardOponent.BidSuit == BidSuit.NT) {
                return false;
            }
            if (bidKnowledge.NumSuitHonorPoints[Utils.bidSuitToSuit(bidKnowledge.LastBidCardOponent.BidSuit)] >= minHP
                    && bidKnowledge.NumSuitHonorPoints[Utils.bidSuitToSuit(bidKnowledge.LastBidCardOponent.BidSuit)] <= maxHP) {
                return true;
            }
            return false;
        }

        public override Range deduceHonorPoints(BidKnowledge bk) {
            // Honour points in that suit are at least minHP overall; the upper bound is capped at
            // 37 and at 30 + maxHP, as the other three suits hold at most 30.
            return new Range(minHP, Math.Min(37, 30 + maxHP));
        }

        /// <summary>
        /// Only this suit's floor carries over to the pair; the ceiling is left at 40.
        /// </summary>
        public override Range deduceHonorPointsPair(BidKnowledge bk) {
            return new Range(minHP, 40);
        }

        /// <summary>
        /// Tiered on maxHP alone: 10 or more caps distribution at 9, 6 to 9 at 8, 3 to 5 at 7, 0 to
        /// 2 at 6; a negative maxHP falls through to 0..9.
        /// </summary>
        public override Range deduceDistributionPoints(BidKnowledge bk) {
            if (maxHP >= 10) {
                return new Range(0, 9);
            } else if (maxHP >= 6) {
                return new Range(0, 8);
            } else if (maxHP >= 3) {
                return new Range(0, 7);
            } else if (maxHP >= 0) {
                return new Range(0, 6);
            }
            return new Range(0, 9);
        }

        /// <summary>
        /// Starts every suit at 0..13, then bounds the opponent's suit: minHP exactly 10 gives at
        /// least 4 cards, other values above 7 give 3, above 4 give 2, above 0 give 1; maxHP
        /// exactly 10 allows 13, above 5 allows 12, above 2 allows 11, above 0 allows 10, else 9.
        /// With bounds 8 and 10 that suit becomes 3..13.
        /// </summary>
        public override Dictionary<Suit, Range> deduceNumSuitCards(BidKnowledge bk) {
            Dictionary<Suit, Range> t = new Dictionary<Suit, Range>();
            foreach (Suit suit in Enum.GetValues(typeof(Suit))) {
                t.Add(suit, new Range(0, 13));
            }
            if (bk.LastBidCardOponent != null && bk.LastBidCardOponent.BidSuit != BidSuit.NT) {
                Suit oponentSuit = Utils.bidSuitToSuit(bk.LastBidCardOponent.BidSuit);
                // Range is a reference type here, as t[suit].Max is assigned through the indexer
                // below, so edits to oSRange change the entry in t.
                Range oSRange = t[oponentSuit];
                if (minHP == 10) {
                    oSRange.Min = 4;
                } else if (minHP > 7) {
                    oSRange.Min = 3;
                } else if (minHP > 4) {
                    oSRange.Min = 2;
                } else if (minHP > 0) {
                    oSRange.Min = 1;
                } else {
                    oSRange.Min = 0;
                }
                if (maxHP == 10) {
                    oSRange.Max = 13;
                } else if (maxHP > 5) {
                    oSRange.Max = 12;
                } else if (maxHP > 2) {
                    oSRange.Max = 11;
                } else if (maxHP > 0) {
                    oSRange.Max = 10;
                } else {
                    oSRange.Max = 9;
                }
                // Cards committed to the opponent's suit come off the other suits' ceilings: a
                // floor of 3 caps each of them at 10.
                foreach (Suit suit in Enum.GetValues(typeof(Suit))) {
                    if (suit != oponentSuit) {
                        t[suit].Max = 13 - oSRange.Min;
                    }
                }
            }
            return t;
        }

        /// <summary>
        /// An empty suit (maxHP 0) or a full one (minHP 10) allows a 13-card longest suit; bounds
        /// within 5..7 cap it at 11; anything else at 12.
        /// </summary>
        public override Range deduceLongSuitNumCards(BidKnowledge bk) {
            if (maxHP == 0 || minHP == 10) {
                return new Range(4, 13);
            } else if (minHP >= 5 && maxHP <= 7) {
                return new Range(4, 11);
            }
            return new Range(4, 12);
        }

        /// <summary>
        /// Keeps each suit's floor from deduceNumSuitCards and lifts every ceiling to 13.
        /// </summary>
        public override Dictionary<Suit, Range> deduceNumSuitCardsPair(BidKnowledge bk) {
            Dictionary<Suit, Range> t = new Dictionary<Suit, Range>();
            foreach (KeyValuePair<Suit, Range> pair in deduceNumSuitCards(bk)) {
                t.Add(pair.Key, new Range(pair.Value.Min, 13));
            }
            return t;
        }

        /// <summary>
        /// A floor above 6 needs the ace, since K+Q+J is only 6; a ceiling below 4 rules it out,
        /// leaving at most 3 aces.
        /// </summary>
        public override Range deduceNumAces(BidKnowledge bk) {
            if (minHP > 6) {
                return new Range(1, 4);
            } else if (maxHP < 4) {
                return new Range(0, 3);
            }
            return new Range(0, 4);
        }

        /// <summary>
        /// Likewise a floor above 7 needs the king, as A+Q+J is 7, and a ceiling below 3 rules it
        /// out.
        /// </summary>
        public override Range deduceNumKings(BidKnowledge bk) {
            if (minHP > 7) {
                return new Range(1, 4);
            } else if (maxHP < 3) {
                return new Range(0, 3);
            }
            return new Range(0, 4);
        }

        /// <summary>
        /// Cards of the opponent's suit that every holding within the bounds contains; bounds 9 and
        /// 10 give ace, king and queen, and exactly 10 adds the jack.
        /// </summary>
        public override List<Card> deduceHasCards(BidKnowledge bk) {
            List<Card> result = new List<Card>();
            if (bk.LastBidCardOponent != null && bk.LastBidCardOponent.BidSuit != BidSuit.NT) {
                Suit oS = Utils.bidSuitToSuit(bk.LastBidCardOponent.BidSuit);
                // Without the ace a suit reaches at most 6 (K+Q+J).
                if (minHP >= 7) {
                    result.Add(new Card(oS, 14));// Ace
                }
                // A floor of 8 adds the king, and the jack only at exactly 8 (A+K+J), as 9 is
                // A+K+Q; above 8 adds the king without the jack.
                if (minHP == 8) {
                    result.Add(new Card(oS, 13));// King
                    if (maxHP == 8) {
                        result.Add(new Card(oS, 11));// Jack
                    }
                } else if (minHP > 8) {
                    result.Add(new Card(oS, 13));// King
                }
                // Without the queen a suit reaches at most 8 (A+K+J).
                if (minHP >= 9) {
                    result.Add(new Card(oS, 12));// Queen
                }
                if (minHP == 10) {
                    result.Add(new Card(oS, 11));// Jack
                }
                // Exact totals of 6, 2 and 1 each add the card every holding of that total has:
                // queen (A+Q or K+Q+J), queen, jack. An exact 4 may be the ace or K+J.
                if (minHP == 6 && maxHP == 6) {
                    result.Add(new Card(oS, 12));// Queen
                }
                if (minHP == 2 && maxHP == 2) {
                    result.Add(new Card(oS, 12));// Queen
                }
                if (minHP == 1 && maxHP == 1) {
                    result.Add(new Card(oS, 11));// Jack
                }
            }
            return result;
        }

        /// <summary>
        /// Cards of the opponent's suit that no holding within the bounds contains: exact 9 (A+K+Q)
        /// excludes the jack, exact 8 (A+K+J) and exact 4 (A or K+J) the queen, a ceiling below 4
        /// the ace, below 3 the king, exact 2 (Q) the jack, exact 1 (J) the queen, and 0 both.
        /// </summary>
        public override List<Card> deduceNotHasCards(BidKnowledge bk) {
            List<Card> result = new List<Card>();
            if (bk.LastBidCardOponent != null && bk.LastBidCardOponent.BidSuit != BidSuit.NT) {
                Suit oS = Utils.bidSuitToSuit(bk.LastBidCardOponent.BidSuit);
                if (minHP == 9 && maxHP == 9) {
                    result.Add(new Card(oS, 11));// Jack
                }
                if (minHP == 8 && maxHP == 8) {
                    result.Add(new Card(oS, 12));// Queen
                }
                if (minHP == 4 && maxHP == 4) {
                    result.Add(new Card(oS, 12));// Queen
                }
                if (maxHP < 4) {
                    result.Add(new Card(oS, 14));// Aces
                }
                if (maxHP < 3) {
                    result.Add(new Card(oS, 13));// Kings
                }
                if (minHP == 2 && maxHP == 2) {
                    result.Add(new Card(oS, 11));// Jack
                }
                if (minHP == 1 && maxHP == 1) {
                    result.Add(new Card(oS, 12));// Queen
                }
                if (maxHP == 0) {
                    result.Add(new Card(oS, 11));// Jack
                    result.Add(new Card(oS, 12));// Queen
                }
            }
            return result;
        }

        /// <summary>
        /// Only the opponent's suit is ever decided: at least 4 points marks a stopper, none marks
        /// no stopper, anything between stays unknown.
        /// </summary>
        public override Dictionary<Suit, KnowStatus> deduceStopperInSuit(BidKnowledge bk) {
            Dictionary<Suit, KnowStatus> ret = new Dictionary<Suit, KnowStatus>();
            foreach (Suit s in Enum.GetValues(typeof(Suit))) {
                ret.Add(s, KnowStatus.unknown);
            }
            if (bk.LastBidCardOponent != null && bk.LastBidCardOponent.BidSuit != BidSuit.NT) {
                Suit oS = Utils.bidSuitToSuit(bk.LastBidCardOponent.BidSuit);
                if (minHP >= 4) {
                    ret[oS] = KnowStatus.yes;
                } else if (maxHP == 0) {
                    ret[oS] = KnowStatus.no;
                }
            }
            return ret;
        }

        /// <summary>
        /// Same threshold of 4 as the stopper, but a low count never yields no.
        /// </summary>
        public override Dictionary<Suit, KnowStatus> deduceControlInSuit(BidKnowledge bk) {
            Dictionary<Suit, KnowStatus> ret = new Dictionary<Suit, KnowStatus>();
            foreach (Suit s in Enum.GetValues(typeof(Suit))) {
                ret.Add(s, KnowStatus.unknown);
            }
            if (bk.LastBidCardOponent != null && bk.LastBidCardOponent.BidSuit != BidSuit.NT) {
                Suit oS = Utils.bidSuitToSuit(bk.LastBidCardOponent.BidSuit);
                if (minHP >= 4) {
                    ret[oS] = KnowStatus.yes;
                }
            }
            return ret;
        }

        public override Dictionary<Suit, KnowStatus> deduceFirstControlInSuit(BidKnowledge bk) {
            Dictionary<Suit, KnowStatus> ret = new Dictionary<Suit, KnowStatus>();
            foreach (Suit s in Enum.GetValues(typeof(Suit))) {
                ret.Add(s, KnowStatus.unknown);
            }
            if (bk.LastBidCardOponent != null && bk.LastBidCardOponent.BidSuit != BidSuit.NT) {
                Suit oS = Utils.bidSuitToSuit(bk.LastBidCardOponent.BidSuit);
                // First-round control is marked True at 7 or more, the band in which
                // deduceHasCards lists the ace.
                if (minHP >= 7) {
                    ret[oS] = KnowStatus.yes;
                }
            }
            return ret;
        }

        /// <summary>
        /// Parses max before min and returns this instance; a missing element or attribute throws
        /// NullReferenceException, and non-numeric text throws FormatException.
        /// </summary>
        public Comparable generate(XElement xmlnode) {
            XElement parameters = xmlnode.Element("parameters");
            this.maxHP = int.Parse(parameters.Attribute("max").Value);
            this.minHP = int.Parse(parameters.Attribute("min").Value);
            return this;
        }

        public override String ToString() {
            String ret = "ComparableLastOponentSuitHP -- BetweenHP -> (" + minHP + "," + maxHP + ")";
            return ret;
        }
    }
}
