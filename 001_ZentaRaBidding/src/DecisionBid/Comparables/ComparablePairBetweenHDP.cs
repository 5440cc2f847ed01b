/*
 * Tests whether a bidding state's TeamHDP range lies inside a configured min–max band, and derives
 * what that band implies about an individual range. The bounds come from the two-argument
 * constructor or from generate, which fills them from XML on an instance made with the
 * parameterless constructor. Most deduce methods start from HDPIndPromised, which subtracts the
 * partner's last promised total-point minimum from the band. They then map that range through
 * fixed thresholds into point ranges, suit lengths, ace and king counts, card lists and per-suit
 * KnowStatus maps. deduceHonorPointsPair and deduceHdpPair work from the configured bounds
 * directly.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;

using ZentaRa.Model;
using ZentaRa.Bidding.ExtendedModel;

namespace ZentaRa.Bidding.DecisionBid.Comparables
{
    /// <summary>
    /// The only state is the two bounds; generate overwrites them in place and returns the same
    /// object it was called on.
    /// </summary>
    public class ComparablePairBetweenHDP:ComparableAbstract, Comparable
    {
        /// <summary>
        /// Inclusive lower bound of the band. evaluate requires the team minimum to reach it, and
        /// deduceHonorPointsPair keys its table on it.
        /// </summary>
        private int min;

        /// <summary>
        /// Inclusive upper bound of the band; it also caps the result of deduceHonorPointsPair.
        /// </summary>
        private int max;

        public ComparablePairBetweenHDP(int min, int max)
            : this()
        {
            this.min = min;
            this.max = max;
        }

        /// <summary>
        /// Leaves min and max at 0 until generate fills them; the two-argument constructor chains
        /// here before setting the bounds.
        /// </summary>
        public ComparablePairBetweenHDP()
        {

        }
        /// <summary>
        /// Copies TeamHDP into a new Range so the clamp does not touch bidKnowledge, then requires
        /// the whole range inside [min, max]. Example: with band 20..25, a team range of 22..24
        /// gives true and 18..24 gives false.
        /// </summary>
        public bool evaluate(BidKnowledge bidKnowledge)
        {
            Range r = new Range(bidKnowledge.TeamHDP.Min,bidKnowledge.TeamHDP.Max);
            r.limitRange(new Range(0,40));

            if (r.Min >= min && r.Max <= max) return true;

            return false;
        }

        /// <summary>
        /// Turns the pair band into an individual range by removing what the partner's last bid
        /// card already promised. Every deduce method except deduceHonorPointsPair and
        /// deduceHdpPair starts here.
        /// </summary>
        private Range HDPIndPromised(BidKnowledge bk)
        {
            BidCard last = bk.LastBidCardPartner;

            Range r = new Range(0, 40);
            // With no partner bid card, the band is returned as configured, without the 0..40
            // limit applied below.
            if (last == null)
            {
                r.Min = min;
                r.Max = max;
                return r;
            }
            // Both bounds subtract the partner's promised minimum. Example: band 25..27 with a
            // promised minimum of 12 gives 13..15, which limitRange then bounds to 0..40.
            r.Min = min - last.TotalPointsPromised.Min;
            r.Max = max - last.TotalPointsPromised.Min;
            r.limitRange(0, 40);
            return r;
        }
        /// <summary>
        /// Lowers the individual minimum by 9, floored at 0, and keeps the maximum. Example: 13..15
        /// becomes 4..15, and 5..15 becomes 0..15.
        /// </summary>
        public override Range deduceHonorPoints(BidKnowledge bk)
        {
            Range r = HDPIndPromised(bk);
            return new Range(Math.Max(0,r.Min -9),r.Max);
        }

        /// <summary>
        /// Maps min through a step table to a minimum and uses max as the maximum. Example: min 22
        /// falls in 21..23, so a band of 22..26 gives 5..26.
        /// </summary>
        public override Range deduceHonorPointsPair(BidKnowledge bk)
        {
            Range r = new Range(0, max);
            // A min below 14 or above 40 matches no branch and keeps the minimum at 0.
            if (min == 14 || min == 15)
            {
                r.Min = 1;
            }else if (min >= 16 && min < 19)
            {
                r.Min = 2;
            }else if (min == 19)
            {
                r.Min = 3;
            }else if (min == 20)
            {
                r.Min = 4;
            }else if (min >= 21 && min < 24)
            {
                r.Min = 5;
            }else if (min == 24)
            {
                r.Min = 6;
            }else if (min == 25)
            {
                r.Min = 7;
            }else if (min == 26 || min == 27)
            {
                r.Min = 8;
            }else if (min == 28 || min == 29)
            {
                r.Min = 9;
            }else if (min == 30)
            {
                r.Min = 10;
            }else if (min == 31)
            {
                r.Min = 11;
            }else if (min == 32 || min == 33)
            {
                r.Min = 12;
            }else if (min == 34)
            {
                r.Min = 13;
            }else if (min == 35)
            {
                r.Min = 14;
            }else if (min == 36 || min == 37)
            {
                r.Min = 15;
            }else if (min == 38)
            {
                r.Min = 16;
            }else if (min == 39)
            {
                r.Min = 17;
            }else if (min == 40)
            {
                r.Min = 18;
            }    

            return r;
        }

        /// <summary>
        /// Rules out a void only when the individual range sits at either extreme: a minimum above
        /// 33 or a maximum below 3. Everything in between stays unknown.
        /// </summary>
        public override KnowStatus deduceIsVoid(BidKnowledge bk)
        {
            Range r = HDPIndPromised(bk);
            if (r.Min > 33) return KnowStatus.no;
            if (r.Max < 3) return KnowStatus.no;
            return KnowStatus.unknown;
        }

        /// <summary>
        /// Same pattern as deduceIsVoid with tighter limits: a minimum above 36 or a maximum below
        /// 2.
        /// </summary>
        public override KnowStatus deduceIsSingleton(BidKnowledge bk)
        {
            
            Range r = HDPIndPromised(bk);
            if (r.Min > 36) return KnowStatus.no;
            if (r.Max < 2) return KnowStatus.no;
            return KnowStatus.unknown;
        }

        /// <summary>
        /// Caps the range at 9 or at the individual maximum, whichever is smaller. Example: maximum
        /// 5 gives 0..5, and maximum 15 gives 0..9.
        /// </summary>
        public override Range deduceDistributionPoints(BidKnowledge bk)
        {
            Range r = HDPIndPromised(bk);
            return new Range(0,Math.Min(9,r.Max));
        }

        /// <summary>
        /// Returns a fresh copy, so callers can change it without altering anything shared.
        /// </summary>
        public override Range deduceTotalPoints(BidKnowledge bk)
        {
            Range r = HDPIndPromised(bk);

            return new Range(r.Min,r.Max);
        }

        /// <summary>
        /// Returns the configured band itself, without the partner adjustment.
        /// </summary>
        public override Range deduceHdpPair(BidKnowledge bk)
        {
            return new Range(min, max);
        }

        /// <summary>
        /// Starts every suit at 0..13, then narrows the lengths in two passes: first from the
        /// minimum, then from the maximum. The second pass overwrites the first wherever both
        /// match.
        /// </summary>
        public override Dictionary<Suit, Range> deduceNumSuitCards(BidKnowledge bk)
        {
            Dictionary<Suit, Range> dict = new Dictionary<Suit, Range>();
            Range r = HDPIndPromised(bk);

            foreach (Suit suit in Enum.GetValues(typeof(Suit)))
            {
                // Each suit needs its own Range, because the later steps change the entries in
                // place through dict[suit]. Such assignments compile only if Range is a reference
                // type.
                dict.Add(suit, new Range(0, 13));
            }

            // Only minimums of 34 and above change anything. A minimum of 37 fixes every suit at
            // 3..4, 36 gives 1..4, and 34 or 35 gives 1..6.
            if (r.Min == 37)
            {
                foreach (Suit suit in Enum.GetValues(typeof(Suit)))
                {
                    dict[suit].Min = 3;
                    dict[suit].Max = 4;
                }

            }else if (r.Min == 36)
            {
                foreach (Suit suit in Enum.GetValues(typeof(Suit)))
                {
                    dict[suit].Min = 1;
                    dict[suit].Max = 4;
                }

            }else if (r.Min > 33)
            {
                foreach (Suit suit in Enum.GetValues(typeof(Suit)))
                {
                    dict[suit].Min = 1;
                    dict[suit].Max = 6;
                }
            }

            // Maximums of 0, 1 and 2 set both length bounds. Maximums from 3 to 9 raise only the
            // upper bound to the maximum plus 4 and keep any minimum set above. Example: maximum 5
            // gives 0..9.
            if (r.Max == 0)
            {
                foreach (Suit suit in Enum.GetValues(typeof(Suit)))
                {
                    dict[suit].Min = 3;
                    dict[suit].Max = 4;
                }
            }
            else if (r.Max == 1)
            {
                foreach (Suit suit in Enum.GetValues(typeof(Suit)))
                {
                    dict[suit].Min = 2;
                    dict[suit].Max = 5;
                }
            }
            else if (r.Max == 2)
            {
                foreach (Suit suit in Enum.GetValues(typeof(Suit)))
                {
                    dict[suit].Min = 1;
                    dict[suit].Max = 6;
                }
            }
            else if (r.Max <= 9)
            {
                foreach (Suit suit in Enum.GetValues(typeof(Suit)))
                {
                    // Uses this player's r.Max, so the cap stays within 13.
                    dict[suit].Max = r.Max + 4;
                }
            }

            return dict;
        }

        /// <summary>
        /// Uses the same thresholds as deduceNumSuitCards, but on a range that starts at 4..13 and
        /// changes only its upper bound, so the lower bound stays 4.
        /// </summary>
        public override Range deduceLongSuitNumCards(BidKnowledge bk)
        {
            Range r = HDPIndPromised(bk);
            Range long_suit = new Range(4, 13);

            if (r.Min == 37)
            {
                long_suit.Max = 4;

            }
            else if (r.Min == 36)
            {
                long_suit.Max = 4;

            }
            else if (r.Min > 33)
            {
                long_suit.Max = 6;
            }

            if (r.Max == 0)
            {
                long_suit.Max = 4;
            }
            else if (r.Max == 1)
            {
                long_suit.Max = 5;
            }
            else if (r.Max == 2)
            {
                long_suit.Max = 6;
            }
            else if (r.Max <= 9)
            {
                // Same cap as in deduceNumSuitCards; with a maximum of 9 the long suit may hold up
                // to 13 cards.
                long_suit.Max = r.Max + 4;
            }
            return long_suit;
        }

        /// <summary>
        /// Keeps each suit's individual minimum length and opens the maximum to 13.
        /// </summary>
        public override Dictionary<Suit, Range> deduceNumSuitCardsPair(BidKnowledge bk)
        {
            Dictionary<Suit, Range> dict = new Dictionary<Suit, Range>();
            Dictionary<Suit, Range> dict_bk = deduceNumSuitCards(bk);

            foreach (KeyValuePair<Suit, Range> pair in dict_bk)
            {
                dict.Add(pair.Key, new Range(pair.Value.Min,13));
            }

            return dict;
        }

        /// <summary>
        /// The upper bound drops by one for each step of 4 below a maximum of 16, and the lower
        /// bound rises at minimums above 24, 28, 32 and 35. Example: 10..30 gives 2..4.
        /// </summary>
        public override Range deduceNumAces(BidKnowledge bk)
        {
            Range r = new Range(0, 4);
            Range rhdp = HDPIndPromised(bk);

            if (rhdp.Max < 4)
            {
                r.Max = 0;
            }else  if (rhdp.Max < 8)
            {
                r.Max = 1;
            }else  if (rhdp.Max < 12)
            {
                r.Max = 2;
            }else  if (rhdp.Max < 16)
            {
                r.Max = 3;
            }

            // A minimum of 36 or more implies all four.
            if (rhdp.Min > 35)
            {
                r.Min = 4;
            }
            else if (rhdp.Min > 32)
            {
                r.Min = 3;
            }
            else if (rhdp.Min > 28)
            {
                r.Min = 2;
            }
            else if (rhdp.Min > 24)
            {
                r.Min = 1;
            }
            return r;
        }
        /// <summary>
        /// Same scheme as deduceNumAces, with steps of 3 for the maximum and with minimum
        /// thresholds at 28, 31, 34 and 36. Example: 7..33 gives 2..2.
        /// </summary>
        public override Range deduceNumKings(BidKnowledge bk)
        {
            Range r = new Range(0, 4);
            Range rhdp = HDPIndPromised(bk);

            if (rhdp.Max < 3)
            {
                r.Max = 0;
            }
            else if (rhdp.Max < 6)
            {
                r.Max = 1;
            }
            else if (rhdp.Max < 9)
            {
                r.Max = 2;
            }
            else if (rhdp.Max < 12)
            {
                r.Max = 3;
            }

            if (rhdp.Min > 36)
            {
                r.Min = 4;
            }
            else if (rhdp.Min > 34)
            {
                r.Min = 3;
            }
            else if (rhdp.Min > 31)
            {
                r.Min = 2;
            }
            else if (rhdp.Min > 28)
            {
                r.Min = 1;
            }
            return r;
        }


        /// <summary>
        /// The two checks add to the same list. A minimum of 36 yields the rank-14 card of each
        /// suit, and 37 or more adds the rank-13 cards as well, eight cards in all.
        /// </summary>
        public override List<Card> deduceHasCards(BidKnowledge bk)
        {
            List<Card> hascards = new List<Card>();
            Range rhdp = HDPIndPromised(bk);

            if (rhdp.Min > 35)
            {
                foreach(Suit suit in Enum.GetValues(typeof(Suit)))
                {
                    hascards.Add(new Card(suit, 14));
                }
            }

            if (rhdp.Min > 36)
            {
                foreach (Suit suit in Enum.GetValues(typeof(Suit)))
                {
                    hascards.Add(new Card(suit, 13));
                }
            }

            return hascards;
        }

        /// <summary>
        /// Checks only exact maximums from 0 to 3, so at most one branch adds cards. A maximum
        /// above 3 returns an empty list.
        /// </summary>
        public override List<Card> deduceNotHasCards(BidKnowledge bk)
        {
            List<Card> hasncards = new List<Card>();
            Range rhdp = HDPIndPromised(bk);

            if (rhdp.Max == 3)
            {
                foreach (Suit suit in Enum.GetValues(typeof(Suit)))
                {
                    hasncards.Add(new Card(suit, 14));
                }
            }

            if (rhdp.Max == 2)
            {
                foreach (Suit suit in Enum.GetValues(typeof(Suit)))
                {
                    hasncards.Add(new Card(suit, 13));
                }
            }

            if (rhdp.Max == 1)
            {
                foreach (Suit suit in Enum.GetValues(typeof(Suit)))
                {
                    hasncards.Add(new Card(suit, 12));
                }
            }

            if (rhdp.Max == 0)
            {
                foreach (Suit suit in Enum.GetValues(typeof(Suit)))
                {
                    hasncards.Add(new Card(suit, 11));
                }
            }

            return hasncards;
        }

        /// <summary>
        /// Sets every suit to yes when the minimum is 34 or more, and to no when the maximum is 0.
        /// Otherwise every suit stays unknown.
        /// </summary>
        public override Dictionary<Suit, KnowStatus> deduceStopperInSuit(BidKnowledge bk)
        {
            Dictionary<Suit, KnowStatus> stopper = new Dictionary<Suit, KnowStatus>();
            Range rhdp = HDPIndPromised(bk);

            foreach (Suit suit in Enum.GetValues(typeof(Suit)))
            {
                stopper.Add(suit, KnowStatus.unknown);
            }

            if (rhdp.Min >= 34)
            {
                foreach (Suit suit in Enum.GetValues(typeof(Suit)))
                {
                    stopper[suit] = KnowStatus.yes;
                }

            }

            // Runs after the yes check, so no wins if both conditions hold.
            if (rhdp.Max == 0)
            {
                foreach (Suit suit in Enum.GetValues(typeof(Suit)))
                {
                    stopper[suit] = KnowStatus.no;
                }

            }



            return stopper;
        }

        /// <summary>
        /// Same thresholds and same order as deduceStopperInSuit, returned as a separate map.
        /// </summary>
        public override Dictionary<Suit, KnowStatus> deduceControlInSuit(BidKnowledge bk)
        {
            Dictionary<Suit, KnowStatus> stopper = new Dictionary<Suit, KnowStatus>();
            Range rhdp = HDPIndPromised(bk);

            foreach (Suit suit in Enum.GetValues(typeof(Suit)))
            {
                stopper.Add(suit, KnowStatus.unknown);
            }

            if (rhdp.Min >= 34)
            {
                foreach (Suit suit in Enum.GetValues(typeof(Suit)))
                {
                    stopper[suit] = KnowStatus.yes;
                }

            }

            if (rhdp.Max == 0)
            {
                foreach (Suit suit in Enum.GetValues(typeof(Suit)))
                {
                    stopper[suit] = KnowStatus.no;
                }

            }



            return stopper;
        }

        /// <summary>
        /// yes needs a minimum above 35. no needs a maximum below 35 together with deduceIsVoid
        /// returning no, which in turn needs a minimum above 33 or a maximum below 3.
        /// </summary>
        public override Dictionary<Suit, KnowStatus> deduceFirstControlInSuit(BidKnowledge bk)
        {
            Dictionary<Suit, KnowStatus> stopper = new Dictionary<Suit, KnowStatus>();
            Range rhdp = HDPIndPromised(bk);

            foreach (Suit suit in Enum.GetValues(typeof(Suit)))
            {
                stopper.Add(suit, KnowStatus.unknown);
            }

            if (rhdp.Min > 35)
            {
                foreach (Suit suit in Enum.GetValues(typeof(Suit)))
                {
                    stopper[suit] = KnowStatus.yes;
                }
            }
            // Comes after the yes loop, so it overwrites yes for every suit whenever both checks
            // pass.
            if (rhdp.Max < 35 && deduceIsVoid(bk) == KnowStatus.no)
            {
                foreach (Suit suit in Enum.GetValues(typeof(Suit)))
                {
                    stopper[suit] = KnowStatus.no;
                }

            }



            return stopper;
        }

        /// <summary>
        /// Reads the max and min attributes of the parameters child element and stores them on this
        /// instance. A missing element or attribute throws NullReferenceException, and non-numeric
        /// text throws FormatException from Int32.Parse.
        /// </summary>
        public Comparable generate(XElement xmlnode)
        {
            XElement parameters = xmlnode.Element("parameters");
            max = Int32.Parse(parameters.Attribute("max").Value);
            min = Int32.Parse(parameters.Attribute("min").Value);
            return this;
        }



        /// <summary>
        /// Shows the current bounds in the form (min,max).
        /// </summary>
        public override string ToString()
        {
            string str = "PairHonorDistributionPoints -> (" + min + "," + max + ")";

            return str;
        }
    }
}
