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
    /// Verif si on est stopper dans les suits.
    /// </summary>
    public class ComparableStopperInSuit : ComparableAbstract, Comparable
    {
        //attributes.
        private List<Suit> suits;

        /// <summary>
        /// Construit un comparable.
        /// </summary>
        /// <param name="suits">Les suits qu'on verif si on a un stopper.</param>
        public ComparableStopperInSuit(List<Suit> suits)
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
        public ComparableStopperInSuit()
        {

        }

        /// <summary>
        /// Evalue si on est stopper dans les suits du main de la donnee.
        /// </summary>
        /// <param name="bidKnowledge">l'inforamtion sur le bid.</param>
        /// <returns>Vrai si on est stopper dans chaque suit de la donnee.</returns>
        public bool evaluate(BidKnowledge bidKnowledge)
        {
            // An empty suit list makes evaluate return true.
            foreach (Suit suit in this.suits)
            {
                //si pas stopper du suit.
                if (bidKnowledge.StopperSuit[(int)suit] == KnowStatus.no || 
                    bidKnowledge.StopperSuit[(int)suit] == KnowStatus.unknown || 
                    bidKnowledge.StopperSuit[(int)suit] == KnowStatus.firstcase)
                {
                    // Only a known TRUE stopper passes, so UNKNOWN rejects the rule.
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
            // Four suits set the floor at 7. One to three suits set a floor of one point per suit,
            // for example two suits give 2 to 37.
            if (this.suits.Count == 4)
            {
                return new Range(7, 37);
            }
            else if (this.suits.Count <= 3)
            {
                return new Range(this.suits.Count, 37);
            }
            else
            {
                // This branch is reached only when the list holds more than four suits.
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
            if (this.suits.Count == 4)
            {
                return new Range(7, 40);
            }
            else if (this.suits.Count <= 3)
            {
                return new Range(this.suits.Count, 40);
            }
            else
            {
                return new Range(0, 40);
            }
        }

        /// <summary>
        /// Deduit si c'est void avec le bid.
        /// </summary>
        /// <param name="bk">BidKnowledge.</param>
        /// <returns>un KnowStatus.</returns>
        public override KnowStatus deduceIsVoid(BidKnowledge bk)
        {
            // With all four suits listed, the hand is marked as holding no void. With fewer suits,
            // the answer stays unknown.
            if (this.suits.Count == 4)
            {
                return KnowStatus.no;
            }
            else
            {
                return KnowStatus.unknown;
            }
        }

        /// <summary>
        /// Deduit les range de points de distribution.
        /// </summary>
        /// <param name="bk">BidKnowledge.</param>
        /// <returns>un range.</returns>
        public override Range deduceDistributionPoints(BidKnowledge bk)
        {
            // Each listed suit beyond the first lowers the ceiling by 1. For example, three suits
            // give 0 to 7. An empty list gives a ceiling of 10.
            return new Range(0, 9 - (this.suits.Count - 1));
        }

        /// <summary>
        /// Deduit les range de hp de la paire.
        /// </summary>
        /// <param name="bk">BidKnowledge.</param>
        /// <returns>un range.</returns>
        public override Range deduceHdpPair(BidKnowledge bk)
        {
            // Pair points add the distribution range to the pair honor range, then the sum is
            // clamped to 0 to 40.
            Range hdpRange = new Range(0, 23);
            Range distrRange = this.deduceDistributionPoints(bk);
            Range hpRange = this.deduceHonorPointsPair(bk);

            hdpRange.Min = distrRange.Min;
            // For example, with three suits the distribution ceiling is 7, which gives 23 - 2 =
            // 21.
            hdpRange.Max = 23 - (9 - distrRange.Max);

            // The floor does not grow here because the distribution floor is always 0.
            hpRange.Min = hpRange.Min + hdpRange.Min;
            hpRange.Max = hpRange.Max + hdpRange.Max;

            hpRange.limitRange(0, 40);

            return hpRange;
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
                    // A listed suit holds at least 1 card, and 1 card is left for each other
                    // listed suit. For example, three suits give 1 to 11.
                    d.Add(suit, new Range(1, 13 - (this.suits.Count - 1) ));
                }
                else
                {
                    // For example, with two suits an unlisted suit holds 0 to 11.
                    d.Add(suit, new Range(0, 13 - this.suits.Count));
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
            // For example, four suits give a longest suit of 4 to 10 cards.
            return new Range(4, 13 - ( this.suits.Count - 1 ));
        }

        /// <summary>
        /// Deduit le range du nom de carte par suit apres la fin du bid.
        /// </summary>
        /// <param name="bk">BidKnowledge.</param>
        /// <returns>Dictionary avec le range de cards par suit.</returns>
        public override Dictionary<Suit, Range> deduceNumSuitCardsPair(BidKnowledge bk)
        {
            Dictionary<Suit, Range> d = new Dictionary<Suit, Range>();
            Dictionary<Suit, Range> temp = this.deduceNumSuitCards(bk);

            foreach (KeyValuePair<Suit, Range> kvp in temp)
            {
                // After the bidding, only the per-hand minimum is kept, and the ceiling goes back
                // to 13.
                d.Add(kvp.Key, new Range(kvp.Value.Min, 13));
            }

            return d;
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
                    // A listed suit becomes a known TRUE stopper, and every other suit stays
                    // UNKNOWN.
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
            string toReturn = "StopperInSuit -> suits: " + this.suits.ToString();

            return toReturn;
        }
    }
}
