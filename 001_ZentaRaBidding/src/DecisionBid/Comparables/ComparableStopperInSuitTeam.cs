/*
 * Acts as a condition and a source of deductions about stoppers the team holds in the configured
 * suits. evaluate checks BidKnowledge.StopperSuitTeam for each listed suit. Every deduce override
 * starts from StopperIndPromised, which marks configured suits against the partner's last bid
 * card, and turns the number of yes marks into bounds on points, voids and suit lengths. The suits
 * list must be set by the constructor or by generate before use.
 */
using ZentaRa.Model;
using ZentaRa.Bidding.ExtendedModel;
using ZentaRa.Bidding;
using System.Xml.Linq;
using ZentaRa.Utilities;
using System.Collections.Generic;
using System;
using System.Linq;

namespace ZentaRa.Bidding.DecisionBid.Comparables
{
    public class ComparableStopperInSuitTeam : ComparableAbstract, Comparable
    {
        List<Suit> suits;
        public ComparableStopperInSuitTeam(List<Suit> suits) : this()
        {
            this.suits = suits;
        }

        public ComparableStopperInSuitTeam() { }

        public bool evaluate(BidKnowledge bidKnowledge)
        {
            // The check passes only when no listed suit is no, unknown or firstcase, and an empty
            // list passes.
            foreach (Suit suit in suits)
            {
                if (bidKnowledge.StopperSuitTeam[(int)suit] == KnowStatus.no || bidKnowledge.StopperSuitTeam[(int)suit] == KnowStatus.unknown || (bidKnowledge.StopperSuitTeam[(int)suit] == KnowStatus.firstcase))
                {
                    return false;
                }
            }
            return true;
        }


        /// <summary>
        /// Only no and unknown in bk.LastBidCardPartner.StopperSuitPromised make a configured suit
        /// yes, unlike the control version, which also accepts firstcase. Other statuses, and any
        /// suit outside the list, leave the suit unknown.
        /// </summary>
        private Dictionary<Suit, KnowStatus> StopperIndPromised(BidKnowledge bk)
        {
            BidCard bc = bk.LastBidCardPartner;

            Dictionary<Suit, KnowStatus> result = new Dictionary<Suit, KnowStatus>();

            foreach (Suit suit in Enum.GetValues(typeof(Suit)))
            {
                if (bc.StopperSuitPromised[suit] == KnowStatus.no || bc.StopperSuitPromised[suit] == KnowStatus.unknown)
                {
                    if (suits.Contains(suit))
                    {
                        result.Add(suit, KnowStatus.yes);
                    }
                    else
                    {
                        result.Add(suit, KnowStatus.unknown);
                    }
                }
                else
                {
                    result.Add(suit, KnowStatus.unknown);
                }
            }
            return result;
        }

        public override Range deduceHonorPoints(BidKnowledge bk)
        {
            // Four yes marks give a minimum of 7, and a count from 0 to 3 becomes the minimum
            // itself, so 2 gives 2 to 37.
            int cnt = StopperIndPromised(bk).Values.ToList().Count(x => x == KnowStatus.yes);
            if (cnt == 4)
            {
                return new Range(7, 37);
            }
            else if (cnt <= 3)
            {
                return new Range(cnt, 37);
            }
            else
            {
                return new Range(0, 37);
            }
        }

        public override Range deduceHonorPointsPair(BidKnowledge bk)
        {
            int cnt = StopperIndPromised(bk).Values.ToList().Count(x => x == KnowStatus.yes);
            if (cnt == 4)
            {
                return new Range(7, 40);
            }
            else if (cnt <= 3)
            {
                return new Range(cnt, 40);
            }
            else
            {
                return new Range(0, 40);
            }
        }

        public override KnowStatus deduceIsVoid(BidKnowledge bk)
        {
            // Only four yes marks rule out a void; fewer leave it unknown.
            int cnt = StopperIndPromised(bk).Values.ToList().Count(x => x == KnowStatus.yes);
            if (cnt == 4)
            {
                return KnowStatus.no;
            }
            else
            {
                return KnowStatus.unknown;
            }
        }

        public override Range deduceDistributionPoints(BidKnowledge bk)
        {
            int cnt = StopperIndPromised(bk).Values.ToList().Count(x => x == KnowStatus.yes);
            // The upper bound is 9 minus the count plus one, so 2 marks give 0 to 8 and none give
            // 0 to 10.
            return new Range(0, 9 - (cnt - 1));
        }

        public override Range deduceHdpPair(BidKnowledge bk)
        {
            // With 2 yes marks, rdp is 0 to 8, so r.Max is 23 - (9 - 8) = 22. The pair range of 2
            // to 40 from deduceHonorPointsPair becomes 2 to 62 before limitRange(0, 40) is
            // applied.
            Range r = new Range(0, 23);
            Range rdp = deduceDistributionPoints(bk);
            Range rhp = deduceHonorPointsPair(bk);
            r.Min = rdp.Min;
            r.Max = 23 - (9 - rdp.Max);
            rhp.Min = rhp.Min + r.Min;
            rhp.Max = rhp.Max + r.Max;
            rhp.limitRange(0, 40);
            return rhp;
        }

        public override Dictionary<Suit, Range> deduceNumSuitCards(BidKnowledge bk)
        {
            Dictionary<Suit, KnowStatus> dic = StopperIndPromised(bk);

            // The yes count sets every bound. With 2 marks, each marked suit gets 1 to 12 and each
            // other suit gets 0 to 11.
            int cnt = dic.Values.ToList().Count(x => x == KnowStatus.yes);
            Dictionary<Suit, Range> numCards = new Dictionary<Suit, Range>();
            foreach (Suit suit in Enum.GetValues(typeof(Suit)))
            {
                if (dic[suit] == KnowStatus.yes)
                {
                    numCards.Add(suit, new Range(1, 13 - (cnt - 1)));
                }
                else
                {
                    numCards.Add(suit, new Range(0, 13 - cnt));
                }
            }
            return numCards;
        }

        public override Range deduceLongSuitNumCards(BidKnowledge bk)
        {
            int cnt = StopperIndPromised(bk).Values.ToList().Count(x => x == KnowStatus.yes);
            // The long suit has at least 4 cards, capped at 13 minus one for each yes mark past
            // the first.
            return new Range(4, 13 - (cnt - 1));
        }

        public override Dictionary<Suit, Range> deduceNumSuitCardsPair(BidKnowledge bk)
        {

            Dictionary<Suit, Range> result = new Dictionary<Suit, Range>();

            foreach (KeyValuePair<Suit, Range> value in deduceNumSuitCards(bk))
            {
                // Keeps each suit's minimum and lifts the maximum to 13 for the pair.
                result.Add(value.Key, new Range(value.Value.Min, 13));
            }
            return result;
        }

        public override Dictionary<Suit, KnowStatus> deduceStopperInSuit(BidKnowledge bk)
        {
            return StopperIndPromised(bk);
        }

        public Comparable generate(XElement xmlnode)
        {
            XElement decisionparameters = xmlnode.Element("parameters");
            // Parses the suit attribute into the list on this instance and returns it.
            suits = Utils.stringToSuit(decisionparameters.Attribute("suit").Value);
            return this;
        }

        override public string ToString()
        {
            string s = "StopperInSuitTeam -> suits: " + suits.ToString();
            return s;
        }
    }
}
