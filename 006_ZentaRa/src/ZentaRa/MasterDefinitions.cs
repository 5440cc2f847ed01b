namespace ZentaRa
{
    /// <summary>
    /// State of one hand of a Master match, as the server names it (DealMM.getStatusFromString).
    /// </summary>
    public enum DealMMStatus { notPlayed, bidding, cardPlay, completed }

    /// <summary>
    /// Matchmaking state of the Master mode.
    /// </summary>
    public enum mmStatus { nothing, looking, playing, finished }

    /// <summary>
    /// Where a Master match's data comes from: the live UNET server, or the REST API once the
    /// match is over.
    /// </summary>
    public enum DataConnection { API, UNET }
}
