using ZentaRa.Model;
using ZentaRa.Utilities;
using System;
using System.Collections.Generic;
using System.Linq;

namespace ZentaRa.Bidding.ExtendedModel
{
    /// <summary>
    /// Holds what the bidding logic has inferred about one player so far. Every range starts at its
    /// widest so that later bids can only narrow it, and the "No" status stands for "not yet known"
    /// rather than a confirmed absence.
    /// </summary>
    public class KnowledgeAboutPlayer
    {
        // Represents the position at the table that our bot belongs to.
        private Position position;
        // Range of the number of honor points that our bot has, {0..37}.
        private Range honorPoints;
        // Range of the number of honor points that our pair can expect, {0.. 40}.
        private Range honorPointsPairPromised;
        // Knowledge whether our bot has a void suit.
        private KnowStatus isVoid;
        // Knowledge whether our bot has a singleton suit.
        private KnowStatus isSingleton;
        // Range of the number of distribution points that our bot has.
        private Range distributionPoints;
        // Total number of points {(0..23)} which the player has promised using all its conventional bids.
        private Range hdpPromised;
        // Total number of points which can have our pair.
        private Range hdpPairPromised;
        // Range of the number of cards of every suit which our bot has.
        private Dictionary<ZentaRa.Model.Suit, Range> numSuitCards;
        // Number of cards of our bot's longest suit.
        private Range longSuitNumCards;
        // Range of the number of cards of every suit which can have our pair.
        private Dictionary<ZentaRa.Model.Suit, Range> numSuitCardsPairPromised;
        // The longest suit of our bot.
        private BidSuitKnow longSuit;
        // Range of the number of aces that our bot has.
        private Range numAces;
        // Range of the number of kings that our bot has.
        private Range numKings;
        // The bot has this list of cards.
        private List<Card> hasCards;
        // The bot does not have this list of cards.
        private List<Card> notHasCards;
        // Knowledge whether player has a effective stopper in a suit.
        private Dictionary<Suit, KnowStatus> stopperSuit;
        // Knowledge whether player has a second level control in a suit.
        private Dictionary<Suit, KnowStatus> controlSuit;
        // Knowledge whether player has a first level control in a suit.
        private Dictionary<Suit, KnowStatus> firstControlSuit;
        // Blackwood responses regarding number of aces holding.
        private List<int> numAcesBlackwood;
        // Blackwood responses regarding number of kings hold.
        private List<int> numKingsBlackwood;
        // Is it forcing bid and the responder must bid.
        private Boolean isForcing;
        // Is it a forcing bid and the responder must bid the game.
        private Boolean isForcingGame;

        /// <summary>
        /// Simple constructor.
        /// </summary>
        /// <param name="position">The position of the player to whom the bot is being analised</param>
        public KnowledgeAboutPlayer(Position position)
        {
            // Only the position identifies the player. All other fields describe knowledge and are
            // reset to their widest state below.
            this.position = position;
            // The upper bound is the most honor points one 13-card hand can hold. Four aces, four
            // kings, four queens and one jack give 16 + 12 + 8 + 1 = 37.
            this.honorPoints = new Range(0, 37);
            // The pair bound is the whole deck's honor count, 4 × (4 + 3 + 2 + 1) = 40.
            this.honorPointsPairPromised = new Range(0, 40);
            this.isVoid = KnowStatus.unknown;
            this.isSingleton = KnowStatus.unknown;
            // Distribution points start at their full allowed range until a bid limits them.
            this.distributionPoints = new Range(0, 9);
            // This is the widest promise before any conventional bid. Bids narrow it from here.
            this.hdpPromised = new Range(0, 23);
            this.hdpPairPromised = new Range(0, 40);
            this.initNumSuitCards();
            // Any 13-card hand has at least one suit of four or more cards, since four suits of
            // three cards hold only 12. That makes 4 the lowest possible length of the longest
            // suit.
            this.longSuitNumCards = new Range(4, 13);
            this.initNumSuitCardsPair();
            // No long suit is known until a bid shows one.
            this.longSuit = BidSuitKnow.unknown;
            this.numAces = new Range(0, 4);
            this.numKings = new Range(0, 4);
            if (this.hasCards == null)
            {
                this.hasCards = new List<Card>();
            }
            else
            {
                this.hasCards.Clear();
            }
            if (this.notHasCards == null)
            {
                this.notHasCards = new List<Card>();
            }
            else
            {
                this.notHasCards.Clear();
            }

            // These calls fill the stopper, control and first control dictionaries so that every
            // suit has a key before any bid is interpreted.
            initStopperSuit();
            initControlSuit();
            initFirstControlSuit();

            numAcesBlackwood = new List<int>();
            // Initialize as the player has from 0 to 4 aces. 
            for (int i = 0; i <= 4; i++)
            {
                numAcesBlackwood.Add(i);
            }
            // Add 5th response if 1430 convention is activated
            if (BidSystemPreferences.Instance.isActivePreference(Preferences.CAcesAftInter, (int)PreciseConventions.Convention1430) || BidSystemPreferences.Instance.isActivePreference(Preferences.CAcesAftInter, (int)PreciseConventions.Used1430Exclusively))
            {
                numAcesBlackwood.Add(5);
            }

            numKingsBlackwood = new List<int>();
            // Initialize as the player has from 0 to 3 kings. 
            for (int i = 0; i <= 3; i++)
            {
                numKingsBlackwood.Add(i);
            }
            // Add 4th response if Blackwood fixed is activated or Blackwood is exclusively used
            if (BidSystemPreferences.Instance.isActivePreference(Preferences.CAcesAftInter, (int)PreciseConventions.FixedBlackwood) || BidSystemPreferences.Instance.isActivePreference(Preferences.CAcesAftInter, (int)PreciseConventions.UsedBlackwoodExclusively))
            {
                numKingsBlackwood.Add(4);
            }
        }

        /// <summary>
        /// Gets or sets the position.
        /// </summary>
        /// <value>
        /// The position.
        /// </value>
        public Position Position
        {
            get
            {
                return position;
            }
            set
            {
                position = value;
            }
        }

        /// <summary>
        /// Gets or sets the honor points.
        /// </summary>
        /// <value>
        /// The honor points.
        /// </value>
        public Range HonorPoints
        {
            get
            {
                return honorPoints;
            }
            set
            {
                honorPoints = value;
            }
        }

        /// <summary>
        /// Gets or sets the honor points pair promised.
        /// </summary>
        /// <value>
        /// The honor points pair promised.
        /// </value>
        public Range HonorPointsPairPromised
        {
            get
            {
                return honorPointsPairPromised;
            }
            set
            {
                honorPointsPairPromised = value;
            }
        }

        /// <summary>
        /// Gets or sets the is void.
        /// </summary>
        /// <value>
        /// The is void.
        /// </value>
        public KnowStatus IsVoid
        {
            get
            {
                return isVoid;
            }
            set
            {
                isVoid = value;
            }
        }

        /// <summary>
        /// Gets or sets the is singleton.
        /// </summary>
        /// <value>
        /// The is singleton.
        /// </value>
        public KnowStatus IsSingleton
        {
            get
            {
                return isSingleton;
            }
            set
            {
                isSingleton = value;
            }
        }

        /// <summary>
        /// Gets or sets the distribution points.
        /// </summary>
        /// <value>
        /// The distribution points.
        /// </value>
        public Range DistributionPoints
        {
            get
            {
                return distributionPoints;
            }
            set
            {
                distributionPoints = value;
            }
        }

        /// <summary>
        /// Gets or sets the HDP promised.
        /// </summary>
        /// <value>
        /// The HDP promised.
        /// </value>
        public Range HdpPromised
        {
            get
            {
                return hdpPromised;
            }
            set
            {
                hdpPromised = value;
            }
        }

        /// <summary>
        /// Gets or sets the HDP pair promised.
        /// </summary>
        /// <value>
        /// The HDP pair promised.
        /// </value>
        public Range HdpPairPromised
        {
            get
            {
                return hdpPairPromised;
            }
            set
            {
                hdpPairPromised = value;
            }
        }

        /// <summary>
        /// Gets or sets the num suit cards.
        /// </summary>
        /// <value>
        /// The num suit cards.
        /// </value>
        public Dictionary<Suit, Range> NumSuitCards
        {
            get
            {
                return numSuitCards;
            }
            // The setter stores the given reference. The caller and this object then share the
            // same dictionary, and later edits on either side affect both.
            set
            {
                numSuitCards = value;
            }
        }

        /// <summary>
        /// Gets or sets the number of cards of the long suit.
        /// </summary>
        /// <value>
        /// The number of cards of the long suit.
        /// </value>
        public Range LongSuitNumCards
        {
            get
            {
                return longSuitNumCards;
            }
            set
            {
                longSuitNumCards = value;
            }
        }

        /// <summary>
        /// Gets or sets the num suit cards pair promised.
        /// </summary>
        /// <value>
        /// The num suit cards pair promised.
        /// </value>
        public Dictionary<Suit, Range> NumSuitCardsPairPromised
        {
            get
            {
                return numSuitCardsPairPromised;
            }
            set
            {
                numSuitCardsPairPromised = value;
            }
        }

        /// <summary>
        /// Gets or sets the long suit.
        /// </summary>
        /// <value>
        /// The long suit.
        /// </value>
        public BidSuitKnow LongSuit
        {
            get
            {
                return longSuit;
            }
            set
            {
                longSuit = value;
            }
        }

        /// <summary>
        /// Gets or sets the num aces.
        /// </summary>
        /// <value>
        /// The num aces.
        /// </value>
        public Range NumAces
        {
            get
            {
                return numAces;
            }
            set
            {
                numAces = value;
            }
        }

        /// <summary>
        /// Gets or sets the num kings.
        /// </summary>
        /// <value>
        /// The num kings.
        /// </value>
        public Range NumKings
        {
            get
            {
                return numKings;
            }
            set
            {
                numKings = value;
            }
        }

        /// <summary>
        /// Gets or sets the has cards.
        /// </summary>
        /// <value>
        /// The has cards.
        /// </value>
        public List<Card> HasCards
        {
            get
            {
                return hasCards;
            }
            // The setter stores the given list reference, so additions made by the caller show up
            // here too.
            set
            {
                hasCards = value;
            }
        }

        /// <summary>
        /// Gets or sets the not has cards.
        /// </summary>
        /// <value>
        /// The not has cards.
        /// </value>
        public List<Card> NotHasCards
        {
            get
            {
                return notHasCards;
            }
            set
            {
                notHasCards = value;
            }
        }

        /// <summary>
        /// Gets or sets the stopper suit.
        /// </summary>
        /// <value>
        /// The stopper suit.
        /// </value>
        public Dictionary<Suit, KnowStatus> StopperSuit
        {
            get
            {
                return stopperSuit;
            }
            set
            {
                stopperSuit = value;
            }
        }

        /// <summary>
        /// Gets or sets the control suit.
        /// </summary>
        /// <value>
        /// The control suit.
        /// </value>
        public Dictionary<Suit, KnowStatus> ControlSuit
        {
            get
            {
                return controlSuit;
            }
            set
            {
                controlSuit = value;
            }
        }

        /// <summary>
        /// Gets or sets the first control suit.
        /// </summary>
        /// <value>
        /// The first control suit.
        /// </value>
        public Dictionary<Suit, KnowStatus> FirstControlSuit
        {
            get
            {
                return firstControlSuit;
            }
            set
            {
                firstControlSuit = value;
            }
        }

        /// <summary>
        /// Gets or sets the num aces blackwood.
        /// </summary>
        /// <value>
        /// The num aces blackwood.
        /// </value>
        public List<int> NumAcesBlackwood
        {
            get
            {
                return numAcesBlackwood;
            }
            // A replacement list is used as given. The constructor's convention-based answers 4
            // and 5 are not added again.
            set
            {
                numAcesBlackwood = value;
            }
        }

        /// <summary>
        /// Gets or sets the num kings blackwood.
        /// </summary>
        /// <value>
        /// The num kings blackwood.
        /// </value>
        public List<int> NumKingsBlackwood
        {
            get
            {
                return numKingsBlackwood;
            }
            set
            {
                numKingsBlackwood = value;
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether this instance is forcing.
        /// </summary>
        /// <value>
        ///   <c>true</c> if this instance is forcing; otherwise, <c>false</c>.
        /// </value>
        public Boolean IsForcing
        {
            get
            {
                return isForcing;
            }
            set
            {
                isForcing = value;
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether this instance is forcing game.
        /// </summary>
        /// <value>
        ///   <c>true</c> if this instance is forcing game; otherwise, <c>false</c>.
        /// </value>
        public Boolean IsForcingGame
        {
            get
            {
                return isForcingGame;
            }
            set
            {
                isForcingGame = value;
            }
        }

        /// <summary>
        /// A help method for constructor.
        /// </summary>
        private void initNumSuitCards()
        {
            // A new dictionary replaces any previous one, so each suit range is reset to 0..13.
            this.numSuitCards = new Dictionary<Suit, Range>();
            // Enum.GetValues yields every declared Suit value, so each suit gets a key. Code that
            // indexes the dictionary by suit then cannot hit a missing key unless the enum
            // changes.
            foreach (Suit key in Enum.GetValues(typeof(Suit)))
            {
                this.numSuitCards.Add(key, new Range(0, 13));
            }
        }

        /// <summary>
        /// A help method for constructor.
        /// </summary>
        private void initNumSuitCardsPair()
        {
            // This is separate from numSuitCards, so narrowing the player's own suit lengths does
            // not change the pair's lengths.
            this.numSuitCardsPairPromised = new Dictionary<Suit, Range>();
            foreach (Suit key in Enum.GetValues(typeof(Suit)))
            {
                // Each suit starts as 0..13 for the pair too, so no length is assumed before
                // partner's bids are read.
                this.numSuitCardsPairPromised.Add(key, new Range(0, 13));
            }
        }

        /// <summary>
        /// A help method for constructor.
        /// </summary>
        /// <returns>the initial content of the dictionary</returns>
        private Dictionary<Suit, KnowStatus> initStopperSuit()
        {
            this.stopperSuit = new Dictionary<Suit, KnowStatus>();
            foreach (Suit key in Enum.GetValues(typeof(Suit)))
            {
                // Each suit starts as No, meaning unknown. ToString prints it as "?".
                this.stopperSuit.Add(key, KnowStatus.unknown);
            }
            return this.stopperSuit;
        }

        /// <summary>
        /// A help method for constructor.
        /// </summary>
        /// <returns>the initial content of the dictionary</returns>
        private Dictionary<Suit, KnowStatus> initControlSuit()
        {
            this.controlSuit = new Dictionary<Suit, KnowStatus>();
            foreach (Suit key in Enum.GetValues(typeof(Suit)))
            {
                this.controlSuit.Add(key, KnowStatus.unknown);
            }
            return this.controlSuit;
        }

        /// <summary>
        /// A help method for constructor.
        /// </summary>
        /// <returns>
        /// the initial content of the dictionary
        /// </returns>
        private Dictionary<Suit, KnowStatus> initFirstControlSuit()
        {
            this.firstControlSuit = new Dictionary<Suit, KnowStatus>();
            foreach (Suit key in Enum.GetValues(typeof(Suit)))
            {
                this.firstControlSuit.Add(key, KnowStatus.unknown);
            }
            return this.firstControlSuit;
        }

        /// <summary>
        /// Information about our knowledge about the player.
        /// </summary>
        /// <returns>a string that represent the object KnowledgeAboutPlayer</returns>
        public override string ToString()
        {
            // The table is built by appending whole rows, each ending in "\n" and starting with a
            // tab so that it nests in diagnostic output.
            string returnString = string.Empty;
            string line = "\t";
            // The tab counts as one character, so padding to 149 adds 148 dashes. This separator
            // is reused between every block of the table.
            line = line.PadRight(149, '-') + "\n";

            returnString += line;
            // The position is printed before the first pipe, so the header row is one cell wider
            // than the value row beneath it. The value row uses a single space in that place.
            returnString += string.Format("\t" + this.position + "|{0,-20}|{1,-20}|{2,-20}|{3,-20}|{4,-20}|{5,-20}|{6,-19}|\n", "HP", "HP ∞", "Is Void", "Is Singleton", "Distribution Points", "HDP", "Total Points ∞");
            // Each value is left-aligned and padded to 20 characters, matching the header above.
            // Range and KnowStatus values print through their own ToString.
            returnString += String.Format("\t |{0,-20}|{1,-20}|{2,-20}|{3,-20}|{4,-20}|{5,-20}|{6,-19}|\n", this.honorPoints, this.honorPointsPairPromised, this.isVoid.ToString(), this.isSingleton.ToString(), this.distributionPoints, this.hdpPromised, this.hdpPairPromised);
            returnString += line;
            // A width of 41 equals two 20-wide columns plus the pipe between them. This keeps the
            // wide suit columns in line with the narrow columns of the other blocks.
            returnString += string.Format("\t|{0,-41}|{1,-20}|{2,-41}|{3,-41}|\n", "Num Cards Suit", "Long Suit Num Cards", "Num Suit Cards ∞", "LongSuit");
            returnString += string.Format("\t|{0,-41}|{1,-20}|{2,-41}|{3,-41}|\n", Utils.toStringDictionaryFormat2(this.numSuitCards), this.longSuitNumCards, Utils.toStringDictionaryFormat2(this.numSuitCardsPairPromised), this.longSuit.ToString());
            returnString += line;
            // The Blackwood ace answers sit in this block, while the king answers are printed in
            // the last block.
            returnString += string.Format("\t|{0,-20}|{1,-20}|{2,-41}|{3,-41}|{4,-20}|\n", "Num Aces", "Num Kings", "Has Cards", "Not Has Cards", "Aces Blackwood");
            returnString += string.Format("\t|{0,-20}|{1,-20}|{2,-41}|{3,-41}|{4,-20}|\n", this.numAces, this.numKings, Utils.toStringListFormat2(this.hasCards), Utils.toStringListFormat2(this.notHasCards), Utils.toStringListFormat2(this.numAcesBlackwood));
            returnString += line;
            // This block uses its own widths (31, 31, 25, 21, 15, 18), so its pipes do not line up
            // with the blocks above.
            returnString += string.Format("\t|{0,-31}|{1,-31}|{2,-25}|{3,-21}|{4,-15}|{5,-18}|\n", "Stopper Suit", "Control Suit", "First Control Suit", "Kings Blackwood", "Forcing", "ForcingGame");
            // Each No in the three suit dictionaries is shown as "?". The Replace works on the
            // formatted text, so it changes every occurrence of the status name in that text.
            returnString += string.Format("\t|{0,-31}|{1,-31}|{2,-25}|{3,-21}|{4,-15}|{5,-18}|\n", ((Utils.toStringDictionaryFormat2(this.stopperSuit).Replace(KnowStatus.unknown.ToString(), "?"))), (Utils.toStringDictionaryFormat2(this.controlSuit).Replace(KnowStatus.unknown.ToString(), "?")), (Utils.toStringDictionaryFormat2(this.firstControlSuit).Replace(KnowStatus.unknown.ToString(), "?")), Utils.toStringListFormat2(this.numKingsBlackwood), isForcing, isForcingGame);
            returnString += line;
            return returnString;
        }
    }
}
