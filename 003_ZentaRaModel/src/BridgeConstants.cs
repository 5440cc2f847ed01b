using System;

namespace ZentaRa.Model
{
    /// <summary>
    /// Fixed sizes of the deal: 4 suits of 13 cards, 52 cards, 4 players.
    /// </summary>
    public static class BridgeConstants
    {
        public const int NUMSUITS = 4;
        public const int NUMSUITCARDS = 13;
        public const int NUMCARDS = 52;
        public const int NUMPLAYERS = 4;
    }

    public static class CardPlayConstants
    {
        public const int CARDS_PER_TRICK = 4;
    }

    /// <summary>
    /// Card ranks by name. The values are the ranks themselves, because callers cast them to int.
    /// </summary>
    public enum CardValueStandard
    {
        Ten = 10,
        Jack = 11,
        Queen = 12,
        King = 13,
        Ace = 14
    }

    /// <summary>
    /// Row indices of the public suit-length tables in BidKnowledge: my shown lengths, partner's
    /// shown lengths, and the turn on which a suit became fitted.
    /// </summary>
    public enum PublicNumType
    {
        ME = 0,
        PARTNER = 1,
        ROUND = 2
    }

    public static class Constants
    {
        /// <summary>
        /// Seat letters of a codified layout, e.g. "N:AK3.S,...".
        /// </summary>
        public static class POSITIONS
        {
            public const char NORTH = 'N';
            public const char SOUTH = 'S';
            public const char EAST = 'E';
            public const char WEST = 'W';
        }

        /// <summary>
        /// Must stay one character long: Trick.cardsToPBN cuts the last character off.
        /// </summary>
        public const string COMMA = ",";

        public const int VALUE_MAX_CARD = 14;
        public const int VALUE_A_CARD = 14;
        public const int VALUE_K_CARD = 13;
        public const int VALUE_Q_CARD = 12;
        public const int VALUE_J_CARD = 11;
        public const int NUM_OF_SUITS = 4;
        public const int NUM_OF_PLAYERS = 4;
        public const int MIN_TEAM_HONOR_POINTS = 0;
        public const int MAX_TEAM_HONOR_POINTS = 40;
        public const int MIN_PAIR_NUM_ACES = 0;
        public const int MAX_PAIR_NUM_ACES = 4;
        public const int NUM_SUIT_CARDS_MIN = 0;
        public const int NUM_SUIT_CARDS_MAX = 13;
        /// <summary>
        /// Eight cards between the two hands make a fit.
        /// </summary>
        public const int NUM_SUIT_CARDS_FITTED = 8;
    }
}
