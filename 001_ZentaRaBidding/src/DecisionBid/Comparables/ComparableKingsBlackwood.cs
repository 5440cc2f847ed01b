/*
 * A bidding condition that matches when the hand's king count, adjusted under the Gerber
 * preferences, is one of a configured list, and that derives what such a reply reveals about the
 * hand. The list comes from the constructor or from the "nums" attribute read by generate. Each
 * deduce method sorts the same list in place, and some also reverse it, so it is re-sorted before
 * First is read. The deductions hinge on the smallest listed count being 4, the largest being 0,
 * or isFiveAces.
 */
using ZentaRa.Bidding.ExtendedModel;
using ZentaRa.Model;
using ZentaRa.Utilities;
using System;
using System.Xml.Linq;
using System.Collections.Generic;
using System.Linq;

namespace ZentaRa.Bidding.DecisionBid.Comparables
{
    /// <summary>
    /// Comparable of the kings 
    /// </summary>
    public class ComparableKingsBlackwood : ComparableAbstract, Comparable
    {
        /// <summary>
        /// Accepted king counts. The list is reordered in place by the deduce methods, and
        /// deduceKingsBlackwood hands out this same list.
        /// </summary>
        private List<int> kingsBlackwood;

        public ComparableKingsBlackwood(List<int> kingsBlackwood)
            : this()
        {
            this.kingsBlackwood = kingsBlackwood;
        }

        public ComparableKingsBlackwood()
        {
        }

        /// <summary>
        /// Apply funcion comparable to bid passed as a parameter
        /// </summary>
        /// <param name="bidKnowledge"></param>
        /// <returns>true or false when the funxion comparable suceds</returns>
        public bool evaluate(BidKnowledge bidKnowledge)
        {
            int numKings = bidKnowledge.NumKings;
            // Under either exclude preference, one is subtracted when the hand holds the king of
            // the fitted suit, so that king is not counted in the reply. E.g. three kings
            // including the fitted-suit king against a list of {2} matches.
            if (BidSystemPreferences.Instance.isActivePreference(Preferences.CGerber, RomanPreferences.FOUR_EXCLUDE_ACES) ||
                BidSystemPreferences.Instance.isActivePreference(Preferences.CGerber, RomanPreferences.FIVE_EXCLUDE_ACES))
            {
                if (bidKnowledge.FittedSuit != BidSuit.NT)
                {
                    bool isAceSuitFitted = bidKnowledge.Hand.Exists(x => x.Suit == Utils.bidSuitToSuit(bidKnowledge.FittedSuit) && x.Value == Utils.VALUE_KING);
                    if (isAceSuitFitted) numKings--;
                }
            }
            else if (BidSystemPreferences.Instance.isActivePreference(Preferences.CGerber, RomanPreferences.RKC_DISTINCT))
            {
                if (bidKnowledge.LastBidCardPartner != null)
                {
                    // Compares names against freshly built five-level diamond and heart bids, not
                    // object identity.
                    if (bidKnowledge.LastBidCardMe.getName().Equals(new BidCard(BidSuit.D, Utils.VALUE_FIVE).getName())
                       ||
                       bidKnowledge.LastBidCardMe.getName().Equals(new BidCard(BidSuit.H, Utils.VALUE_FIVE).getName()))
                    {
                        if (bidKnowledge.FittedSuit != BidSuit.NT)
                        {
                            bool isAceSuitFitted = bidKnowledge.Hand.Exists(x => x.Suit == Utils.bidSuitToSuit(bidKnowledge.FittedSuit) && x.Value == Utils.VALUE_KING);
                            if (isAceSuitFitted) numKings--;
                        }
                    }
                }
            }
            // Plain membership test; the count must equal one of the listed values exactly.
            if (kingsBlackwood.Contains(numKings))
            {
                return true;
            }
            return false;
        }

        public override Model.Range deduceHonorPoints(BidKnowledge bk)
        {
            kingsBlackwood.Sort();
            int min = kingsBlackwood.First();
            kingsBlackwood.Reverse();
            int max = kingsBlackwood.First();
            // Honor points range from three per guaranteed king upward. E.g. list {1,2} without
            // five aces gives min 3 and max 40-(12-6)=34; with five aces the max is 40-(9-6)=37.
            int max2 = isFiveAces() ? 40 - (9 - max * 3) : 40 - (12 - max * 3);
            return new Model.Range(min * 3, max2);
        }

        public override Model.Range deduceHonorPointsPair(BidKnowledge bk)
        {
            // For the pair, only the own minimum carries over, and the top stays open at 40.
            return new Model.Range(deduceHonorPoints(bk).Min, 40);
        }

        public override KnowStatus deduceIsVoid(BidKnowledge bk)
        {
            kingsBlackwood.Sort();
            KnowStatus result;
            if (isFiveAces()){
                result=  KnowStatus.unknown;
            }else{
                // Showing 4 kings rejects a void; any smaller minimum says nothing of one, nor
                // does anything with five aces.
                result=kingsBlackwood.First() == 4 ? KnowStatus.no : KnowStatus.unknown;
            }
            return result;
        }

        public override Model.Range deduceDistributionPoints(BidKnowledge bk)
        {
            kingsBlackwood.Sort();
            int min = kingsBlackwood.First();
            // The distribution-point cap drops by how far the smallest count exceeds
            // FIRST_BID_LEVEL.
            if (min > Utils.FIRST_BID_LEVEL)
            {
                return new Model.Range(Utils.MIN_NUM_POINTS_UNKNOWN, Utils.MAX_NUM_POINTS_SHORT_UNKNOWN - (min - Utils.FIRST_BID_LEVEL));
            }
            else
            {
                return new Model.Range(Utils.MIN_NUM_POINTS_UNKNOWN, Utils.MAX_NUM_POINTS_SHORT_UNKNOWN);
            }
        }

        public override Dictionary<Model.Suit, Model.Range> deduceNumSuitCards(BidKnowledge bk)
        {
            kingsBlackwood.Sort();
            int min = kingsBlackwood.First();
            Dictionary<Model.Suit, Model.Range> np = new Dictionary<Model.Suit, Model.Range>();
            foreach (Model.Suit su in Enum.GetValues(typeof(Model.Suit)))
            {
                // Only when every listed count is 4 does each suit get the secured short-suit
                // minimum, capped at 10.
                if (min == 4)
                {
                    np.Add(su, new Model.Range(Utils.MIN_NUM_CARDS_SHORT_SUIT_SECURED, 10));
                }
                else
                {
                    np.Add(su, new Model.Range(Utils.MIN_NUM_CARDS_SHORT_SUIT_UNKNOWN, Utils.MAX_NUM_CARDS_SUIT));

                }
            }
            return np;
        }

        public override Model.Range deduceLongSuitNumCards(BidKnowledge bk)
        {
            kingsBlackwood.Sort();
            kingsBlackwood.Reverse();
            int max = kingsBlackwood.First();
            // The long-suit cap rises to 12 only in five-aces mode when no king is shown.
            if (isFiveAces() && max == 0)
            {
                return new Model.Range(Utils.MIN_NUM_CARDS_LONG_SUIT, 12);
            }
            else
            {
                return new Model.Range(Utils.MIN_NUM_CARDS_LONG_SUIT, Utils.MAX_NUM_CARDS_LONG_SUIT);
            }
        }

        public override Dictionary<Model.Suit, Model.Range> deduceNumSuitCardsPair(BidKnowledge bk)
        {
            Dictionary<Model.Suit, Model.Range> np = new Dictionary<Model.Suit, Model.Range>();
            // from NumSUitCards pair it obtains the minimun value
            foreach (KeyValuePair<Model.Suit, Model.Range> entry in deduceNumSuitCards(bk))
            {
                // Keeps this hand's minimum per suit and opens the maximum to MAX_NUM_CARDS_SUIT
                // for the pair.
                np.Add(entry.Key, new Model.Range(entry.Value.Min, Utils.MAX_NUM_CARDS_SUIT));
            }
            return np;
        }

        public override Model.Range deduceNumKings(BidKnowledge bk)
        {
            kingsBlackwood.Sort();
            int min = kingsBlackwood.First();
            kingsBlackwood.Reverse();
            int max = kingsBlackwood.First();
            // In five-aces mode the top bound is one more than the largest count, e.g. {1,2} gives
            // 1 to 3.
            if (isFiveAces())
            {
                return new Model.Range(min, max + 1);
            }
            else
            {
                return new Model.Range(min, max);
            }
        }

        public override List<Card> deduceHasCards(BidKnowledge bk)
        {
            List<Card> hcs = new List<Card>();
            kingsBlackwood.Sort();
            int min = kingsBlackwood.First();
            // A smallest count of 4 means a king in every suit is held.
            if (min == 4)
            {
                foreach (Model.Suit s in Enum.GetValues(typeof(Model.Suit)))
                {
                    hcs.Add(new Card(s, Utils.VALUE_KING));
                }
            }
            return hcs;
        }

        public override List<Card> deduceNotHasCards(BidKnowledge bk)
        {
            List<Card> hcs = new List<Card>();
            kingsBlackwood.Sort();
            kingsBlackwood.Reverse();
            int max = kingsBlackwood.First();
            // A largest count of 0 means no king is held in any suit.
            if (max == 0)
            {
                foreach (Model.Suit s in Enum.GetValues(typeof(Model.Suit)))
                {
                    hcs.Add(new Card(s, Utils.VALUE_KING));
                }
            }
            return hcs;
        }

        /// <summary>
        /// Deduce stopper in suit
        /// </summary>
        /// <param name="bk"></param>
        /// <returns>Each suit has KnowStatus</returns>
        public override Dictionary<Model.Suit, KnowStatus> deduceStopperInSuit(BidKnowledge bk)
        {
            Dictionary<Model.Suit, KnowStatus> cs = new Dictionary<Model.Suit, KnowStatus>();
            foreach (Model.Suit s in Enum.GetValues(typeof(Model.Suit)))
            {
                cs.Add(s, KnowStatus.unknown);
            }
            kingsBlackwood.Sort();
            int min = kingsBlackwood.First();
            // A smallest count of 4 marks every suit as stopped; otherwise all suits stay unknown.
            if (min == 4)
            {
                foreach (Model.Suit s in Enum.GetValues(typeof(Model.Suit)))
                {
                    cs[s] = KnowStatus.yes;
                }
            }
            return cs;
        }

        public override Dictionary<Model.Suit, KnowStatus> deduceControlInSuit(BidKnowledge bk)
        {
            Dictionary<Model.Suit, KnowStatus> cs = new Dictionary<Model.Suit, KnowStatus>();
            foreach (Model.Suit s in Enum.GetValues(typeof(Model.Suit)))
            {
                cs.Add(s, KnowStatus.unknown);
            }
            kingsBlackwood.Sort();
            int min = kingsBlackwood.First();
            // Same rule for controls: every suit is controlled only when the smallest count is 4.
            if (min == 4)
            {
                foreach (Model.Suit s in Enum.GetValues(typeof(Model.Suit)))
                {
                    cs[s] = KnowStatus.yes;
                }
            }
            return cs;
        }

        public override List<int> deduceKingsBlackwood(BidKnowledge bk)
        {

            // Returns the field itself, so callers share the list that the deduce methods reorder.
            return kingsBlackwood;
        }

        #region Implemented for Comparable interface

        public Comparable generate(XElement xmlnode)
        {
            XElement xmlparams = xmlnode.Element("parameters");
            // Reads the comma-free count list from parameters/nums; a missing element or attribute
            // throws before the list is set.
            kingsBlackwood = Utils.stringToInts(xmlparams.Attribute("nums").Value);
            return this;
        }

        public override string ToString()
        {
            string result = "KingsBlackwood ->" + Utils.toStringList(kingsBlackwood);
            return result;
        }

        #endregion
    }
}
