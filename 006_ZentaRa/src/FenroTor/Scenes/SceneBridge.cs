namespace FenroTor.Scenes
{
    /// <summary>
    /// Every scene of the game; all but None have an entry in Scenes.SceneData. None comes first,
    /// so an unlisted scene falls back to it.
    /// </summary>
    public enum SceneBridge
    {
        None, Splash, Main, Home, Credits, TopBandits, Lessons, Learning, MiniResults, MasterResults, MasterLobby,
        LeagueResults, BlitzResults, Notifications, Profile, SystemSettings, Social, Players, Purchase, Bidding, Cardplay
    }

    /// <summary>
    /// The sliding panels of the scenes that have sections; None for a scene without them.
    /// </summary>
    public enum SceneSection { None, Home, Login, Register, Practise, Play, Teachers, Lessons }
}
