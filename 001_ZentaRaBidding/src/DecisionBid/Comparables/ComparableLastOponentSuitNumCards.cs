/*
 * Tests whether the player holds between minCards and maxCards cards, inclusive, in the suit of
 * the opponent's last suited bid, and turns those two bounds into deductions about the hand.
 * evaluate reads LastBidCardOponent and NumSuitCards from BidKnowledge. Most deduce overrides
 * depend only on the bounds. The per-suit ones also map the opponent's bid suit to a Suit with
 * Utils.bidSuitToSuit. The bounds are set by the two-argument constructor or by generate reading
 * XML. The parameterless constructor leaves both at 0, so generate must run before the object is
 * used. With no opponent bid, or an NT bid, evaluate returns false and the per-suit deductions
 * give full ranges or unknown.
 */
using System;
using System.Collections.Generic;

using ZentaRa.Bidding.ExtendedModel;
using ZentaRa.Model;
using ZentaRa.Utilities;

using System.Xml.Linq;

namespace ZentaRa.Bidding.DecisionBid.Comparables {
    /// <summary>Checks if the suit of the last bid of the oponent has a certain amount of cards according
    /// to the number of cards given in the constructor.</summary>
    public class ComparableLastOponentSuitNumCards : ComparableAbstract, Comparable {
        /// <summary>
        /// Inclusive lower and upper bounds on the player's card count in the opponent's last bid
        /// suit; 0 until the constructor or generate sets them.
        /// </summary>
        private int minCards;
        private int maxCards; 

        public ComparableLastOponentSuitNumCards(int minCards, int maxCards) : this() {
            this.minCards = minCards;
            this.maxCards = maxCards;
        }

        public ComparableLastOponentSuitNumCards() {
        }

        public bool evaluate(BidKnowledge bidKnowledge) {
            BidKnowledge bk = bidKnowledge;

            // An NT bid has no suit to look up in NumSuitCards, so it fails the same way as a
            // missing opponent bid.
            if (bk.LastBidCardOponent == null || bk.LastBidCardOponent.BidSuit == BidSuit.NT)
                return false;

            // Both ends are inclusive: with bounds (5,13), holding exactly 5 cards passes and
            // holding 4 fails.
            if (bk.NumSuitCards[Utils.bidSuitToSuit(bk.LastBidCardOponent.BidSuit)] >= minCards && bk.NumSuitCards[Utils.bidSuitToSuit(bk.LastBidCardOponent.BidSuit)] <= maxCards)
                return true;
            else 
                return false;
        }

        /// <summary>
        /// Starts from 0..37. Max is first capped by maxCards, then the minCards chain overwrites
        /// Max when minCards is 5 to 13. For example, (6,13) gives Max 37 and then 33, so the
        /// result is 0..33. For minCards below 5, only the maxCards cap applies.
        /// </summary>
        public override Range deduceHonorPoints(BidKnowledge bk) {
            Range range = new Range(0, 37);

            // A void in the opponent's suit caps honor points at 30, one or two cards at 34, and
            // longer holdings leave 37.
            if (maxCards == 0)
                range.Max = 30;
            else if (maxCards < 3)
                range.Max = 34;
            else
                range.Max = 37;

            // This chain runs after the maxCards cap and replaces its Max, so a long minimum
            // always decides the upper bound.
            if (minCards == 5)
                range.Max = 35;
            else if (minCards == 6)
                range.Max = 33;
            else if (minCards == 7)
                range.Max = 31;
            else if (minCards == 8)
                range.Max = 28;
            else if (minCards == 9)
                range.Max = 28;
            else if (minCards == 9)
                range.Max = 25;
            else if (minCards == 10)
            {
                range.Max = 22;
                // From 10 cards up, a minimum is raised too; at 13 cards the range collapses to
                // exactly 10..10.
                range.Min = 1;
            }
            else if (minCards == 11)
            {
                range.Max = 18;
                range.Min = 3;
            }
            else if (minCards == 12)
            {
                range.Max = 14;
                range.Min = 6;
            }
            else if (minCards == 13)
            {
                range.Max = 10;
                range.Min = 10;
            }

            return range;
        }

        /// <summary>
        /// Keeps the player's own minimum and opens the maximum to 40 for the partnership.
        /// </summary>
        public override Range deduceHonorPointsPair(BidKnowledge bk) {
            return new Range(deduceHonorPoints(bk).Min, 40);
        }

        /// <summary>
        /// Only an upper bound of 0 proves a void; every other bound says nothing.
        /// </summary>
        public override KnowStatus deduceIsVoid(BidKnowledge bk) {
            if (maxCards == 0)
                return KnowStatus.yes;

            return KnowStatus.unknown;
        }

        /// <summary>
        /// A singleton is known only when both bounds are exactly 1.
        /// </summary>
        public override KnowStatus deduceIsSingleton(BidKnowledge bk) {
            if (minCards == 1 && maxCards == 1)
                return KnowStatus.yes;

            return KnowStatus.unknown;
        }

        /// <summary>
        /// Starts from 0..9. A minimum of 5 or more sets Min to minCards-4, so 7 cards give Min 3.
        /// An upper bound from 3 to 10 caps Max at 6. The switch then sets fixed values for 0, 1,
        /// 2, 11, 12 and 13. For example, (0,0) gives 3..9 and (1,1) gives 2..8.
        /// </summary>
        public override Range deduceDistributionPoints(BidKnowledge bk) {
            Range range = new Range(0, 9);

            if (minCards >= 5)
                range.Min = minCards - 4;

            if (maxCards <= 10 && maxCards >= 3)
                range.Max = 6;

            switch (maxCards) {
                case 13:
                    range.Max = 9;
                    break;
                case 12:
                    range.Max = 8;
                    break;
                case 11:
                    range.Max = 7;
                    break;
                case 2:
                    range.Min = 1;
                    range.Max = 7;
                    break;
                case 1:
                    range.Min = 2;
                    range.Max = 8;
                    break;
                case 0:
                    range.Min = 3;
                    range.Max = 9;
                    break;
            }

            return range;
        }

        /// <summary>
        /// The opponent's suit gets exactly the bounds. Every other suit gets 0..13-minCards
        /// because the hand holds 13 cards, so a minimum of 8 leaves 0..5 for each other suit.
        /// </summary>
        public override Dictionary<Suit, Range> deduceNumSuitCards(BidKnowledge bk) {
            Dictionary<Suit, Range> final = new Dictionary<Suit, Range>();

            if (bk.LastBidCardOponent != null && bk.LastBidCardOponent.BidSuit != BidSuit.NT) {
                foreach (Suit suit in Enum.GetValues(typeof(Suit))) {
                    if (suit == Utils.bidSuitToSuit(bk.LastBidCardOponent.BidSuit)) {
                        final.Add(suit, new Range(minCards, maxCards));
                    } else {
                        final.Add(suit, new Range(0, 13 - minCards));
                    }
                }
            } else {
                foreach (Suit suit in Enum.GetValues(typeof(Suit))) {
                    final.Add(suit, new Range(0, 13));
                }
            }

            return final;
        }

        /// <summary>
        /// Applies limitRange up to three times, in order. The first call, for 7 or more cards,
        /// uses the given bounds. The second, for more than 4 cards, uses minCards..13. When
        /// maxCards is 3 or less, the last call uses 4..13-minCards.
        /// </summary>
        public override Range deduceLongSuitNumCards(BidKnowledge bk) {
            Range range = new Range(0, 13);

            if (minCards >= 7) {
                range.limitRange(minCards, maxCards);
            }

            if (minCards > 4) {
                range.limitRange(minCards, 13);
            }

            if (maxCards <= 3) {
                range.limitRange(4, 13 - minCards);
            }

            return range;
        }

        /// <summary>
        /// For the partnership, only the opponent's suit gets a lower bound (minCards); its upper
        /// bound and every other suit stay 0..13.
        /// </summary>
        public override Dictionary<Suit, Range> deduceNumSuitCardsPair(BidKnowledge bk) {
            Dictionary<Suit, Range> final = new Dictionary<Suit, Range>();

            if (bk.LastBidCardOponent != null && bk.LastBidCardOponent.BidSuit != BidSuit.NT) {
                Suit suitNeeded = Utils.bidSuitToSuit(bk.LastBidCardOponent.BidSuit);
                foreach (Suit suit in Enum.GetValues(typeof(Suit))) {
                    if (suit == suitNeeded) {
                        final.Add(suit, new Range(minCards, 13));
                    }
                    else {
                        final.Add(suit, new Range(0, 13));
                    }
                }
            } else {
                foreach (Suit suit in Enum.GetValues(typeof(Suit))) {
                    final.Add(suit, new Range(0, 13));
                }
            }

            return final;
        }

        public override BidSuitKnow deduceLongSuit(BidKnowledge bk) {
            if (bk.LastBidCardOponent != null && bk.LastBidCardOponent.BidSuit != BidSuit.NT) {
                Suit longSuit = Utils.bidSuitToSuit(bk.LastBidCardOponent.BidSuit);
                // Only a minimum of 7 or more cards names the opponent's suit as the long suit;
                // shorter holdings leave it unknown.
                if (minCards >= 7)
                    return Utils.suitToBidSuitKnow(longSuit);
            }

            return BidSuitKnow.unknown;
        }

        /// <summary>
        /// Holding 13 cards of one suit means holding exactly one ace, 12 cards at most two, and 11
        /// cards at most three. A void in the opponent's suit caps aces at 3.
        /// </summary>
        public override Range deduceNumAces(BidKnowledge bk) {
            Range range = new Range(0, 4);

            switch (minCards) {
                case 13:
                    range.Min = 1;
                    range.Max = 1;
                    break;
                case 12:
                    range.Max = 2;
                    break;
                case 11:
                    range.Max = 3;
                    break;
            }

            if (maxCards == 0)
                range.Max = 3;

            return range;
        }

        /// <summary>
        /// Uses the same reasoning as deduceNumAces but applies it to kings: 13 cards give exactly
        /// one, 12 at most two, 11 at most three, and a void at most three.
        /// </summary>
        public override Range deduceNumKings(BidKnowledge bk) {
            Range range = new Range(0, 4);

            switch (minCards) {
                case 13:
                    range.Min = 1;
                    range.Max = 1;
                    break;
                case 12:
                    range.Max = 2;
                    break;
                case 11:
                    range.Max = 3;
                    break;
            }

            if (maxCards == 0)
                range.Max = 3;

            return range;
        }

        public override System.Collections.Generic.List<Card> deduceHasCards(BidKnowledge bk) {
            List<Card> list = new List<Card>();

            // Only a 13-card holding fixes specific cards: every rank from 2 (i=0) to 14 (i=12) of
            // the opponent's suit.
            if (bk.LastBidCardOponent != null && bk.LastBidCardOponent.BidSuit != BidSuit.NT && minCards == 13) {
                Suit needed = Utils.bidSuitToSuit(bk.LastBidCardOponent.BidSuit);

                for (int i = 0; i < 13; i++)
                    list.Add(new Card(needed, i + 2));                
            }

            return list;
        }

        public override System.Collections.Generic.List<Card> deduceNotHasCards(BidKnowledge bk) {
            List<Card> list = new List<Card>();

            // Only a void (maxCards 0) rules out cards, namely ranks 2 to 14 of the opponent's
            // suit.
            if (bk.LastBidCardOponent != null && bk.LastBidCardOponent.BidSuit != BidSuit.NT && maxCards == 0) {
                Suit needed = Utils.bidSuitToSuit(bk.LastBidCardOponent.BidSuit);
                foreach (Suit suit in Enum.GetValues(typeof(Suit))) {
                    for (int i = 0; i < 13; i++)
                        list.Add(new Card(needed, i + 2));
                }
            }

            return list;
        }

        /// <summary>
        /// Every suit starts unknown. The opponent's suit is marked stopped with 10 or more cards
        /// and not stopped when void.
        /// </summary>
        public override Dictionary<Suit, KnowStatus> deduceStopperInSuit(BidKnowledge bk) {
            Dictionary<Suit, KnowStatus> list = new Dictionary<Suit, KnowStatus>();
            foreach (Suit suit in Enum.GetValues(typeof(Suit))) {
                list.Add(suit, KnowStatus.unknown);
            }


            if (bk.LastBidCardOponent != null && bk.LastBidCardOponent.BidSuit != BidSuit.NT) {
                Suit lastSuit = Utils.bidSuitToSuit(bk.LastBidCardOponent.BidSuit);

                if(minCards >= 10)
                    list[lastSuit] = KnowStatus.yes;
                else if(maxCards == 0)
                    list[lastSuit] = KnowStatus.no;  
            }

            return list;
        }

        /// <summary>
        /// A void or singleton (maxCards below 2) marks control in the opponent's suit. So does a
        /// full 13-card holding (minCards above 12).
        /// </summary>
        public override Dictionary<Suit, KnowStatus> deduceControlInSuit(BidKnowledge bk) {
            Dictionary<Suit, KnowStatus> list = new Dictionary<Suit, KnowStatus>();
            foreach (Suit suit in Enum.GetValues(typeof(Suit))) {
                list.Add(suit, KnowStatus.unknown);
            }


            if (bk.LastBidCardOponent != null && bk.LastBidCardOponent.BidSuit != BidSuit.NT) {
                Suit lastSuit = Utils.bidSuitToSuit(bk.LastBidCardOponent.BidSuit);

                if (maxCards < 2)
                    list[lastSuit] = KnowStatus.yes;
                if (minCards > 12)
                    list[lastSuit] = KnowStatus.yes;
            }

            return list;
        }

        /// <summary>
        /// Only a void in the opponent's suit (maxCards below 1) marks first-round control there.
        /// </summary>
        public override Dictionary<Suit, KnowStatus> deduceFirstControlInSuit(BidKnowledge bk) {
            Dictionary<Suit, KnowStatus> list = new Dictionary<Suit, KnowStatus>();
            foreach (Suit suit in Enum.GetValues(typeof(Suit))) {
                list.Add(suit, KnowStatus.unknown);
            }


            if (bk.LastBidCardOponent != null && bk.LastBidCardOponent.BidSuit != BidSuit.NT) {
                Suit lastSuit = Utils.bidSuitToSuit(bk.LastBidCardOponent.BidSuit);

                if (maxCards < 1)
                    list[lastSuit] = KnowStatus.yes;
                if (minCards > 13)
                    list[lastSuit] = KnowStatus.yes;
            }

            return list;
        }

        /// <summary>
        /// Overwrites both bounds on this same instance and returns it. A missing "parameters"
        /// element or "min"/"max" attribute throws a NullReferenceException, and non-numeric text
        /// makes int.Parse throw.
        /// </summary>
        public Comparable generate(XElement xmlnode) {
            XElement param = xmlnode.Element("parameters");
            maxCards = int.Parse(param.Attribute("max").Value);
            minCards = int.Parse(param.Attribute("min").Value);

            return this;
        }

        /// <summary>
        /// Produces text such as "ComparableLastOponentSuitNumCards -&gt; (5,13)".
        /// </summary>
        public override string ToString() {
            string s = "ComparableLastOponentSuitNumCards -> (" + minCards + "," + maxCards + ")";

            return s;
        }
    }
}
