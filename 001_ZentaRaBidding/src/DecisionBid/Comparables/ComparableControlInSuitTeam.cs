/*
 * Acts as a bidding condition and a source of deductions about the suit controls the team holds.
 * evaluate reads the BidKnowledge.ControlSuit array, indexed by each suit's integer value. Every
 * deduce override starts from ControlIndPromised, which marks configured suits against the
 * partner's last bid card, and turns the number of yes marks into honor-point ranges. The suits
 * list must be set, through the constructor or through generate, before any other call.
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
    public class ComparableControlInSuitTeam : ComparableAbstract, Comparable
    {
        List<Suit> suits;
        public ComparableControlInSuitTeam(List<Suit> suits) : this()
        {
            this.suits = suits;
        }

        public ComparableControlInSuitTeam() { }

        public bool evaluate(BidKnowledge bidKnowledge)
        {
            // Any listed suit that is no, unknown or firstcase fails the check, and an empty list
            // passes.
            foreach (Suit suit in suits)
            {
                if (bidKnowledge.ControlSuit[(int)suit] == KnowStatus.no || bidKnowledge.ControlSuit[(int)suit] == KnowStatus.unknown || (bidKnowledge.ControlSuit[(int)suit] == KnowStatus.firstcase))
                {
                    return false;
                }
            }
            return true;
        }


        /// <summary>
        /// Builds a status for every Suit value from bk.LastBidCardPartner.ControlSuitPromised. A
        /// configured suit whose promised status is no, unknown or firstcase gets yes, and every
        /// other suit gets unknown.
        /// </summary>
        private Dictionary<Suit, KnowStatus> ControlIndPromised(BidKnowledge bk)
        {
            BidCard bc = bk.LastBidCardPartner;

            Dictionary<Suit, KnowStatus> result = new Dictionary<Suit, KnowStatus>();

            foreach (Suit suit in Enum.GetValues(typeof(Suit)))
            {
                if (bc.ControlSuitPromised[suit] == KnowStatus.no || bc.ControlSuitPromised[suit] == KnowStatus.unknown || (bc.ControlSuitPromised[suit] == KnowStatus.firstcase))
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
            // Only exact counts raise the lower bound: three yes marks give 1 to 37, four give 3
            // to 37, and any other count gives 0 to 37.
            int cnt = ControlIndPromised(bk).Values.ToList().Count(x => x == KnowStatus.yes);
            if (cnt == 3)
            {
                return new Range(1, 37);
            }
            else if (cnt == 4)
            {
                return new Range(3, 37);
            }
            else
            {
                return new Range(0, 37);
            }
        }

        public override Range deduceHonorPointsPair(BidKnowledge bk)
        {
            // Uses the same thresholds as deduceHonorPoints, with a ceiling of 40 for the pair.
            int cnt = ControlIndPromised(bk).Values.ToList().Count(x => x == KnowStatus.yes);
            if (cnt == 3)
            {
                return new Range(1, 40);
            }
            else if (cnt == 4)
            {
                return new Range(3, 40);
            }
            else
            {
                return new Range(0, 40);
            }
        }

        public override Dictionary<Suit, KnowStatus> deduceControlInSuit(BidKnowledge bk)
        {
            return ControlIndPromised(bk);
        }

        public Comparable generate(XElement xmlnode)
        {
            // Replaces the suits list on this same instance and returns it, so a parsed
            // configuration reuses the object. A missing parameters element or suit attribute
            // raises NullReferenceException.
            XElement decisionparameters = xmlnode.Element("parameters");
            suits = Utils.stringToSuit(decisionparameters.Attribute("suit").Value);
            return this;
        }

        override public string ToString()
        {
            string s = "ControlInSuitTeam -> suits: " + suits.ToString();
            return s;
        }
    }
}
