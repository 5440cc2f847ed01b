/*
 * Builds a keyed set of display strings that describe what one bid card promises: its name, a
 * convention label, its forcing status, team and own point ranges, one line per suit, and an id.
 * updateBoxInfo clears the dictionary and then calls each make method in a fixed order. Every make
 * method uses Dictionary.Add, so calling one a second time without clearing throws on the
 * duplicate key. The suit lines are sorted by a weighted score so that the highest-scoring suit
 * fills suit1. getElement reads single entries back, and ToString lists them all.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ZentaRa.Model;
using ZentaRa.Utilities;
using ZentaRa.Bidding.ExtendedModel;

namespace ZentaRa.Bidding
{
    /// <summary>
    /// Box Info collect information from bidcard for showing on teh user interface
    /// Info about Names cards, Convencions, Forcing, HP, DP, Suits...
    /// </summary>
    public class BoxInfo
    {
        /// <summary>
        /// Bid card whose promised ranges, cards, stoppers and controls are read afresh on each
        /// update.
        /// </summary>
        private BidCard bc;
        /// <summary>
        /// Display text per element; rebuilt from scratch by updateBoxInfo.
        /// </summary>
        private Dictionary<BoxInfoElement, string> infos;

        #region constructor

        public BoxInfo(BidCard c)
        {
            bc = c;
            infos = new Dictionary<BoxInfoElement, string>();
        }
        #endregion

        #region methods

        #region auxiliar methods

        public string getElement(Model.BoxInfoElement element)
        {
            string result = string.Empty;
            // TryGetValue sets the out value to null on a miss, so an element that was never
            // produced, such as a request entry for a non-forcing bid, comes back as null rather
            // than an empty string.
            infos.TryGetValue(element, out result);
            return result;
        }

        #endregion

        #region main methods

        public void updateBoxInfo(BidSuit fittedSuit)
        {
            // Clearing is required because every make method adds with Add, which throws
            // ArgumentException if the key already exists.
            infos.Clear();
            makeNameCard();
            makeConvention();
            makeRequest();
            makeTeamPoints(fittedSuit);
            makeOwnPoints();
            makeSuits(fittedSuit);
            makeIdInfo();
        }

        public void makeNameCard()
        {
            infos.Add(BoxInfoElement.namecard, bc.getName());
        }

        public void makeConvention()
        {
            // Precedence is explicit convention name, then the Artificial flag, then "Natural", so
            // exactly one convention entry is always added.
            if (!string.IsNullOrEmpty(bc.ConventionName))
            {
                infos.Add(BoxInfoElement.convention, bc.ConventionName);
            }
            else if (bc.Artificial)
            {
                infos.Add(BoxInfoElement.convention, "Artificial");
            }
            else
            {
                infos.Add(BoxInfoElement.convention, "Natural");
            }
        }

        public void makeRequest()
        {
            // Checks run from strongest to weakest, so a card that is both forcing game and
            // forcing shows only "Forcing Game"; when no branch matches, no request entry is
            // added.
            if (bc.ForcingGame || bc.RequestCard == RequestCard.forcingmanga)
            {
                infos.Add(BoxInfoElement.request, "Forcing Game");
            }
            else if (bc.Forcing || bc.RequestCard == RequestCard.forcing || bc.RequestCard == RequestCard.forcing3C)
            {
                infos.Add(BoxInfoElement.request, "Forcing");
            }
            else if (bc.RequestCard == RequestCard.invitation || bc.RequestCard == RequestCard.invitation5)
            {
                infos.Add(BoxInfoElement.request, "Invitation");
            }
            else if(bc.RequestCard == RequestCard.close)
            {
                infos.Add(BoxInfoElement.request, "Close");
            }
        }

        public void makeTeamPoints(BidSuit fittedSuit)
        {
            int valueField = 0;
            int valueFieldNoSuit = 0;
            // Upper bounds above 32 print open-ended, e.g. a range of 25 to 40 becomes "25+".
            int fixTextMax = 32;
            valueField = bc.HonorPointsPairPromised.Max - bc.HonorPointsPairPromised.Min;
            valueFieldNoSuit = bc.HdpPairPromised.Max - bc.HdpPairPromised.Min;
            // The narrower range is shown: HP for NT or when its width is no more than the Hdp
            // width, otherwise DP. E.g. a fitted suit with HP 20-40 (width 20) and Hdp 25-30
            // (width 5) gives "DP 25-30".
            if (fittedSuit == BidSuit.NT||valueField<=valueFieldNoSuit)
            {

                infos.Add(BoxInfoElement.teampoints, "HP " + formatPlusRange(bc.HonorPointsPairPromised, fixTextMax));
            }
            else
            {
                infos.Add(BoxInfoElement.teampoints, "DP " + formatPlusRange(bc.HdpPairPromised, fixTextMax));
            }
        }

        public void makeOwnPoints()
        {
            int valueField = 0;
            int valueFieldNoSuit = 0;
            int fixTextMax = 32;
            valueField = bc.HonorPointsPromised.Max - bc.HonorPointsPromised.Min;
            valueFieldNoSuit = bc.TotalPointsPromised.Max - bc.TotalPointsPromised.Min;
            // The own-points entry is left out when both ranges are 25 or wider. DP wins only if
            // its minimum is higher and its range no wider: HP 12-14 with total 13-15 gives widths
            // 2 and 2 and 13 > 12, so the result is "DP 13-15".
            if (valueFieldNoSuit < 25 || valueField < 25)
            {
                if (bc.TotalPointsPromised.Min > bc.HonorPointsPromised.Min && valueFieldNoSuit <= valueField)
                {

                    infos.Add(BoxInfoElement.ownpoints, "DP " + formatPlusRange(bc.TotalPointsPromised, fixTextMax));
                }
                else
                {
                    infos.Add(BoxInfoElement.ownpoints, "HP " + formatPlusRange(bc.HonorPointsPromised, fixTextMax));
                }
            }

        }

        public void makeSuits(BidSuit fittedSuit)
        {
            Dictionary<Suit, int> ponderedSuits = new Dictionary<Suit, int>();
            int pondered = 0;
            int max = 0;
            foreach (Suit s in Enum.GetValues(typeof(Suit)))
            {
                // Cards left for this suit after the other suits' minimum lengths and this suit's
                // maximum are taken from CARDS_FOR_SUITS; it is zero when those exactly fill the
                // total.
                max = Utils.CARDS_FOR_SUITS - bc.NumSuitCardsPromised.Where(x => x.Key != s).Select(x => x.Value.Min).Sum() - bc.NumSuitCardsPromised[s].Max;
                int priority = Utils.MIN_NEUTRAL_PRIORTY;
                if (fittedSuit != BidSuit.NT && s == Utils.bidSuitToSuit(fittedSuit))
                {
                    priority = Utils.MAX_HIGH_PRIORITY;
                }
                // Minimum length times priority dominates the score, and the fitted suit gets the
                // higher weight. Known held cards, known missing cards (only when fewer than 6), a
                // stopper and a control each add smaller amounts.
                pondered = bc.NumSuitCardsPromised[s].Min * priority + max;
                int numcard = bc.HasCardsPromised.FindAll(x => x.Suit == s).Count;
                pondered = pondered + numcard;
                numcard = bc.NotHasCardsPromised.FindAll(x => x.Suit == s).Count;
                if (numcard < 6)
                {
                    pondered = pondered + numcard;
                }
                if (bc.StopperSuitPromised[s] == KnowStatus.yes)
                {
                    pondered++;
                }
                if (bc.ControlSuitPromised[s] == KnowStatus.yes)
                {
                    pondered++;
                }
                ponderedSuits.Add(s, pondered);
            }
            string nameSuit = string.Empty;
            int typesuit = 0;
            string cards = string.Empty;
            int numsuitbox = 1;
            List<Suit> maxSuits = new List<Suit>();
            while (maxSuits.Count < Utils.NUM_SUITS)
            {
                // Repeatedly takes a suit with the current highest score and removes it, giving
                // descending order; ties go to whichever such key First meets in dictionary
                // enumeration.
                Suit max1 = ponderedSuits.First(x => x.Value == ponderedSuits.Values.Max()).Key;
                maxSuits.Add(max1);
                ponderedSuits.Remove(max1);
            }
            
            foreach (Suit s in maxSuits)
            {
                max = Utils.CARDS_FOR_SUITS - bc.NumSuitCardsPromised.Where(x => x.Key != s).Select(x => x.Value.Min).Sum() - bc.NumSuitCardsPromised[s].Max;
                // typesuit is reset for each suit, so a value set for one suit does not carry into
                // the later suits.
                typesuit = 0;
                if (bc.NumSuitCardsPromised[s].Min == 0)
                {
                    if (max == 0 || bc.NumSuitCardsPromised[s].Max > Utils.NUM_AVERAGE_FOR_SUITS)
                    {
                        typesuit = 2;
                    }
                }
                if (bc.NumSuitCardsPromised[s].Min == 0 && max != 0 && bc.NumSuitCardsPromised[s].Max < Utils.NUM_AVERAGE_FOR_SUITS)
                {
                    typesuit = 1;
                }
                // The line is built as suit|length|held|missing|stopper|control, with "|fitted"
                // only for the fitted suit. Empty fields keep their pipe so field positions stay
                // fixed for the reader of the string.
                nameSuit = s.ToString();
                switch (typesuit)
                {
                    case 0:
                        // A length range is shown open-ended when its maximum exceeds 10 or its
                        // spread exceeds 6.
                        nameSuit = nameSuit + "|" + formatPlusRangeSuit(bc.NumSuitCardsPromised[s], 10, 6);
                        break;
                    case 1:
                        nameSuit = nameSuit + "|" + formatPlusRangeSuit(bc.NumSuitCardsPromised[s], Utils.CARDS_FOR_SUITS, Utils.CARDS_FOR_SUITS);
                        break;
                    default:
                        nameSuit = nameSuit + "|";
                        break;
                }
                cards = formatCards(bc.HasCardsPromised.FindAll(x => x.Suit == s), true);
                if (!string.IsNullOrEmpty(cards))
                {
                    nameSuit = nameSuit + "|" + cards;
                }
                else
                {
                    nameSuit = nameSuit + "|";
                }
                cards = formatCards(bc.NotHasCardsPromised.FindAll(x => x.Suit == s), false);
                if (!string.IsNullOrEmpty(cards))
                {
                    nameSuit = nameSuit + "|" + cards;
                }
                else
                {
                    nameSuit = nameSuit + "|";
                }
                if (bc.StopperSuitPromised[s] == KnowStatus.yes)
                {
                    nameSuit = nameSuit + "|stopper";
                }
                else
                {
                    nameSuit = nameSuit + "|";
                }
                if (bc.ControlSuitPromised[s] == KnowStatus.yes)
                {
                    nameSuit = nameSuit + "|control";
                }
                else
                {
                    nameSuit = nameSuit + "|";
                }
                if (fittedSuit != BidSuit.NT && s == Utils.bidSuitToSuit(fittedSuit))
                {
                    nameSuit = nameSuit + "|fitted";
                }
                // The key is parsed from "suit" plus the position, so BoxInfoElement needs suit1
                // up to the last position; otherwise Enum.Parse throws.
                infos.Add((BoxInfoElement)Enum.Parse(typeof(BoxInfoElement), "suit" + numsuitbox), nameSuit);
                numsuitbox++;
            }
        }

        /// <summary>
        /// Each card becomes the first character of its symbol name followed by a space, and
        /// missing cards get an "X" prefix. Missing lists longer than HALF_SUITS_LENGTH produce
        /// nothing, and callers then write an empty field.
        /// </summary>
        private string formatCards(List<Card> cards, bool has)
        {
            string text = string.Empty;
            if (cards.Count == 0)
            {
                return string.Empty;
            }
            if (cards.Count > Utils.HALF_SUITS_LENGTH && !has)
            {
                return string.Empty;
            }
            foreach (Card c in cards)
            {
                if (has)
                {
                    text = text + c.getNameSymbol().Substring(0, 1) + " ";
                }
                else
                {
                    text = text + "X" + c.getNameSymbol().Substring(0, 1) + " ";
                }
            }
            return text;
        }

        public void makeIdInfo()
        {
            infos.Add(BoxInfoElement.idinfo, bc.IdInfo);
        }

        /// <summary>
        /// Examples with limits 10 and 6: 4-4 gives "4"; 2-9 has spread 7 &gt; 6 and gives "2+";
        /// 3-5 gives "3-5"; 5-11 exceeds 10 and gives "5+".
        /// </summary>
        private string formatPlusRangeSuit(Model.Range r, int maxLimit, int maxLimitDiff)
        {
            if (r.Min == r.Max)
            {
                return r.Min + string.Empty;
            }
            if (r.Max > maxLimit)
            {
                return r.Min + "+";
            }
            if (r.Max - r.Min > maxLimitDiff)
            {
                return r.Min + "+";
            }
            return r.Min + "" + "-" + r.Max;
        }

        /// <summary>
        /// Same as formatPlusRangeSuit without the spread test, e.g. 20-40 with limit 32 gives
        /// "20+".
        /// </summary>
        private String formatPlusRange(Model.Range r, int maxLimit)
        {
            if (r.Min == r.Max)
            {
                return r.Min + string.Empty;
            }
            if (r.Max > maxLimit)
            {
                return r.Min + "+";
            }
            return r.Min + "" + "-" + r.Max;
        }
        #endregion

        #region override

        public override string ToString()
        {
            string result = string.Empty;
            foreach (KeyValuePair<BoxInfoElement, string> entry in infos)
            {
                // Each entry goes on its own line with the key padded to 10 characters and the
                // value to 20, so the result begins with a newline and is empty when there are no
                // entries.
                result = result + "\n" + string.Format("{0,-10} > {1,-20}", entry.Key, entry.Value);
            }
            return result;
        }
        #endregion

        #endregion

    }
}
