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
    /// Verif si on pas est stopper dans les suits.
    /// </summary>
    public class ComparableNotStopperInSuit : ComparableAbstract, Comparable
    {
        //attributes.
        private List<Suit> suits;

        /// <summary>
        /// Construit un comparable.
        /// </summary>
        /// <param name="suits">Les suits qu'on verif si on a pas un stopper.</param>
        public ComparableNotStopperInSuit(List<Suit> suits)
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
        public ComparableNotStopperInSuit()
        {

        }

        /// <summary>
        /// Evalue si on est pas stopper dans les suits du main de la donnee.
        /// </summary>
        /// <param name="bidKnowledge">l'inforamtion sur le bid.</param>
        /// <returns>Vrai si on pas stopper dans au moin une suit de la donnee.</returns>
        public bool evaluate(BidKnowledge bidKnowledge)
        {
            foreach (Suit suit in this.suits)
            {
                //if not a stopper for that suit.
                if(bidKnowledge.StopperSuit[(int)suit] == KnowStatus.yes || 
                    bidKnowledge.StopperSuit[(int)suit] == KnowStatus.unknown || 
                    bidKnowledge.StopperSuit[(int)suit] == KnowStatus.firstcase)
                {
                    // Only a known FALSE stopper in every listed suit passes, and an empty list
                    // returns true.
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
            // Each listed suit lowers the ceiling by 4. For example, two suits give 0 to 29, and
            // four suits give 0 to 21.
            return new Range(0, 37 - this.suits.Count*4);
        }

        /// <summary>
        /// Deduit les range de points de distribution.
        /// </summary>
        /// <param name="bk">BidKnowledge.</param>
        /// <returns>un range.</returns>
        public override Range deduceDistributionPoints(BidKnowledge bk)
        {
            // Only the four-suit case narrows distribution points, to 0 to 6. Any other count
            // keeps 0 to 9.
            if (this.suits.Count == 4)
            {
                return new Range(0, 6);
            }

            return new Range(0, 9);
        }

        /// <summary>
        /// Deduit le range du nom de carte par suit.
        /// </summary>
        /// <param name="bk">BidKnowledge.</param>
        /// <returns>Dictionary avec le range de cards par suit.</returns>
        public override Dictionary<Suit, Range> deduceNumSuitCards(BidKnowledge bk)
        {
            Dictionary<Suit, Range> d = new Dictionary<Suit, Range>();

            foreach (Suit suit in Enum.GetValues(typeof(Suit)))
            {
                if (this.suits.Contains(suit))
                {
                    // A listed suit is capped at 9 cards, whatever the number of listed suits.
                    d.Add(suit, new Range(0, 9));
                }
                else
                {
                    d.Add(suit, new Range(0, 13));
                }
            }

            return d;
        }

        /// <summary>
        /// Deduit le range du nom de carte de ta plus longue suit.
        /// </summary>
        /// <param name="bk">BidKnowledge.</param>
        /// <returns>Dictionary avec le range de cards par suit.</returns>
        public override Range deduceLongSuitNumCards(BidKnowledge bk)
        {
            // With all four suits capped at 9, the longest suit is also held to 4 to 9 cards.
            if (this.suits.Count == 4)
            {
                return new Range(4, 9);
            }

            return new Range(4, 13);
        }

        /// <summary>
        /// Deduit le range du nom de ace dans le main.
        /// </summary>
        /// <param name="bk">BidKnowledge.</param>
        /// <returns>un range.</returns>
        public override Range deduceNumAces(BidKnowledge bk)
        {
            // Each listed suit removes one possible ace, which matches the aces reported in
            // deduceNotHasCards.
            return new Range(0, 4 - this.suits.Count);
        }

        /// <summary>
        /// Deduit les cartes qui sont certainement pas dans le main.
        /// </summary>
        /// <param name="bk">BidKnowledge.</param>
        /// <returns>une liste de card.</returns>
        public override List<Card> deduceNotHasCards(BidKnowledge bk)
        {
            List<Card> l = new List<Card>();

            foreach (Suit suit in this.suits)
            {
                // Only the ace, rank 14, is excluded in each listed suit. Kings are not.
                l.Add(new Card(suit, 14));
            }

            return l;
        }

        /// <summary>
        /// Deduit le range de stopper dans les suits a partir du bid.
        /// </summary>
        /// <param name="bk">BidKnowledge.</param>
        /// <returns>Dictionary avec le range de stopper par suit.</returns>
        public override Dictionary<Suit, KnowStatus> deduceStopperInSuit(BidKnowledge bk)
        {
            Dictionary<Suit, KnowStatus> d = new Dictionary<Suit, KnowStatus>();

            foreach (Suit suit in Enum.GetValues(typeof(Suit)))
            {
                if (this.suits.Contains(suit))
                {
                    // A listed suit becomes a known FALSE stopper, and every other suit stays
                    // UNKNOWN.
                    d.Add(suit, KnowStatus.no);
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

            this.suits = Utils.stringToSuit(parameters.Attribute("suit").Value);

            return this;
        }

        public override string ToString()
        {
            string toReturn = "NotStopperInSuit -> suits: " + this.suits.ToString();

            return toReturn;
        }
    }
}
