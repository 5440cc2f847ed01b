namespace FenroTor.Definitions
{
    /// <summary>
    /// The mode the current deal is played in. mini must stay first: some checks compare the mode
    /// with 0. Values are saved as dictionary keys in the session file, so keep the order.
    /// </summary>
    public enum gamesMode { mini, league, master, blitz, duel, practise, practiseMini, learning, learningMini, replay, replayMini, none }

    /// <summary>
    /// Master rank bands; each value is the highest number of master points of its band.
    /// </summary>
    public enum MasterRange
    {
        range0 = 100,
        range1 = 250,
        range2 = 500,
        range3 = 1000,
        range4 = 2000,
        range5 = 4000,
        range6 = 8000,
        range7 = 16000
    }

    public enum fontSize { ubig, big, medium, small, usmall, normal }

    public enum fontType { gotham, bbRank }

    /// <summary>
    /// Same order as months3, so a months3 value casts to its full name.
    /// </summary>
    public enum months { January, February, March, April, May, June, July, August, September, October, November, December }

    public enum months3 { Jan, Feb, Mar, Apr, May, Jun, Jul, Aug, Sep, Oct, Nov, Dec }
}
