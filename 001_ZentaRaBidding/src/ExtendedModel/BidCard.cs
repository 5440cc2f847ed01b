using System;
using System.Collections.Generic;
using System.Linq;

using ZentaRa.Model;
using ZentaRa.Bidding.DecisionBid;

namespace ZentaRa.Bidding.ExtendedModel
{
    /// <summary>
    /// One call of the bid box: a bid (level and BidSuit) or a special call (PASS, X, XX), the
    /// attributes its rule gives it, and what it promises about the hand.
    /// </summary>
    public class BidCard : IComparable
    {
        private BidSuit bidSuit;
        private int value;
        private Special special;
        private bool isSpecial;

        // Attributes read from the rule that loaded the card.
        private string conventionName;
        private bool artificial;
        private bool forcing;
        private bool forcingGame;
        private bool closedContract;
        private string idInfo;
        private RequestCard requestCard;
        private Evaluator evaluator;
        private bool isMerged;

        // Information the call promises, filled from the evaluator.
        private Range honorPointsPromised;
        private Range honorPointsPairPromised;
        private KnowStatus isVoid;
        private KnowStatus isSingleton;
        private Range distributionPointsPromised;
        private Range totalPointsPromised;
        private Range hdpPairPromised;
        private Dictionary<Suit, Range> numSuitCardsPromised;
        private Range longSuitNumCardsPromised;
        private Dictionary<Suit, Range> numSuitCardsPairPromised;
        private BidSuitKnow longSuit;
        private Range numAcesPromised;
        private Range numKingsPromised;
        private List<Card> hasCardsPromised;
        private List<Card> notHasCardsPromised;
        private Dictionary<Suit, KnowStatus> stopperSuitPromised;
        private Dictionary<Suit, KnowStatus> controlSuitPromised;
        private Dictionary<Suit, KnowStatus> firstControlSuitPromised;
        private List<int> numAcesBlackwood;
        private List<int> numKingsBlackwood;

        #region Constructors

        public BidCard(BidSuit s, int level)
        {
            bidSuit = s;
            value = level;
            resetInfoCard();
        }

        /// <summary>
        /// Calls carry BidSuit NT and value 0: the code reads NT as "no suit" before it converts a
        /// BidSuit to a Suit.
        /// </summary>
        public BidCard(Special s)
        {
            special = s;
            isSpecial = true;
            bidSuit = BidSuit.NT;
            value = 0;
            resetInfoCard();
        }

        /// <summary>
        /// Reads the names getName gives: "PASS", "X", "XX", or a level followed by a BidSuit
        /// name, e.g. "1C" or "3NT".
        /// </summary>
        public BidCard(string name)
        {
            foreach (Special s in Enum.GetValues(typeof(Special)))
            {
                if (s.ToString().Equals(name))
                {
                    special = s;
                    isSpecial = true;
                    bidSuit = BidSuit.NT;
                }
            }
            if (!isSpecial)
            {
                value = int.Parse(name.Substring(0, 1));
                bidSuit = (BidSuit)Enum.Parse(typeof(BidSuit), name.Substring(1));
            }
            resetInfoCard();
        }

        #endregion Constructors

        #region Properties

        public BidSuit BidSuit
        {
            get { return bidSuit; }
        }

        public int Value
        {
            get { return value; }
        }

        /// <summary>
        /// PASS, the enum default, on ordinary bids.
        /// </summary>
        public Special Special
        {
            get { return special; }
        }

        public bool IsSpecial
        {
            get { return isSpecial; }
        }

        public bool IsSpecialPASS
        {
            get { return isSpecial && special == Special.PASS; }
        }

        /// <summary>
        /// Place in the box: 1C is 0 and 7NT is 34. Calls lie below every bid (PASS -1, X -2,
        /// XX -3), so no call is ever taken for a game or a higher bid.
        /// </summary>
        public int BoxPosition
        {
            get
            {
                if (isSpecial) return -1 - (int)special;
                return (value - 1) * 5 + (int)bidSuit;
            }
        }

        public string ConventionName
        {
            get { return conventionName; }
            set { conventionName = value; }
        }

        public bool Artificial
        {
            get { return artificial; }
            set { artificial = value; }
        }

        public bool Forcing
        {
            get { return forcing; }
            set { forcing = value; }
        }

        public bool ForcingGame
        {
            get { return forcingGame; }
            set { forcingGame = value; }
        }

        public bool ClosedContract
        {
            get { return closedContract; }
            set { closedContract = value; }
        }

        /// <summary>
        /// Key into InfoMessages.
        /// </summary>
        public string IdInfo
        {
            get { return idInfo; }
            set { idInfo = value; }
        }

        public RequestCard RequestCard
        {
            get { return requestCard; }
            set { requestCard = value; }
        }

        /// <summary>
        /// Null when no rule loaded the card this turn.
        /// </summary>
        public Evaluator Evaluator
        {
            get { return evaluator; }
            set { evaluator = value; }
        }

        public bool IsMerged
        {
            get { return isMerged; }
        }

        public Range HonorPointsPromised
        {
            get { return honorPointsPromised; }
        }

        public Range HonorPointsPairPromised
        {
            get { return honorPointsPairPromised; }
        }

        public KnowStatus IsVoid
        {
            get { return isVoid; }
        }

        public KnowStatus IsSingleton
        {
            get { return isSingleton; }
        }

        public Range DistributionPointsPromised
        {
            get { return distributionPointsPromised; }
        }

        public Range TotalPointsPromised
        {
            get { return totalPointsPromised; }
        }

        public Range HdpPairPromised
        {
            get { return hdpPairPromised; }
        }

        public Dictionary<Suit, Range> NumSuitCardsPromised
        {
            get { return numSuitCardsPromised; }
        }

        public Range LongSuitNumCardsPromised
        {
            get { return longSuitNumCardsPromised; }
        }

        public Dictionary<Suit, Range> NumSuitCardsPairPromised
        {
            get { return numSuitCardsPairPromised; }
        }

        public BidSuitKnow LongSuit
        {
            get { return longSuit; }
        }

        public Range NumAcesPromised
        {
            get { return numAcesPromised; }
        }

        public Range NumKingsPromised
        {
            get { return numKingsPromised; }
        }

        public List<Card> HasCardsPromised
        {
            get { return hasCardsPromised; }
        }

        public List<Card> NotHasCardsPromised
        {
            get { return notHasCardsPromised; }
        }

        public Dictionary<Suit, KnowStatus> StopperSuitPromised
        {
            get { return stopperSuitPromised; }
        }

        public Dictionary<Suit, KnowStatus> ControlSuitPromised
        {
            get { return controlSuitPromised; }
        }

        public Dictionary<Suit, KnowStatus> FirstControlSuitPromised
        {
            get { return firstControlSuitPromised; }
        }

        public List<int> NumAcesBlackwood
        {
            get { return numAcesBlackwood; }
        }

        public List<int> NumKingsBlackwood
        {
            get { return numKingsBlackwood; }
        }

        #endregion Properties

        #region Methods

        public string getName()
        {
            if (isSpecial) return special.ToString();
            return value + bidSuit.ToString();
        }

        /// <summary>
        /// Same as getName; at most 4 characters, as bidsToString pads every call to 4.
        /// </summary>
        public override string ToString()
        {
            return getName();
        }

        public string getNameSymbol()
        {
            if (isSpecial) return getName();
            switch (bidSuit)
            {
                case BidSuit.S: return value + "♠";
                case BidSuit.H: return value + "♥";
                case BidSuit.D: return value + "♦";
                case BidSuit.C: return value + "♣";
                default: return getName();
            }
        }

        public int CompareTo(object obj)
        {
            return BoxPosition.CompareTo(((BidCard)obj).BoxPosition);
        }

        public bool isRequestCard()
        {
            return requestCard != RequestCard.none;
        }

        /// <summary>
        /// True when bid is higher than the lowest level at which its strain could be called over
        /// this card. Over a call (no bid yet) the lowest level is 1.
        /// </summary>
        public bool isJump(BidCard bid)
        {
            if (bid.IsSpecial) return false;
            int minLevel = 1;
            if (!isSpecial)
            {
                minLevel = bid.BidSuit > bidSuit ? value : value + 1;
            }
            return bid.Value > minLevel;
        }

        /// <summary>
        /// Puts every promised field back to "nothing known", as new objects, and clears the rule
        /// attributes; the box cards are reused turn after turn.
        /// </summary>
        public void resetInfoCard()
        {
            conventionName = null;
            artificial = false;
            forcing = false;
            forcingGame = false;
            closedContract = false;
            idInfo = null;
            requestCard = RequestCard.none;
            isMerged = false;

            honorPointsPromised = new Range(0, 37);
            honorPointsPairPromised = new Range(0, 40);
            isVoid = KnowStatus.unknown;
            isSingleton = KnowStatus.unknown;
            distributionPointsPromised = new Range(0, 9);
            totalPointsPromised = new Range(0, 40);
            hdpPairPromised = new Range(0, 40);
            numSuitCardsPromised = new Dictionary<Suit, Range>();
            numSuitCardsPairPromised = new Dictionary<Suit, Range>();
            stopperSuitPromised = new Dictionary<Suit, KnowStatus>();
            controlSuitPromised = new Dictionary<Suit, KnowStatus>();
            firstControlSuitPromised = new Dictionary<Suit, KnowStatus>();
            foreach (Suit s in Enum.GetValues(typeof(Suit)))
            {
                numSuitCardsPromised.Add(s, new Range(0, 13));
                numSuitCardsPairPromised.Add(s, new Range(0, 13));
                stopperSuitPromised.Add(s, KnowStatus.unknown);
                controlSuitPromised.Add(s, KnowStatus.unknown);
                firstControlSuitPromised.Add(s, KnowStatus.unknown);
            }
            longSuitNumCardsPromised = new Range(4, 13);
            longSuit = BidSuitKnow.unknown;
            numAcesPromised = new Range(0, 4);
            numKingsPromised = new Range(0, 4);
            hasCardsPromised = new List<Card>();
            notHasCardsPromised = new List<Card>();
            numAcesBlackwood = new List<int> { 0, 1, 2, 3, 4 };
            numKingsBlackwood = new List<int> { 0, 1, 2, 3 };
        }

        /// <summary>
        /// Fills the promised fields from the evaluator. The evaluator gives null (or an empty
        /// suit table) when it has nothing to say, and then the reset value stays.
        /// </summary>
        public void updateInfoCard(BidKnowledge bk)
        {
            if (evaluator == null) return;

            honorPointsPromised = copyRange(evaluator.deduceHonorPoints(bk), honorPointsPromised);
            honorPointsPairPromised = copyRange(evaluator.deduceHonorPointsPair(bk), honorPointsPairPromised);
            isVoid = evaluator.deduceIsVoid(bk);
            isSingleton = evaluator.deduceIsSingleton(bk);
            distributionPointsPromised = copyRange(evaluator.deduceDistributionPoints(bk), distributionPointsPromised);
            totalPointsPromised = copyRange(evaluator.deduceTotalPoints(bk), totalPointsPromised);
            hdpPairPromised = copyRange(evaluator.deduceHdpPair(bk), hdpPairPromised);
            copySuits(evaluator.deduceNumSuitCards(bk), numSuitCardsPromised);
            longSuitNumCardsPromised = copyRange(evaluator.deduceLongSuitNumCards(bk), longSuitNumCardsPromised);
            copySuits(evaluator.deduceNumSuitCardsPair(bk), numSuitCardsPairPromised);
            BidSuitKnow ls = evaluator.deduceLongSuit(bk);
            // firstcase is the evaluator's "no comparable said anything".
            if (ls != BidSuitKnow.firstcase) longSuit = ls;
            numAcesPromised = copyRange(evaluator.deduceNumAces(bk), numAcesPromised);
            numKingsPromised = copyRange(evaluator.deduceNumKings(bk), numKingsPromised);
            List<Card> cards = evaluator.deduceHasCards(bk);
            if (cards != null) hasCardsPromised = new List<Card>(cards);
            cards = evaluator.deduceNotHasCards(bk);
            if (cards != null) notHasCardsPromised = new List<Card>(cards);
            copySuits(evaluator.deduceStopperInSuit(bk), stopperSuitPromised);
            copySuits(evaluator.deduceControlInSuit(bk), controlSuitPromised);
            copySuits(evaluator.deduceFirstControlInSuit(bk), firstControlSuitPromised);
            List<int> nums = evaluator.deduceAcesBlackwood(bk);
            if (nums != null) numAcesBlackwood = new List<int>(nums);
            nums = evaluator.deduceKingsBlackwood(bk);
            if (nums != null) numKingsBlackwood = new List<int>(nums);
        }

        /// <summary>
        /// Narrows the card by the player's own previous call (which may be null), then by what
        /// partner showed, through the MergeController.
        /// </summary>
        public void mergeInfoCard(BidCard lastMe, BidCard lastPartner, BidSuit fitted)
        {
            if (lastMe != null)
            {
                honorPointsPromised.limitRange(lastMe.HonorPointsPromised);
                distributionPointsPromised.limitRange(lastMe.DistributionPointsPromised);
                totalPointsPromised.limitRange(lastMe.TotalPointsPromised);
                longSuitNumCardsPromised.limitRange(lastMe.LongSuitNumCardsPromised);
                numAcesPromised.limitRange(lastMe.NumAcesPromised);
                numKingsPromised.limitRange(lastMe.NumKingsPromised);
                foreach (Suit s in Enum.GetValues(typeof(Suit)))
                {
                    numSuitCardsPromised[s].limitRange(lastMe.NumSuitCardsPromised[s]);
                }
            }
            MergeController.Instance.mergeCardAttributes(this, lastPartner, fitted);
            isMerged = true;
        }

        public BoxInfo getBoxInfo(BidSuit fitted)
        {
            BoxInfo boxInfo = new BoxInfo(this);
            boxInfo.updateBoxInfo(fitted);
            return boxInfo;
        }

        /// <summary>
        /// Copy kept in the auction history. The promised ranges, tables and lists are copied too,
        /// because the box card is reset and merged again on later turns.
        /// </summary>
        public BidCard nullShallowCopy()
        {
            BidCard card = (BidCard)MemberwiseClone();
            card.honorPointsPromised = honorPointsPromised.shallowCopy();
            card.honorPointsPairPromised = honorPointsPairPromised.shallowCopy();
            card.distributionPointsPromised = distributionPointsPromised.shallowCopy();
            card.totalPointsPromised = totalPointsPromised.shallowCopy();
            card.hdpPairPromised = hdpPairPromised.shallowCopy();
            card.longSuitNumCardsPromised = longSuitNumCardsPromised.shallowCopy();
            card.numAcesPromised = numAcesPromised.shallowCopy();
            card.numKingsPromised = numKingsPromised.shallowCopy();
            card.numSuitCardsPromised = numSuitCardsPromised.ToDictionary(x => x.Key, x => x.Value.shallowCopy());
            card.numSuitCardsPairPromised = numSuitCardsPairPromised.ToDictionary(x => x.Key, x => x.Value.shallowCopy());
            card.stopperSuitPromised = new Dictionary<Suit, KnowStatus>(stopperSuitPromised);
            card.controlSuitPromised = new Dictionary<Suit, KnowStatus>(controlSuitPromised);
            card.firstControlSuitPromised = new Dictionary<Suit, KnowStatus>(firstControlSuitPromised);
            card.hasCardsPromised = new List<Card>(hasCardsPromised);
            card.notHasCardsPromised = new List<Card>(notHasCardsPromised);
            card.numAcesBlackwood = new List<int>(numAcesBlackwood);
            card.numKingsBlackwood = new List<int>(numKingsBlackwood);
            return card;
        }

        private static Range copyRange(Range deduced, Range reset)
        {
            if (deduced == null) return reset;
            return deduced.shallowCopy();
        }

        /// <summary>
        /// Only the suits the evaluator gives are overwritten, so all four suits stay present.
        /// </summary>
        private static void copySuits(Dictionary<Suit, Range> deduced, Dictionary<Suit, Range> promised)
        {
            if (deduced == null) return;
            foreach (KeyValuePair<Suit, Range> pair in deduced)
            {
                promised[pair.Key] = pair.Value.shallowCopy();
            }
        }

        private static void copySuits(Dictionary<Suit, KnowStatus> deduced, Dictionary<Suit, KnowStatus> promised)
        {
            if (deduced == null) return;
            foreach (KeyValuePair<Suit, KnowStatus> pair in deduced)
            {
                promised[pair.Key] = pair.Value;
            }
        }

        #endregion Methods
    }
}
