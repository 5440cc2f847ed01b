/*
 * Acts as a condition and a source of deductions for the case where the team holds no control in
 * the configured suits. evaluate passes only when BidKnowledge.ControlSuit is no for every listed
 * suit. Each deduce override derives its bound from the number of listed suits, so point, length,
 * ace and king ranges shrink as that number grows. The suits list must be set by the constructor
 * or by generate first.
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
    public class ComparableNotControlInSuitTeam : ComparableAbstract, Comparable
    {
        List<Suit> suits;
        public ComparableNotControlInSuitTeam(List<Suit> suits) : this()
        {
            this.suits = suits;
        }

        public ComparableNotControlInSuitTeam() { }

        public bool evaluate(BidKnowledge bidKnowledge)
        {
            // A listed suit that is yes, unknown or firstcase fails the check, and an empty list
            // passes.
            foreach (Suit suit in suits)
            {
                if (bidKnowledge.ControlSuit[(int)suit] == KnowStatus.yes || bidKnowledge.ControlSuit[(int)suit] == KnowStatus.unknown || (bidKnowledge.ControlSuit[(int)suit] == KnowStatus.firstcase))
                {
                    return false;
                }
            }
            return true;
        }

        public override Range deduceHonorPoints(BidKnowledge bk)
        {
            // Takes 7 points off 37 for each listed suit: two suits give 0 to 23, and four give 0
            // to 9.
            return new Range(0, 37 - (7 * suits.Count));
        }

        public override KnowStatus deduceIsVoid(BidKnowledge bk)
        {
            // A void is ruled out only when all four suits are listed. deduceIsSingleton below
            // applies the same rule.
            if (suits.Count == 4)
            {
                return KnowStatus.no;
            }
            else
            {
                return KnowStatus.unknown;
            }
        }

        public override KnowStatus deduceIsSingleton(BidKnowledge bk)
        {
            if (suits.Count == 4)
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
            // Takes 2 off 9 for each listed suit: one suit gives 0 to 7, and two give 0 to 5.
            return new Range(0, 9 - suits.Count * 2);
        }

        public override Range deduceHdpPair(BidKnowledge bk)
        {
            // With two listed suits, rdp is 0 to 5, so r.Max becomes 23 - (9 - 5) = 19. The
            // inherited deduceHonorPointsPair range then gets 0 added to its Min and 19 to its Max
            // before limitRange(0, 40) is applied.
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

            Dictionary<Suit, Range> numCards = new Dictionary<Suit, Range>();
            foreach (Suit suit in Enum.GetValues(typeof(Suit)))
            {
                if (suits.Contains(suit))
                {
                    // A listed suit needs at least 2 cards, and each other listed suit also takes
                    // 2. With two listed suits this gives 2 to 11, and an unlisted suit gets 0 to
                    // 9.
                    numCards.Add(suit, new Range(2, 13 - (suits.Count - 1) * 2));
                }
                else
                {
                    numCards.Add(suit, new Range(0, 13 - suits.Count * 2));
                }
            }
            return numCards;
        }

        public override Range deduceLongSuitNumCards(BidKnowledge bk)
        {
            // The long suit has at least 4 cards and at most what the other listed suits leave,
            // for example 11 when two suits are listed.
            return new Range(4, 13 - (suits.Count - 1) * 2);
        }

        public override Dictionary<Suit, Range> deduceNumSuitCardsPair(BidKnowledge bk)
        {
            Dictionary<Suit, Range> result = new Dictionary<Suit, Range>();

            foreach (KeyValuePair<Suit, Range> value in deduceNumSuitCards(bk))
            {
                // Keeps each minimum from deduceNumSuitCards but opens the maximum to 13 for the
                // pair.
                result.Add(value.Key, new Range(value.Value.Min, 13));
            }
            return result;
        }

        public override Range deduceNumAces(BidKnowledge bk)
        {
            // Each listed suit lowers the upper bound by one; deduceNumKings does the same.
            return new Range(0, 4 - suits.Count);
        }

        public override Range deduceNumKings(BidKnowledge bk)
        {
            return new Range(0, 4 - suits.Count);
        }

        public override List<Card> deduceNotHasCards(BidKnowledge bk)
        {
            List<Card> result = new List<Card>();

            // For every listed suit, the cards of rank 14 and 13 are recorded as not held.
            foreach (Suit suit in suits)
            {
                result.Add(new Card(suit, 14));
                result.Add(new Card(suit, 13));
            }

            return result;
        }

        public override Dictionary<Suit, KnowStatus> deduceControlInSuit(BidKnowledge bk)
        {
            Dictionary<Suit, KnowStatus> result = new Dictionary<Suit, KnowStatus>();

            // Listed suits are no and the rest are unknown. deduceFirstControlInSuit below builds
            // the same map.
            foreach (Suit suit in Enum.GetValues(typeof(Suit)))
            {
                if (suits.Contains(suit))
                {
                    result.Add(suit, KnowStatus.no);
                }
                else
                {
                    result.Add(suit, KnowStatus.unknown);
                }
            }
            return result;
        }

        public override Dictionary<Suit, KnowStatus> deduceFirstControlInSuit(BidKnowledge bk)
        {
            Dictionary<Suit, KnowStatus> result = new Dictionary<Suit, KnowStatus>();

            foreach (Suit suit in Enum.GetValues(typeof(Suit)))
            {
                if (suits.Contains(suit))
                {
                    result.Add(suit, KnowStatus.no);
                }
                else
                {
                    result.Add(suit, KnowStatus.unknown);
                }
            }
            return result;
        }

        public Comparable generate(XElement xmlnode)
        {
            // Sets suits from the suit attribute of the parameters child on this instance and
            // returns it.
            XElement decisionparameters = xmlnode.Element("parameters");
            suits = Utils.stringToSuit(decisionparameters.Attribute("suit").Value);
            return this;
        }

        override public string ToString()
        {
            string s = "NotControlInSuitTeam -> suits: " + suits.ToString();
            return s;
        }
    }
}
