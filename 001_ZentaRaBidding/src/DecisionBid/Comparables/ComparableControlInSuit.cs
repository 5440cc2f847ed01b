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
    /// Verif si on est control dans les suits.
    /// </summary>
    public class ComparableControlInSuit : ComparableAbstract, Comparable
    {
        //attributes.
        private List<Suit> suits;

        /// <summary>
        /// Construit un comparable.
        /// </summary>
        /// <param name="suits">Les suits qu'on verif si on a un control.</param>
        public ComparableControlInSuit(List<Suit> suits) : this()
        {
            // The list is kept by reference, not copied, so later changes made by the caller show
            // up in evaluate and in every deduction.
            this.suits = suits;
        }

        /// <summary>
        /// The parameterless constructor leaves suits null, so generate must run before evaluate,
        /// any deduce method or ToString, or they throw NullReferenceException.
        /// </summary>
        public ComparableControlInSuit()
        {

        }

        /// <summary>
        /// Evalue si on est control dans les suits du main de la donnee.
        /// </summary>
        /// <param name="bidKnowledge">l'inforamtion sur le bid.</param>
        /// <returns>Vrai si on est control dans chaque suit de la donnee.</returns>
        public bool evaluate(BidKnowledge bidKnowledge)
        {
            // An empty suit list makes evaluate return true, since no suit can fail the check.
            foreach (Suit suit in this.suits)
            {
                //si pas control du suit.
                if (bidKnowledge.ControlSuit[(int)suit] == KnowStatus.no || 
                    bidKnowledge.ControlSuit[(int)suit] == KnowStatus.unknown || 
                    bidKnowledge.ControlSuit[(int)suit] == KnowStatus.firstcase)
                {
                    // Only a known TRUE passes, so UNKNOWN counts as a failure here and the rule
                    // fires only when every listed suit is proven controlled.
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
            // The lower bound rises only for three or four suits; one or two listed suits leave
            // the full range of 0 to 37.
            if (this.suits.Count == 3)
            {
                // The ceiling of 37 is the hand maximum used throughout these conditions, while
                // the pair methods use 40.
                return new Range(1, 37);
            }
            else if(this.suits.Count == 4)
            {
                return new Range(3, 37);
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
            // This is the same step as deduceHonorPoints, with the pair ceiling of 40 in place of
            // the hand ceiling of 37.
            if (this.suits.Count == 3)
            {
                return new Range(1, 40);
            }
            else if(this.suits.Count == 4)
            {
                return new Range(3, 40);
            }
            else
            {
                return new Range(0, 40);
            }
        }

        /// <summary>
        /// Deduit le range de control dans les suits a partir du bid.
        /// </summary>
        /// <param name="bk">BidKnowledge.</param>
        /// <returns>Dictionary avec le range de control par suit.</returns>
        public override Dictionary<Suit, KnowStatus> deduceControlInSuit(BidKnowledge bk)
        {
            Dictionary<Suit, KnowStatus> d = new Dictionary<Suit, KnowStatus>();

            // Every suit of the enum gets an entry, so callers can index the result by any suit
            // without a missing key.
            foreach (Suit suit in Enum.GetValues(typeof(Suit)))
            {
                if (this.suits.Contains(suit))
                {
                    d.Add(suit, KnowStatus.yes);
                }
                else
                {
                    // A suit that is not listed stays UNKNOWN rather than FALSE, because this rule
                    // says nothing about it.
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
            // List<T>.ToString prints the type name and not the suits, so the text shows only the
            // condition kind.
            string toReturn = "ControlInSuit -> suits: " + this.suits.ToString();

            return toReturn;
        }
    }
}
