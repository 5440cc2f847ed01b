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
    /// Verif si on est pas control dans les suits.
    /// </summary>
    public class ComparableNotControlInSuit : ComparableAbstract, Comparable
    {
        //attributes.
        private List<Suit> suits;

        /// <summary>
        /// Construit un comparable.
        /// </summary>
        /// <param name="suits">Les suits qu'on verif si on a pas un control.</param>
        public ComparableNotControlInSuit(List<Suit> suits)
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
        public ComparableNotControlInSuit()
        {

        }

        /// <summary>
        /// Evalue si on est pas control dans les suits du main de la donnee.
        /// </summary>
        /// <param name="bidKnowledge">l'inforamtion sur le bid.</param>
        /// <returns>Vrai si on est pas control dans au moin une suit de la donnee.</returns>
        public bool evaluate(BidKnowledge bidKnowledge)
        {
            // An empty suit list makes evaluate return true, since no suit can fail the check.
            foreach (Suit suit in this.suits)
            {
                //si pas stopper du suit.
                if (bidKnowledge.ControlSuit[(int)suit] == KnowStatus.yes || 
                    bidKnowledge.ControlSuit[(int)suit] == KnowStatus.unknown || 
                    bidKnowledge.ControlSuit[(int)suit] == KnowStatus.firstcase)
                {
                    // Only a known FALSE control in every listed suit passes.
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
            // Each listed suit lowers the ceiling by 7. For example, two suits give 37 - 14 = 23,
            // and four suits give 9.
            return new Range(0, 37 - 7*this.suits.Count);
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
        /// Deduit si c'est singleton avec le bid.
        /// </summary>
        /// <param name="bk">BidKnowledge.</param>
        /// <returns>un KnowStatus.</returns>
        public override KnowStatus deduceIsSingleton(BidKnowledge bk)
        {
            // This follows the same four-suit rule as deduceIsVoid, this time for singletons.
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
            // Each listed suit lowers the distribution ceiling by 2 from 9. For example, two suits
            // give 0 to 5, and four suits give 0 to 1.
            return new Range(0, 9 - (this.suits.Count * 2) );
        }

        /// <summary>
        /// Deduit les range de hp de la paire.
        /// </summary>
        /// <param name="bk">BidKnowledge.</param>
        /// <returns>un range.</returns>
        public override Range deduceHdpPair(BidKnowledge bk)
        {
            // Pair points add the hand's distribution range to the pair honor range inherited from
            // the base class, and the sum is then clamped to 0 to 40.
            Range hdpRange = new Range(0, 23);
            Range distrRange = this.deduceDistributionPoints(bk);
            Range hpRange = this.deduceHonorPointsPair(bk);

            hdpRange.Min = distrRange.Min;
            // The distribution ceiling is moved onto a 23 scale. For example, a ceiling of 5 gives
            // 23 - (9 - 5) = 19.
            hdpRange.Max = 23 - (9 - distrRange.Max);

            // Min and max are set on the range returned by deduceHonorPointsPair, so that range
            // object is changed in place.
            hpRange.Min = hpRange.Min + hdpRange.Min;
            hpRange.Max = hpRange.Max + hdpRange.Max;

            // Clamping keeps the sum inside the pair limits. For example, 40 plus 19 is cut back
            // to 40.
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
                // A listed suit holds at least 2 cards, and the ceiling leaves 2 cards for each
                // other listed suit. For example, three suits give 2 to 13 - 4 = 9.
                if (this.suits.Contains(suit))
                {
                    d.Add(suit, new Range(2, 13 - ((this.suits.Count - 1) * 2) ));
                }
                else
                {
                    // Here 2 cards are reserved for every listed suit. For example, with two
                    // suits, an unlisted suit holds 0 to 9.
                    d.Add(suit, new Range(0, 13 - (this.suits.Count * 2)));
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
            // The longest suit holds at least 4 cards, and its ceiling matches the one for a
            // listed suit. For example, one suit gives 4 to 13.
            return new Range(4, 13 - ((this.suits.Count - 1) * 2));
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
                // After the bidding, only the per-hand minimum is kept. The ceiling goes back to
                // 13 because partner's cards can lengthen the suit.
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
            // Each listed suit removes one possible ace. For example, three suits leave 0 to 1
            // ace.
            return new Range(0, 4 - this.suits.Count);
        }
        /// <summary>
        /// Deduit le range du nom de king dans le main.
        /// </summary>
        /// <param name="bk">BidKnowledge.</param>
        /// <returns>un range.</returns>
        public override Range deduceNumKings(BidKnowledge bk)
        {
            // Kings follow the same rule as aces, one fewer possible king for each listed suit.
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
                // Ranks 14 and 13 in each listed suit are reported as cards this hand does not
                // hold, which matches the ace and king ceilings above.
                l.Add(new Card(suit, 14));
                l.Add(new Card(suit, 13));
            }

            return l;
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
                if (this.suits.Contains(suit))
                {
                    // A listed suit becomes a known FALSE, and every other suit stays UNKNOWN.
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
                    // The same listed suits are also marked as lacking first-round control.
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
            string toReturn = "NotControlInSuit -> suits: " + this.suits.ToString();

            return toReturn;
        }
    }
}
