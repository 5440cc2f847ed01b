using System;

namespace ZentaRa.Model
{
    /// <summary>
    /// Option indices of the Blackwood preference. Option 0 is plain Blackwood (four aces, three
    /// kings answered).
    /// </summary>
    public enum Black
    {
        FIVE_ACES = 1,
        A_K_Q_J = 2,
        FIVE_KINGS = 3,
        RKCB_NEW_LAST_RULE = 4
    }

    /// <summary>
    /// Option indices of the preference that fixes which ace-asking convention is played. Option 0
    /// plays none of them exclusively.
    /// </summary>
    public enum PreciseConventions
    {
        Convention1430 = 1,
        Used1430Exclusively = 2,
        FixedBlackwood = 3,
        UsedBlackwoodExclusively = 4
    }

    /// <summary>
    /// Option indices of the Roman king-asking preference. Option 0 counts every king. These are
    /// ints, not an enum, because callers pass them straight to isActivePreference.
    /// </summary>
    public static class RomanPreferences
    {
        public const int FOUR_EXCLUDE_ACES = 1;
        public const int FIVE_EXCLUDE_ACES = 2;
        public const int RKC_DISTINCT = 3;
    }
}
