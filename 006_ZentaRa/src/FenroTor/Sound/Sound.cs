namespace FenroTor.Sound
{
    /// <summary>
    /// Sound effects; each has a clip in SoundValues.SoundsDefinitions.
    /// </summary>
    public enum Sound
    {
        Tap, Woosh, Error, Cancel, GameStart, Swipe, CounterPass, PlayBidcard, OpenSuit, PlayCard, PlusOne, MinusOne,
        ClearTrick, WinTrick, LostTrick, ContractFullfill, SlamReached, Claim, GoodResult, AverageResult, BadResult
    }

    /// <summary>
    /// Background music themes; every one but None has a clip in SoundValues.MusicDefinitions.
    /// </summary>
    public enum Music { None, Pirate, Gangster, Medieval, Western }

    /// <summary>
    /// Groups of sounds loaded together by the scenes that list them.
    /// </summary>
    public enum SoundBlock { Topbar, ReviewHand, Common }
}
