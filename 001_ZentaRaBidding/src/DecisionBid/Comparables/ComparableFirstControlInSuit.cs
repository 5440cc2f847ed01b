using System;
using System.Collections.Generic;
using System.Linq;
using ZentaRa.Model;
using System.Xml.Linq;
using ZentaRa.Utilities;
using ZentaRa.Bidding.ExtendedModel;

namespace ZentaRa.Bidding.DecisionBid.Comparables
{
    /// <summary>
    /// Verif si on est first control dans les suits.
    /// </summary>
    public class ComparableFirstControlInSuit : ComparableAbstract, Comparable
    {
        //attributes.
        private List<Suit> suits;

        /// <summary>
        /// Construit un comparable.
        /// </summary>
        /// <param name="suits">Les suits qu'on verif si on a un premier control.</param>
        public ComparableFirstControlInSuit(List<Suit> suits)
            : this()
        {
            // The list is kept by reference, not copied, so later changes made by the caller show
            // up in evaluate and in every deduction.
            this.suits = suits;
        }

        /// <summary>
        /// The parameterless constructor leaves suits null, so generate must run before any other
        /// member is used.
        /// </summary>
        public ComparableFirstControlInSuit()
        {

        }

        /// <summary>
        /// Evalue si on est first control dans les suits du main de la donnee.
        /// </summary>
        /// <param name="bidKnowledge">l'inforamtion sur le bid.</param>
        /// <returns>Faux si on sait qu'on est pas first control dans une des suits de la donnee.</returns>
        public bool evaluate(BidKnowledge bidKnowledge)
        {
            foreach (Suit suit in this.suits)
            {
                // Unlike the other conditions, only a known FALSE rejects the rule, so UNKNOWN and
                // UNREACHABLE pass here.
                if (bidKnowledge.FirstControlSuit[(int)suit] == KnowStatus.no)
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Deduit le range de hp de ce qu'on sait sur le bid.
        /// </summary>
        /// <param name="bk">BidKnowledge.</param>
        /// <returns>un range de hp.</returns>
        public override Range deduceHonorPoints(BidKnowledge bk)
        {
            // Only three or four suits raise the floor, to 4 and to 8. Smaller counts keep 0.
            if (this.suits.Count == 3)
            {
                return new Range(4, 37);
            }
            else if (this.suits.Count == 4)
            {
                return new Range(8, 37);
            }
            else
            {
                return new Range(0, 37);
            }
        }

        /// <summary>
        /// Deduit le range de hp pour la paire apres la fin du bid.
        /// </summary>
        /// <param name="bk">Le BidKnowledge.</param>
        /// <returns>Le range de hp.</returns>
        public override Range deduceHonorPointsPair(BidKnowledge bk)
        {
            // This is the same floor rule as deduceHonorPoints, with the pair ceiling of 40.
            if (this.suits.Count == 3)
            {
                return new Range(4, 40);
            }
            else if (this.suits.Count == 4)
            {
                return new Range(8, 40);
            }
            else
            {
                return new Range(0, 40);
            }
        }

        /// <summary>
        /// Deduit le range de hp de la paire a partir de ce qu'on sait.
        /// </summary>
        /// <param name="bk">BidKnowledge.</param>
        /// <returns>un range hp pour la paire.</returns>
        public override Range deduceHdpPair(BidKnowledge bk)
        {
            Range hdpRange = new Range(0, 23);

            // The floor grows with the suit count, 3, 6, 10 then 14, and the ceiling stays at 23.
            // Zero suits, or more than four, keep 0 to 23.
            switch (this.suits.Count)
            {
                case 1:
                    hdpRange.Min = 3;
                    break;
                case 2:
                    hdpRange.Min = 6;
                    break;
                case 3:
                    hdpRange.Min = 10;
                    break;
                case 4:
                    hdpRange.Min = 14;
                    break;
            }

            // Unlike the other hdp-pair methods, this returns the 0 to 23 range directly, without
            // adding honor points or clamping to 40.
            return hdpRange;
        }

        /// <summary>
        /// Deduit le range du nom de ace dans le main.
        /// </summary>
        /// <param name="bk">BidKnowledge.</param>
        /// <returns>un range.</returns>
        public override Range deduceNumAces(BidKnowledge bk)
        {
            // Only the four-suit case guarantees at least one ace.
            if (this.suits.Count == 4)
            {
                return new Range(1, 4);
            }

            return new Range(0, 4);
        }

        /// <summary>
        /// Deduit le range de control dans les suits a partir du bid.
        /// </summary>
        /// <param name="bk">BidKnowledge.</param>
        /// <returns>Dictionary avec le range de control par suit.</returns>
        public override Dictionary<Suit, KnowStatus> deduceControlInSuit(BidKnowledge bk)
        {
            Dictionary<Suit, KnowStatus> d = new Dictionary<Suit, KnowStatus>();

            foreach (Suit suit in Enum.GetValues(typeof(Suit)))
            {
                // First-round control also marks the listed suits as controlled, so ControlSuit
                // and FirstControlSuit agree on them.
                if (this.suits.Contains(suit))
                {
                    d.Add(suit, KnowStatus.yes);
                }
                else
                {
                    d.Add(suit, KnowStatus.unknown);
                }
            }

            return d;
        }

        /// <summary>
        /// Deduit le range de first control dans les suits a partir du bid.
        /// </summary>
        /// <param name="bk">BidKnowledge.</param>
        /// <returns>Dictionary avec le range de control par suit.</returns>
        public override Dictionary<Suit, KnowStatus> deduceFirstControlInSuit(BidKnowledge bk)
        {
            Dictionary<Suit, KnowStatus> d = new Dictionary<Suit, KnowStatus>();

            foreach (Suit suit in Enum.GetValues(typeof(Suit)))
            {
                if (this.suits.Contains(suit))
                {
                    d.Add(suit, KnowStatus.yes);
                }
                else
                {
                    d.Add(suit, KnowStatus.unknown);
                }
            }

            return d;
        }

        /// <summary>
        /// Generate needs to return an object comparable.
        /// Let's create attributes of the parameter tag.
        /// </summary>
        /// <param name="xmlnode">XML.</param>
        /// <returns>this.</returns>
        public Comparable generate(XElement xmlnode)
        {
            XElement parameters = xmlnode.Element("parameters");

            // This throws if the "parameters" element or its "suit" attribute is absent, and it
            // replaces any list given to the constructor.
            this.suits = Utils.stringToSuit(parameters.Attribute("suit").Value);

            return this;
        }

        public override string ToString()
        {
            string toReturn = "FirstControlSuit -> suits: " + this.suits.ToString();

            return toReturn;
        }
    }
}
