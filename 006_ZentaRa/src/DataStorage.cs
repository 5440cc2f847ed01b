/*
 * Keeps the app's persistent state in static fields of a Unity component and stores it as binary
 * files under the persistent data path. On Awake, the first instance survives scene loads and
 * later instances destroy their game object. Awake then loads the app-wide init record, applies
 * its language, refreshes the stored bundle version and creates fresh settings and session
 * objects. Game settings, system settings and the session are saved and loaded per user: each file
 * name carries the logged-in user's id, or -666 when nobody is logged in, so the login state must
 * be set before these calls. The session reaches disk through a separate holder class that carries
 * only its unfinished-deal, upload, help and blitz fields.
 */
using UnityEngine;
using System;
using System.IO;
using System.Collections.Generic;
using System.Runtime.Serialization.Formatters.Binary;
using ZentaRa.Client;
using ZentaRa.ConnectionManager;
using ZentaRa.Bidding.ExtendedModel;
using ZentaRa.Model;

using FenroTor.Definitions;
using FenroTor.Localization;

[Serializable]
public class DataStorage : MonoBehaviour
{
    /// <summary>
    /// Prepended by trace to every log line this class writes.
    /// </summary>
    private const string tracePrefix = "[DATASTORAGE] - ";

    /// <summary>
    /// Filled from the label text in InitBundleVersion and compared there with the version stored
    /// in appInit.
    /// </summary>
    public static string bundleVersion;
    public TMPro.TextMeshPro txtBundleVersion;
    /// <summary>
    /// Static so it outlives every instance; only the first Awake finds it false and sets it, which
    /// decides which copy is kept.
    /// </summary>
    public static bool dataInitiated;
    public static AppInit appInit;

    public static GameSettings gameSettings;
    public static GameSettings gameSettingsOnLoad;

    public static SystemSettings systemSettings;
    public static SystemSettings systemSettingsOnload;

    public static GameDataSession gameDataSession;

    /// <summary>
    /// Cached in Awake; saveDataSession and loadDataSession read this field, so they depend on
    /// Awake having run, while the other save and load methods query Application.persistentDataPath
    /// directly.
    /// </summary>
    public static string ApplicationPersistentDataPath;

    private static bool isLoggedIn;
    public static bool IsLoggedIn { get { return isLoggedIn; } set { isLoggedIn = value; } }

    //GOD MODE
    private static bool _god;
    public static bool God { get { return _god; } set { _god = value; } }

    //NAVI
    private static Dictionary<ZentaRa.Model.Position, List<BidCard>> bidding;
    public static Dictionary<ZentaRa.Model.Position, List<BidCard>> ActualBidding { get { return bidding; } set { bidding = value; } }

    private static int actualBiddingID;
    public static int ActualBiddingID { get { return actualBiddingID; } set { actualBiddingID = value; } }

    #region Google Analytics
    public static GoogleAnalyticsV3 googleAnalytics;
    #endregion

    void Awake()
    {
        ApplicationPersistentDataPath = Application.persistentDataPath;

        #region Splash
        googleAnalytics = GoogleAnalyticsV3.instance;
        googleAnalytics.StartSession();
        googleAnalytics.LogScreen("Splash");
        googleAnalytics.DispatchHits();
        #endregion

        // Destroy takes effect only after the current frame's update, so the rest of this method
        // still runs for a duplicate and reassigns the static fields below.
        if (!dataInitiated)
        {
            DontDestroyOnLoad(this);
            dataInitiated = true;
        }
        else
        {
            Destroy(gameObject);
        }

        if (Application.platform == RuntimePlatform.IPhonePlayer)
        {
            // Set before any BinaryFormatter use below, so Mono's serializer uses reflection
            // instead of emitting code, which iOS ahead-of-time builds cannot run.
            Environment.SetEnvironmentVariable("MONO_REFLECTION_SERIALIZER", "yes");
        }

        // Keeps the device screen from dimming or locking while the app runs.
        Screen.sleepTimeout = SleepTimeout.NeverSleep;
        IsLoggedIn = false;
        God = false;

        // A default record is created first and stays in place when the file is missing or
        // loadAppInit fails, since that method's catch leaves the field untouched.
        appInit = new AppInit();
        if (File.Exists(Application.persistentDataPath + "/appi.bb"))
        {
            loadAppInit();
        }

        // Applied here as well as inside loadAppInit, so the language is set even when no file
        // exists.
        LocalizationManager.instance.ChangeLanguage(appInit.AppLanguage);

        // Must follow the load above, because it compares the label's version with the stored one.
        InitBundleVersion();

        // These start at their constructor defaults until the load methods below replace them from
        // disk.
        gameSettings = new GameSettings();
        systemSettings = new SystemSettings();
        gameDataSession = new GameDataSession();
    }

    /// <summary>
    /// Runs the save only when the label text differs from the stored version. For example, with
    /// "1.2" stored and "1.3" on the label, the record is rewritten with "1.3" and NoveltiesRead
    /// set to false; on the next launch both match and nothing is written.
    /// </summary>
    void InitBundleVersion()
    {
        bundleVersion = txtBundleVersion.text;
        if (bundleVersion != appInit.BundleVersion)
        {
            appInit.BundleVersion = bundleVersion;
            appInit.NoveltiesRead = false;
            saveAppInit();
        }
    }

    /// <summary>
    /// File.Create truncates any existing appi.bb. Errors are only logged, so a caller gets no sign
    /// that the save failed.
    /// </summary>
    public static void saveAppInit()
    {
        try
        {
            BinaryFormatter bf = new BinaryFormatter();
            Stream stream = File.Create(Application.persistentDataPath + "/appi.bb");

            bf.Serialize(stream, appInit);

            stream.Close();
        }
        catch (Exception e)
        {
            trace("Error while saving AppInit.\n" + e + " // " + e.InnerException);
        }
    }

    /// <summary>
    /// Replaces appInit with the stored record and applies its language; on any exception the
    /// previous appInit object remains.
    /// </summary>
    public static void loadAppInit()
    {
        try
        {
            BinaryFormatter bf = new BinaryFormatter();
            Stream stream = File.Open(Application.persistentDataPath + "/appi.bb", FileMode.Open);

            appInit = (AppInit)bf.Deserialize(stream);

            stream.Close();
            trace("Loading AppInit from [" + Application.persistentDataPath + "/appi.bb]");
            trace("Language loaded from appInit [" + appInit.AppLanguage + "]");

            LocalizationManager.instance.ChangeLanguage(appInit.AppLanguage);
        }
        catch (Exception e)
        {
            trace("Error while loading DataSession.\n" + e + " // " + e.InnerException);
        }
    }

    /// <summary>
    /// The file name is built from the user id: user 42 gives gs42.bb, and no login gives
    /// gs-666.bb. loadGameSettings builds the name the same way, so a save and a later load only
    /// meet if the login state is the same.
    /// </summary>
    public static void saveGameSettings()
    {
        try
        {
            int userid = IsLoggedIn ? ConnectionHelper<UserHelper>.Instance.userInfo.UserID : -666;

            BinaryFormatter bf = new BinaryFormatter();
            Stream stream = File.Create(Application.persistentDataPath + "/gs"+ userid +".bb");

            bf.Serialize(stream, gameSettings);

            stream.Close();
        }
        catch (Exception e)
        {
            trace("Error while saving GameSettings. \n" + e + " // " + e.InnerException);
        }
    }

    /// <summary>
    /// On success, the stored object replaces gameSettings and its language is applied. On other
    /// errors, the current object is kept unchanged.
    /// </summary>
    public static void loadGameSettings()
    {
        try
        {
            int userid = IsLoggedIn ? ConnectionHelper<UserHelper>.Instance.userInfo.UserID : -666;

            BinaryFormatter bf = new BinaryFormatter();
            Stream stream = File.Open(Application.persistentDataPath + "/gs" + userid + ".bb", FileMode.Open);

            gameSettings = (GameSettings)bf.Deserialize(stream);

            stream.Close();

            LocalizationManager.ChangeLanguage(gameSettings.Language);
        }
        catch (FileNotFoundException fnfe)
        {
            // When this user has no settings file yet, only the language of the current object is
            // changed, taken from the app language; nothing is written to disk here.
            setLanguageGameSettings();
            trace("Error while loading GameSettings. \n" + fnfe + " // " + fnfe.InnerException);
        }
        catch (Exception e)
        {
            trace("Error while loading GameSettings. \n" + e + " // " + e.InnerException);
        }
    }

    /// <summary>
    /// Converts the ISO language string kept in appInit to the Language enum. It needs gameSettings
    /// to be non-null.
    /// </summary>
    public static void setLanguageGameSettings()
    {
        gameSettings.Language = LocalizationManager.ISOLangToLanguage(appInit.AppLanguage);
    }

    public static void saveSystemSettings()
    {
        try
        {
            int userid = IsLoggedIn ? ConnectionHelper<UserHelper>.Instance.userInfo.UserID : -666;

            BinaryFormatter bf = new BinaryFormatter();
            Stream stream = File.Create(Application.persistentDataPath + "/ss" + userid + ".bb");

            bf.Serialize(stream, systemSettings);

            stream.Close();
        }
        catch (Exception e)
        {
            trace("Error while saving SystemSettings. \n" + e + " // " + e.InnerException);
        }
    }

    /// <summary>
    /// Any failure, including a missing file, is only logged, and systemSettings keeps its current
    /// object.
    /// </summary>
    public static void loadSystemSettings()
    {
        try
        {
            int userid = IsLoggedIn ? ConnectionHelper<UserHelper>.Instance.userInfo.UserID : -666;

            BinaryFormatter bf = new BinaryFormatter();
            Stream stream = File.Open(Application.persistentDataPath + "/ss" + userid + ".bb", FileMode.Open);

            systemSettings = (SystemSettings)bf.Deserialize(stream);
            stream.Close();
        }
        catch (Exception e)
        {
            trace("Error while loading SystemSettings. \n" + e + " // " + e.InnerException);
        }
    }

    /// <summary>
    /// Writes the snapshot returned by serializeGameDataSession, not the GameDataSession itself, so
    /// only the fields that snapshot carries reach ds&lt;userid&gt;.bb.
    /// </summary>
    public static void saveDataSession()
    {
        try
        {
            int userid = IsLoggedIn ? ConnectionHelper<UserHelper>.Instance.userInfo.UserID : -666;

            BinaryFormatter bf = new BinaryFormatter();
            Stream stream = File.Create(ApplicationPersistentDataPath + "/ds" + userid + ".bb");
            
            bf.Serialize(stream, gameDataSession.serializeGameDataSession());
            stream.Close();
        }
        catch (Exception e)
        {
            trace("Error while saving DataSession.\n" + e + " // " + e.InnerException);
        }
    }

    /// <summary>
    /// Merges the stored snapshot into the existing gameDataSession object rather than replacing
    /// it, so fields that are not stored keep their values.
    /// </summary>
    public static void loadDataSession()
    {
        try
        {
            int userid = IsLoggedIn ? ConnectionHelper<UserHelper>.Instance.userInfo.UserID : -666;

            BinaryFormatter bf = new BinaryFormatter();
            Stream stream = File.Open(ApplicationPersistentDataPath + "/ds" + userid + ".bb", FileMode.Open);

            gameDataSession.deserializeGameDataSession((serializableGameDataSession)bf.Deserialize(stream));
            stream.Close();
        }
        catch (FileNotFoundException fnfe)
        {
            // When no file exists, the session is left as it is.
            trace("Error while loading DataSession.\n" + fnfe + " // " + fnfe.InnerException);
        }
        catch (Exception e)
        {
            // Any other failure resets the session and immediately overwrites this user's ds file
            // with the defaults.
            gameDataSession = new GameDataSession();
            saveDataSession();
            trace("Error while loading DataSession.\n" + e + " // " + e.InnerException);
        }


    }

    private static void trace(string line)
    {
        ZentaRa.Debug.Log(tracePrefix + line);
    }
}


/// <summary>
/// Plain holder written by saveDataSession; its constructor stores the references it is given, so
/// it shares the dictionaries of the session that built it.
/// </summary>
[Serializable]
public class serializableGameDataSession
{
    Dictionary<gamesMode, string> _dealUnfinished;
    Dictionary<gamesMode, string> _dealUploadPending;
    Dictionary<gamesMode, int> _dealUnfinishedHelpRemaining;
    Dictionary<HelpType, bool> _helpRead;
    int _currentBlitzId;

    public serializableGameDataSession(Dictionary<gamesMode, string> dealUnf, 
        Dictionary<gamesMode, string> dealUpload,
        Dictionary<gamesMode, int> dealHelp,
        Dictionary<HelpType, bool> helpRead, int currentBlitzId)
    {
        DealUnfinished = dealUnf;
        DealToUpload = dealUpload;
        DealUnfinishedHelpRemaining = dealHelp;
        HelpRead = helpRead;
        CurrentBlitzId = currentBlitzId;
    }

    public Dictionary<gamesMode, string> DealUnfinished
    {
        get { return _dealUnfinished; }
        set { _dealUnfinished = value; }
    }

    public Dictionary<gamesMode, string> DealToUpload
    {
        get { return _dealUploadPending; }
        set { _dealUploadPending = value; }
    }

    public Dictionary<gamesMode, int> DealUnfinishedHelpRemaining
    {
        get { return _dealUnfinishedHelpRemaining; }
        set { _dealUnfinishedHelpRemaining = value; }
    }

    public Dictionary<HelpType, bool> HelpRead
    {
        get { return _helpRead; }
        set { _helpRead = value; }
    }

    public int CurrentBlitzId
    {
        get { return _currentBlitzId; }
        set { _currentBlitzId = value; }
    }
}

/// <summary>
/// In-memory state of the current play session: the chosen mode, the game per mode, the deals for
/// play, replay, review and practice, and the per-mode unfinished and pending-upload deal strings.
/// Only the part copied by serializeGameDataSession is persisted.
/// </summary>
[Serializable]
public class GameDataSession
{
    Deal dealToPlay;
    Dictionary<gamesMode, Game> games;
    gamesMode gameMode;
    GameType gameType;
    public bool Warned30DealsLeague { get; set; }
    public bool Warned30DealsMini { get; set; }
    PractiseMode _practiseMode;

    bool _replayMode;
    Deal _replayDeal;

    bool _reviewMode;
    Deal _reviewDeal;

    Deal _practiseDeal;

    Dictionary<gamesMode, bool> _isBidUnfinished;
    Dictionary<gamesMode, bool> _isPlayUnfinished;

    Dictionary<gamesMode, string> _dealUnfinished;
    Dictionary<gamesMode, string> _dealUploadPending;
    Dictionary<HelpType, bool> _helpRead;
    Dictionary<gamesMode, int> _dealUnfinishedHelpRemaining;

    MasterRange _masterRangeActual;
    /// <summary>
    /// Both are static, so DealNum and the review id are shared by all instances and keep their
    /// values when gameDataSession is replaced with a new object.
    /// </summary>
    static int _dealNum;
    static int dealReviewId;
    /// <summary>
    /// Starts at -1 and is one of the values written to disk.
    /// </summary>
    public int CurrentBlitzId { get; set; } = -1;

    public Deal DealToPlay
    {
        get { return dealToPlay; }
        set { dealToPlay = value; }
    }

    public GameDataSession()
    {
        games = new Dictionary<gamesMode, Game>();
        gameMode = gamesMode.none;
        gameType = GameType.Master; //Lo necesito siempre inicializado incluso en bid
        _replayMode = false;
        backScene = "";

        DealUnfinished = new Dictionary<gamesMode, string>();
        DealToUpload = new Dictionary<gamesMode, string>();
        DealUnfinishedHelpRemaining = new Dictionary<gamesMode, int>();
        HelpRead = new Dictionary<HelpType, bool>();
        maxTricks = new Dictionary<gamesMode, MaxTricks>();

        // Adds one false entry per HelpType, so a fresh session holds a key for every help type.
        foreach (HelpType ht in System.Enum.GetValues(typeof(HelpType)))
        {
            HelpRead.Add(ht, false);
        }
    }

    public Dictionary<gamesMode, MaxTricks> maxTricks { get; set; }

    string backScene;

    public int LessonTeacherId { get; set; }
    public string LessonTeacherPath { get; set; }
    public int LessonId { get; set; }
    public string LessonLanguage { get; set; }
    public string LessonBundleId { get; set; }

    /// <summary>
    /// The indexer adds the mode or replaces the game already stored for it.
    /// </summary>
    public void setGame(gamesMode mode, Game g)
    {
        games[mode] = g;
    }

    /// <summary>
    /// Returns null for a mode that has no game yet.
    /// </summary>
    public Game getGame(gamesMode mode)
    {
        if (games.ContainsKey(mode))
            return games[mode];

        return null;
    }

    public int DealNum
    {
        get { return _dealNum; }
        set { _dealNum = value; }
    }

    public void setDealReviewId(int id)
    {
        dealReviewId = id;
    }

    public int getDealRewievId()
    {
        return dealReviewId;
    }

    /// <summary>
    /// Updates the mode and its derived GameType together; setting the mode through this method
    /// keeps the two consistent.
    /// </summary>
    public void setGameMode(gamesMode mode)
    {
        gameMode = mode;
        gameType = GameUtils.Functions.gamesModeToGameType(mode);
    }

    public gamesMode getGameMode()
    {
        return gameMode;
    }

    public GameType getGameType()
    {
        return gameType;
    }

    public bool ReplayMode
    {
        get { return _replayMode; }
        set { _replayMode = value; }
    }

    public Deal ReplayDeal
    {
        get { return _replayDeal; }
        set { _replayDeal = value; }
    }

    public bool ReviewMode
    {
        get { return _reviewMode; }
        set { _reviewMode = value; }
    }

    public Deal ReviewDeal
    {
        get { return _reviewDeal; }
        set { _reviewDeal = value; }
    }

    public Deal PractiseDeal
    {
        get { return _practiseDeal; }
        set { _practiseDeal = value; }
    }

    /// <summary>
    /// Private; reached from outside only through the get and set methods below and through the
    /// snapshot methods.
    /// </summary>
    Dictionary<gamesMode, string> DealUnfinished
    {
        get { return _dealUnfinished; }
        set { _dealUnfinished = value; }
    }

    public string getDealUnfinished(gamesMode gm)
    {
        if (_dealUnfinished.ContainsKey(gm))
            return _dealUnfinished[gm];

        return null;
    }

    public void setDealUnfinished(gamesMode gm, string deal)
    {
        if (_dealUnfinished.ContainsKey(gm))
            _dealUnfinished[gm] = deal;
        else
            _dealUnfinished.Add(gm, deal);
    }

    Dictionary<gamesMode, int> DealUnfinishedHelpRemaining
    {
        get { return _dealUnfinishedHelpRemaining; }
        set { _dealUnfinishedHelpRemaining = value; }
    }

    /// <summary>
    /// Returns -1 when the mode has no entry.
    /// </summary>
    public int getDealUnfinishedHelpRemaining(gamesMode gm)
    {
        if (_dealUnfinishedHelpRemaining.ContainsKey(gm))
            return _dealUnfinishedHelpRemaining[gm];

        return -1;
    }

    public void setDealUnfinishedHelpRemaining(gamesMode gm, int value)
    {
        if (_dealUnfinishedHelpRemaining.ContainsKey(gm))
            _dealUnfinishedHelpRemaining[gm] = value;
        else
            _dealUnfinishedHelpRemaining.Add(gm, value);
    }

    public Dictionary<HelpType, bool> HelpRead
    {
        get { return _helpRead; }
        set { _helpRead = value; }
    }

    public MasterRange MasterRangeActual
    {
        get { return _masterRangeActual; }
        set { _masterRangeActual = value; }
    }

    public Dictionary<gamesMode, string> DealToUpload
    {
        get { return _dealUploadPending; }
        set { _dealUploadPending = value; }
    }

    public string getDealToUpload(gamesMode gm)
    {
        if (_dealUploadPending.ContainsKey(gm))
            return _dealUploadPending[gm];

        return null;
    }

    public void setDealToUpload(gamesMode gm, string deal)
    {
        if (_dealUploadPending.ContainsKey(gm))
            _dealUploadPending[gm] = deal;
        else
            _dealUploadPending.Add(gm, deal);
    }

    /// <summary>
    /// True only for a non-empty string, so storing null or "" for a mode counts as nothing
    /// pending.
    /// </summary>
    public bool uploadPending(gamesMode gm)
    {
        return !string.IsNullOrEmpty(getDealToUpload(gm));
    }

    /// <summary>
    /// Same rule as uploadPending: a null or empty string means no unfinished deal.
    /// </summary>
    public bool isDealUnfinished(gamesMode gm)
    {
        return !string.IsNullOrEmpty(getDealUnfinished(gm));
    }

    public void setBackScene(string scene)
    {
        backScene = scene;
    }

    public string getBackScene()
    {
        return backScene;
    }

    public string lastScene { get; set; }

    public PractiseMode practiseMode
    {
        get => _practiseMode;
        set => _practiseMode = value;
    }

    #region Rank
    public LeagueRank leagueRank { get; set; }

    public BlitzRank blitzRank { get; set; }
    public int blitzRankPosition { get; set; }
    #endregion


    /// <summary>
    /// Passes the live dictionaries, so the snapshot shares them with this session.
    /// </summary>
    public serializableGameDataSession serializeGameDataSession()
    {
        return new serializableGameDataSession(DealUnfinished, DealToUpload, DealUnfinishedHelpRemaining, HelpRead, CurrentBlitzId);
    }

    public void deserializeGameDataSession(serializableGameDataSession dataSession)
    {
        try
        {
            // DealUnfinished is taken as stored. The other three dictionaries keep their current
            // values when the stored one is null.
            this.DealUnfinished = dataSession.DealUnfinished;
            this.DealToUpload = dataSession.DealToUpload != null ? dataSession.DealToUpload : this.DealToUpload;
            this.DealUnfinishedHelpRemaining = dataSession.DealUnfinishedHelpRemaining != null ? dataSession.DealUnfinishedHelpRemaining : this.DealUnfinishedHelpRemaining;
            this.HelpRead = dataSession.HelpRead != null ? dataSession.HelpRead : this.HelpRead;
            this.CurrentBlitzId = dataSession.CurrentBlitzId;
        }
        catch (Exception e)
        {
            ZentaRa.Debug.Log("Error on deserializeGameDataSession(). " + e);
        }
    }
}


/// <summary>
/// Player preferences, saved per user as gs&lt;userid&gt;.bb. The constructor supplies the values
/// used until a file is loaded.
/// </summary>
[Serializable]
public class GameSettings
{
    Language _Language;
    float _PlaySpeed;
    FenroTor.Values.AppColor _AppColor;
    bool _BiddingHelp;
    bool _OneTapBidding;
    bool _AutoSingletons;
    bool _AutoTricks;
    bool _InvertNS;
    bool _Music;
    bool _Sound;
    bool _Vibration;

    public GameSettings()
    {
        _Language = Language.EnglishUS;
        _PlaySpeed = 0f;
        _AppColor = FenroTor.Values.AppColor.Green;
        _BiddingHelp = true;
        _OneTapBidding = false;
        _AutoSingletons = true;
        _AutoTricks = true;
        _InvertNS = true;
        _Music = true;
        _Sound = true;
        _Vibration = true;
    }


    public Language Language
    {
        get { return _Language; }
        set { _Language = value; }
    }

    public FenroTor.Values.AppColor AppColor
    {
        get { return _AppColor; }
        set { _AppColor = value; }
    }

    public bool BiddingHelp
    {
        get { return _BiddingHelp; }
        set { _BiddingHelp = value; }
    }

    public bool OneTapBidding
    {
        get { return _OneTapBidding; }
        set { _OneTapBidding = value; }
    }

    public bool AutoSingletons
    {
        get { return _AutoSingletons; }
        set { _AutoSingletons = value; }
    }

    public bool AutoTricks
    {
        get { return _AutoTricks; }
        set { _AutoTricks = value; }
    }

    public bool InvertNS
    {
        get { return _InvertNS; }
        set { _InvertNS = value; }
    }

    public bool Music
    {
        get { return _Music; }
        set { _Music = value; }
    }

    public bool Sound
    {
        get { return _Sound; }
        set { _Sound = value; }
    }

    public bool Vibration
    {
        get { return _Vibration; }
        set { _Vibration = value; }
    }
}


/// <summary>
/// Holds one flag saved per user as ss&lt;userid&gt;.bb; it is false on a new object.
/// </summary>
[Serializable]
public class SystemSettings
{
    public bool defined;

    public SystemSettings()
    {
        defined = false;
    }

    public bool getDefine()
    {
        return defined;
    }

    public void setDefine(bool value)
    {
        defined = value;
    }
}
