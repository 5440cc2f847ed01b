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
    /// Verif si on est pas first control dans les suits.
    /// </summary>
    public class ComparableNotFirstControlInSuit : ComparableAbstract, Comparable
    {
        //attributes.
        private List<Suit> suits;

        /// <summary>
        /// Construit un comparable.
        /// </summary>
        /// <param name="suits">Les suits qu'on verif si pas first control.</param>
        public ComparableNotFirstControlInSuit(List<Suit> suits)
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
        public ComparableNotFirstControlInSuit()
        {

        }

        /// <summary>
        /// Evalue si on est not first control dans les suits du main de la donnee.
        /// </summary>
        /// <param name="bidKnowledge">l'inforamtion sur le bid.</param>
        /// <returns>Vrai si on est pas first control dans au moin une suit de la donnee.</returns>
        public bool evaluate(BidKnowledge bidKnowledge)
        {
            foreach (Suit suit in this.suits)
            {
                //if not first control on the suit.
                if (bidKnowledge.FirstControlSuit[(int)suit] == KnowStatus.yes || 
                    bidKnowledge.FirstControlSuit[(int)suit] == KnowStatus.unknown || 
                    bidKnowledge.FirstControlSuit[(int)suit] == KnowStatus.firstcase)
                {
                    // Only a known FALSE in every listed suit passes, and an empty list returns
                    // true.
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
            // Each listed suit lowers the ceiling by 4. For example, three suits give 0 to 25.
            return new Range(0, 37 - 4*this.suits.Count);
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

            return KnowStatus.unknown;
        }

        /// <summary>
        /// Deduit les range de points de distribution.
        /// </summary>
        /// <param name="bk">BidKnowledge.</param>
        /// <returns>un range.</returns>
        public override Range deduceDistributionPoints(BidKnowledge bk)
        {
            // Each listed suit lowers the ceiling by 2. For example, two suits give 0 to 5.
            return new Range(0, 9 - (this.suits.Count * 2));
        }

        /// <summary>
        /// Deduit les range de hp de la paire.
        /// </summary>
        /// <param name="bk">BidKnowledge.</param>
        /// <returns>un range.</returns>
        public override Range deduceHdpPair(BidKnowledge bk)
        {
            // Pair points add the distribution range to the pair honor range inherited from the
            // base class, then the sum is clamped to 0 to 40.
            Range hdpRange = new Range(0, 23);
            Range distrRange = this.deduceDistributionPoints(bk);
            Range hpRange = this.deduceHonorPointsPair(bk);

            hdpRange.Min = distrRange.Min;
            // For example, two suits give a distribution ceiling of 5, so the result is 23 - 4 =
            // 19.
            hdpRange.Max = 23 - (9 - distrRange.Max);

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
                    // A listed suit holds at least 2 cards, but only 1 card is left for each other
                    // listed suit. For example, three suits give 2 to 11.
                    d.Add(suit, new Range(2, 13 - (this.suits.Count - 1)));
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
            return new Range(4, 13 - (this.suits.Count - 1));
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
                // Only the ace, rank 14, is excluded in each listed suit.
                l.Add(new Card(suit, 14));
            }

            return l;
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
                    // A listed suit becomes a known FALSE for first-round control, and ControlSuit
                    // is left unchanged.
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

            // This throws if the "parameters" element or its "suit" attribute is absent, and it
            // replaces any list given to the constructor.
            this.suits = Utils.stringToSuit(parameters.Attribute("suit").Value);

            return this;
        }

        public override string ToString()
        {
            string toReturn = "NotFirstControlSuit -> suits: " + this.suits.ToString();

            return toReturn;
        }
    }
}
