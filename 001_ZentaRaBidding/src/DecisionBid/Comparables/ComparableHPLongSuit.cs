/*
 * Checks one bidding constraint, that a long suit among the given suits holds between minHP and
 * maxHP honor points, and turns the same bounds into ranges, cards and stopper or control facts.
 * evaluate tests the constraint against a BidKnowledge. The deduce overrides read only the three
 * fields and never their BidKnowledge argument. The fields come from the first constructor, or
 * from the parameterless one followed by generate, which fills them from XML. Most card and suit
 * deductions act only when one suit is given; deduceLongSuitNumCards acts only when four are.
 */
namespace ZentaRa.Bidding.DecisionBid.Comparables
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Xml.Linq;
    using ZentaRa.Bidding.ExtendedModel;
    using ZentaRa.Model;
    using ZentaRa.Utilities;

    /// <summary>
    /// Utilizes HCP(Honor Card Point) and length/shape constraint together.
    /// Normally, at least one of the suits satisfies the constraint.
    /// But if you give limited variation of the constraint, 
    /// suits can be non singleton and can not defined as 'suit' variable.
    /// In this case, basically all suits satisfy the constraint should be included and calculated.
    /// But just in case of an analysis for intuitive summary, which may not be a case for real calculation, this may be singleton.
    /// </summary>
    public class ComparableHPLongSuit : ComparableAbstract, Comparable
    {
        /// <summary>
        /// Honor points held within a single suit, counted A=4, K=3, Q=2, J=1, so a sensible range
        /// lies within 0 to 10.
        /// </summary>
        private int minHP, maxHP;
        /// <summary>
        /// The code branches on one suit (a named suit) or four suits (any long suit); for any
        /// other count the deductions return their wide defaults.
        /// </summary>
        private List<Suit> suits;

        public ComparableHPLongSuit(int minHP, int maxHP, List<Suit> suits): base()
        {
            this.minHP = minHP;
            this.maxHP = maxHP;
            this.suits = suits;
        }

        public ComparableHPLongSuit() : base()
        {
            
        }

        public Boolean evaluate(BidKnowledge bidHistory)
        {
            // Only the long suits that getLongSuits picks from this list are tested; if it returns
            // none, the result is false.
            var candidateSuits = bidHistory.getLongSuits(suits);

            foreach (Suit aSuit in candidateSuits)
            {
                // Both bounds are inclusive, and the first long suit in range is enough.
                if (bidHistory.NumSuitHonorPoints[aSuit] >= this.minHP && bidHistory.NumSuitHonorPoints[aSuit] <= this.maxHP)            
                    return true;
            }

            return false;
        }

        #region Eight Stat Deduction
        public override Range deduceHonorPoints(BidKnowledge bk)
        {
            // The other three suits hold at most 30 of the 40 points, so the hand's top is 30 +
            // maxHP; for min 7 and max 10 this gives (7, 40) before limitRange is applied with 0
            // and 37.
            Range hp_range = new Range(this.minHP, 40 - (10 - this.maxHP));
            hp_range.limitRange(0, 37);

            return hp_range;
        }

        public override Range deduceHonorPointsPair(BidKnowledge bk)
        {
            // Partner may add any number of points, so only the floor carries over to the pair.
            return new Range(this.minHP, 40);
        }

        public override Range deduceHdpPair(BidKnowledge bk)
        {
            return new Range(this.minHP, 40);
        }

        /// <summary>
        /// deduce individual suit range for suit's count
        /// </summary>
        public override Dictionary<Suit, Range> deduceNumSuitCards(BidKnowledge bk)
        {
            // Every suit starts at the full 0 to 13 range and is narrowed only in the single-suit
            // case.
            Dictionary<Suit, Range> dictionary = new Dictionary<Suit, Range>();
            foreach (Suit id in Enum.GetValues(typeof(Suit)))
                dictionary.Add(id, new Range(0, 13));


            if (this.suits.Count == 1)
            {
                Suit suit = this.suits.First();
                Range individualSuit = dictionary[suit];

                // The floor is the fewest honors that can make minHP: 10 needs AKQJ (4 cards), 8
                // or 9 need three honors since A+K is only 7, 5 to 7 need two since a lone ace is
                // 4, and any positive value needs one.
                if (minHP == 10)
                    individualSuit.Min = 4;
                else if (minHP > 7)
                    individualSuit.Min = 3;
                else if (minHP > 4)
                    individualSuit.Min = 2;
                else if (minHP > 0)
                    individualSuit.Min = 1;
                else
                    individualSuit.Min = 0;

                // A suit short of 10 points lacks at least one honor, so it has at most 12 cards;
                // at most 5 lacks two (K+Q is 5), at most 2 lacks three, and 0 lacks all four,
                // leaving 9.
                if (maxHP == 10)
                    individualSuit.Max = 13;
                else if (maxHP > 5)
                    individualSuit.Max = 12;
                else if (maxHP > 2)
                    individualSuit.Max = 11;
                else if (maxHP > 0)
                    individualSuit.Max = 10;
                else
                    individualSuit.Max = 9;

                // for specialized suit, set differently
                foreach (Suit id in Enum.GetValues(typeof(Suit)))
                {
                    // The other suits share the remaining 13 cards, so each is capped by 13 minus
                    // the floor; with minHP 8 the floor is 3 and the others top out at 10.
                    if (id != suit)
                        dictionary[id].Max = 13 - individualSuit.Min;
                }
            }

            return dictionary;
        }

        /// <summary>
        /// only for 4441 case
        /// </summary>
        public override Range deduceLongSuitNumCards(BidKnowledge bk)
        {
            // A long suit has at least four cards; the cap uses the same missing-honor steps as
            // the single-suit case.
            Range longSuitRange = new Range(4, 13);

            if (this.suits.Count == 4)
            {
                if (maxHP == 0)
                    longSuitRange.Max = 9;
                else if (maxHP < 3)
                    longSuitRange.Max = 10;
                else if (maxHP < 6)
                    longSuitRange.Max = 11;
                else if (maxHP < 10)
                    longSuitRange.Max = 12;
            }

            return longSuitRange;
        }

        public override Dictionary<Suit, Range> deduceNumSuitCardsPair(BidKnowledge bk)
        {
            Dictionary<Suit, Range> dictionary = new Dictionary<Suit, Range>();
            foreach (Suit id in Enum.GetValues(typeof(Suit)))
                dictionary.Add(id, new Range(0, 13));

            if (this.suits.Count == 1)
            {
                Suit suit = this.suits.First();
                Range individualSuit = dictionary[suit];

                // The pair version keeps only the length floor, because partner's cards can
                // lengthen the suit and remove any cap.
                if (minHP == 10)
                    individualSuit.Min = 4;
                else if (minHP > 7)
                    individualSuit.Min = 3;
                else if (minHP > 4)
                    individualSuit.Min = 2;
                else if (minHP > 0)
                    individualSuit.Min = 1;
                else
                    individualSuit.Min = 0;
            }

            return dictionary;
        }

        public override Range deduceNumAces(BidKnowledge bk)
        {
            Range aceRange;

            // Without the ace a suit holds at most K+Q+J = 6, so a floor of 7 or more forces the
            // ace. An exact 4 may be K+J, so it does not.
            if (this.minHP >= 7)
            {
                aceRange = new Range(1, 4);
            }
            else if (this.maxHP < 4)
            {
                aceRange = new Range(0, 3);
            }
            else
            {
                aceRange = new Range(0, 4);
            }
            return aceRange;
        }

        public override Range deduceNumKings(BidKnowledge bk)
        {
            Range kingRange;

            // Without the king a suit reaches at most A+Q+J = 7, so 8 or more forces it; below 3
            // it cannot be held, leaving at most three kings elsewhere.
            if (this.minHP >= 8)
            {
                kingRange = new Range(1, 4);
            }
            else if (this.maxHP < 3)
            {
                kingRange = new Range(0, 3);
            }
            else
            {
                kingRange = new Range(0, 4);
            }
            return kingRange;
        }

        public override List<Card> deduceHasCards(BidKnowledge bk)
        {
            List<Card> arr = new List<Card>();

            if (this.suits.Count == 1)
            {
                Suit sas = this.suits.First();

                // Without the ace a suit reaches at most 6, so 7 or more forces it.
                if (this.minHP >= 7)
                    arr.Add(new Card(sas, 14));
                // Eight cannot be made without the king (A+Q+J is 7); an exact 8 can only be
                // A+K+J, which also names the jack.
                if (this.minHP == 8)
                {
                    arr.Add(new Card(sas, 13));
                    if (this.maxHP == 8)
                        arr.Add(new Card(sas, 11));
                }
                else if (this.minHP > 8)
                    arr.Add(new Card(sas, 13));
                // Nine cannot be made without the queen (A+K+J is 8), and 10 needs all four
                // honors.
                if (this.minHP >= 9)
                    arr.Add(new Card(sas, 12));
                if (this.minHP == 10)
                    arr.Add(new Card(sas, 11));
                // Exact values name the card every holding of that value has: 6 (A+Q or K+Q+J)
                // the queen, 2 the queen, 1 the jack. An exact 4 may be the ace or K+J.
                if (this.minHP == 6 && this.maxHP == 6)
                    arr.Add(new Card(sas, 12));
                if (this.minHP == 2 && this.maxHP == 2)
                    arr.Add(new Card(sas, 12));
                if (this.minHP == 1 && this.maxHP == 1)
                    arr.Add(new Card(sas, 11));
            }
            return arr;
        }

        public override List<Card> deduceNotHasCards(BidKnowledge bk)
        {
            List<Card> arr = new List<Card>();
            if (this.suits.Count == 1)
            {
                Suit sas = this.suits.First();
                // An exact 9 can only be A+K+Q and an exact 8 only A+K+J, so the honor left out is
                // absent.
                if (this.minHP == 9 && this.maxHP == 9)
                    arr.Add(new Card(sas, 11));
                if (this.minHP == 8 && this.maxHP == 8)
                    arr.Add(new Card(sas, 12));
                // An exact 4, the ace or K+J, excludes only the queen.
                if (this.minHP == 4 && this.maxHP == 4)
                {
                    arr.Add(new Card(sas, 12));
                }
                // An ace alone is worth 4 and a king 3, so a ceiling below those values rules each
                // one out.
                if (this.maxHP < 4)
                    arr.Add(new Card(sas, 14));
                if (this.maxHP < 3)
                    arr.Add(new Card(sas, 13));
                // An exact 2 is the queen alone and an exact 1 the jack alone, so the other low
                // honor is absent.
                if (this.minHP == 2 && this.maxHP == 2)
                    arr.Add(new Card(sas, 11));
                if (this.minHP == 1 && this.maxHP == 1)
                    arr.Add(new Card(sas, 12));
                // With no points every honor is absent; the ace and king are already added by the
                // checks above.
                if (this.maxHP == 0)
                {
                    arr.Add(new Card(sas, 11));
                    arr.Add(new Card(sas, 12));
                }
            }
            return arr;
        }

        public override Dictionary<Suit, KnowStatus> deduceStopperInSuit(BidKnowledge bk)
        {
            Dictionary<Suit, KnowStatus> status = new Dictionary<Suit, KnowStatus>();
            foreach (Suit id in Enum.GetValues(typeof(Suit)))
            {
                status.Add(id, KnowStatus.unknown);
            }
            if (this.suits.Count == 1)
            {
                Suit sas = this.suits.First();
                // Every holding worth 4 or more contains the ace or the king (4 is A or K+J, 5 is
                // K+Q or A+J), which this treats as a stopper; a suit with no points has none, and
                // anything between stays unknown.
                if (this.minHP >= 4)
                {
                    status[sas] = KnowStatus.yes;
                }
                else if (this.maxHP == 0)
                    status[sas] = KnowStatus.no;
            }
            return status;
        }

        public override Dictionary<Suit, KnowStatus> deduceControlInSuit(BidKnowledge bk)
        {
            Dictionary<Suit, KnowStatus> status = new Dictionary<Suit, KnowStatus>();
            foreach (Suit id in Enum.GetValues(typeof(Suit)))
            {
                status.Add(id, KnowStatus.unknown);
            }
            if (this.suits.Count == 1)
            {
                Suit sas = this.suits.First();
                // Any holding of 4 or more has the ace or the king, so the suit is controlled.
                if (this.minHP >= 4)
                    status[sas] = KnowStatus.yes;
            }
            return status;
        }

        public override Dictionary<Suit, KnowStatus> deduceFirstControlInSuit(BidKnowledge bk)
        {
            Dictionary<Suit, KnowStatus> status = new Dictionary<Suit, KnowStatus>();
            foreach (Suit id in Enum.GetValues(typeof(Suit)))
            {
                status.Add(id, KnowStatus.unknown);
            }
            if (this.suits.Count == 1)
            {
                Suit sas = this.suits.First();
                // First-round control needs the ace, which only a floor of 7 or more guarantees.
                if (this.minHP >= 7)
                    status[sas] = KnowStatus.yes;
            }
            return status;
        }
        #endregion

        #region XMLHandling

        /// <summary>
        /// Overwrites this instance's fields and returns it; a missing parameters element or
        /// attribute, or a non-numeric min or max, makes this throw.
        /// </summary>
        public Comparable generate(XElement xmlnode)
        {
            XElement node = xmlnode.Element("parameters");
            maxHP = int.Parse(node.Attribute("max").Value);
            minHP = int.Parse(node.Attribute("min").Value);
            suits = Utils.stringToSuit(node.Attribute("suit").Value);
            return this;
        }

        #endregion XMLHandling

        /// <summary>
        /// make string to print
        /// </summary>
        override public String ToString()
        {
            // With four suits the constraint covers any long suit, so the list is left out of the
            // text.
            if (this.suits.Count == 4)
                return "HPLongSuit -> (" + minHP + "," + maxHP + ")";
            else
                return "HPLongSuit -> (" + minHP + "," + maxHP + ") suits: " + String.Join(",", this.suits);
        }
    }
}
