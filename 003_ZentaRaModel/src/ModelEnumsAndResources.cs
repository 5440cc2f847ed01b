/*
 * Defines the shared vocabulary of a contract bridge model: enumerations for bidding systems,
 * seats, suits, calls, card-play signals, bidding requests, player roles and vulnerability, plus
 * app-side kinds for stores, promo codes, subscriptions, rankings and status. One static class,
 * Resources, holds game limits, XML name strings, REST endpoint paths, score labels, file paths
 * and negative sentinel codes. Enums with explicit numbers keep them if members are reordered.
 * Unnumbered enums count from 0 in declaration order, so inserting a member shifts every later
 * value. All Resources members are const, so C# copies their values into referencing code at
 * compile time, and callers see a change only after they are rebuilt.
 */
using System;
using System.Xml.Serialization;
using System.Xml.Schema;


namespace ZentaRa.Model
{
  /// <summary>
  /// Values run without gaps from 0 to 6. Casting an int outside that range still compiles and
  /// yields an unnamed value, because C# does not range-check enum casts.
  /// </summary>
  public enum SystemsBidding
  {
    BanditSystem = 0,
    TwoOverOne = 1,
    SAYC = 2,
    Acol = 3,
    Natural = 4,
    Precision = 5,
    Polish = 6

  }

  /// <summary>
  /// Members take implicit values in order: declarer = 0 through mini = 4.
  /// </summary>
  public enum PractiseMode
  {
    declarer,
    defence,
    slams,
    unusual,
    mini

  }

  /// <summary>
  /// Vulnerability as seen from one side. All (3) equals We | They (1 | 2) bitwise, although the
  /// enum is not marked [Flags].
  /// </summary>
  public enum VulnerabilityCompared
  {
    none = 0,
    We = 1,
    They = 2,
    All = 3
  }

  /// <summary>
  /// 66 members numbered without gaps from 0 to 65. Each is one higher than the previous, so a new
  /// member appended at the end would naturally take 66.
  /// </summary>
  public enum Preferences
  {
    P1LOB = 0,
    PM1LO = 1,
    ST2 = 2,
    P1NTO = 3,
    P2NT5CM = 4,
    P2NTOB = 5,
    PGFO = 6,
    C2DMulti = 7,
    CGambling = 8,
    CNamyats = 9,
    C21GF = 10,
    C1NTForce = 11,
    CWalsh = 12,
    CXYZ = 13,
    CStrongJump = 14,
    PJSR = 15,
    CJacoby = 16,
    CTruscott = 17,
    CExTruscott = 18,
    CMinorTransfer = 19,
    P3NTA1H1S = 20,
    CStayman1 = 21,
    CStayman2 = 22,
    CGarStayman = 23,
    CInvMinors = 24,
    CRubensohl = 25,
    CLebensohl = 26,
    CRoudi = 27,
    CGazzilli = 28,
    CCheckback = 29,
    CDrury = 30,
    CNMF = 31,
    CBlackwood = 32,
    CVoidwood = 33,
    CAcesAftInter = 34,
    CAcesAftX = 35,
    CMontreal = 36,
    CSplinter = 37,
    CBergen = 38,
    CSmolen = 39,
    CTexas = 40,
    CGSF = 41,
    CM5suitquality = 42,
    CSupportx = 43,
    CLebOverRev = 44,
    CGerber = 45,
    CDefence1C = 46,
    CTwoSuiters = 47,
    CMichaels1C = 48,
    CLeapingMichaels = 49,
    P2N1NTS = 50,
    CI1NT = 51,
    P1NTBP = 52,
    PTA1NO = 53,
    CFitShowJump = 54,
    PA = 55,
    PCC = 56,
    PRPA = 57,
    PUPKL = 58,
    PLNT = 59,
    PLSC = 60,
    PDNTC = 61,
    PDSC = 62,
    PSS = 63,
    PBM = 64,
    PCM = 65

  }

  /// <summary>
  /// Seats are declared in clockwise order. (value + 1) % 4 gives the next seat, e.g. E (3) wraps
  /// to S (0), and (value + 2) % 4 gives the partner, e.g. S (0) to N (2).
  /// </summary>
  public enum Position
  {
    S,
    W,
    N,
    E
  }

  /// <summary>
  /// Offsets from one's own seat use the same numbering as Position. Partner is 2, matching S (0)
  /// to N (2). Rigth is 1, which matches S to W.
  /// </summary>
  public enum RelativePosition
  {
    Me,
    Rigth,
    Partner,
    Left
  }

  /// <summary>
  /// The three calls that are not bids: PASS = 0, X = 1, XX = 2.
  /// </summary>
  public enum Special
  {
    PASS,
    X,
    XX
  }

  /// <summary>
  /// Suits are declared from highest to lowest rank, so a smaller value is a higher suit, e.g. S
  /// (0) outranks C (3). There is no notrump member.
  /// </summary>
  public enum Suit
  {
    S,
    H,
    D,
    C
  }

  public enum SignCardPlay
  {
    Count,
    Attitude,
    Lavinthal
  }

  /// <summary>
  /// None is 0, so default(Signalling) and an unset field read as None.
  /// </summary>
  public enum Signalling
  {

    None,
    Odd,
    Even,
    Count,
    Like,
    Dislike,
    Attitude,
    Sequence,
    SecondBest,
    ThirdBest,
    FourthBest,
    FifthBest,
    Doubleton,
    Singleton,
    SingletonC,
    SingletonD,
    SingletonH,
    SingletonS,
    VoidC,
    VoidD,
    VoidH,
    VoidS,
    PartnerSuit
  }

  /// <summary>
  /// 56 members with implicit values from none = 0 to extruscott = 55. default(RequestCard) is
  /// none.
  /// </summary>
  public enum RequestCard
  {
    none,
    close,
    quantitative6,
    quantitative6con,
    quantitative7,
    suitrequest,
    invitation,
    invitation5,
    blackwood,
    blackwoodcon,
    blackwoodcon2,
    exblackwood,
    exblackwoodcon,
    askqueen,
    askqueencon,
    gerber,
    gerbercon,
    gerberking,
    gerberkingcon,
    askking,
    askkingcon,
    control,
    controlcon,
    m5suitquality,
    splinter,
    GSF,
    forcing,
    trialbid,
    forcing3C,
    forcingmanga,
    gamechoice,
    trialbid2,
    roudi,
    nmf,
    takeoutX,
    stopperask,
    stopperaskS,
    stopperaskH,
    stopperaskD,
    stopperaskC,
    checkback,
    drury,
    cbcon,
    cbconcon,
    suxcon,
    negresp,
    mod2NT,
    texas,
    minorsplinter,
    strong2Dcon,
    strong2Hcon,
    strong2Scon,
    xyz,
    xyzcon,
    xyzconcon,
    extruscott

  }

  /// <summary>
  /// unknown is 0, so a role that was never assigned reads as unknown.
  /// </summary>
  public enum RolePlayer
  {
    unknown,
    Opener,
    Interventor,
    Responser,
    Advancer
  }

  /// <summary>
  /// Yes is 0, so default(Played) is Yes, not Unset.
  /// </summary>
  public enum Played
  {
    Yes,
    No,
    Unset
  }

  /// <summary>
  /// Numbering differs from VulnerabilityCompared. Converting by cast maps by number, not by
  /// meaning, e.g. Vulnerability.None (2) becomes VulnerabilityCompared.They.
  /// </summary>
  public enum Vulnerability
  {
    NS = 0,
    EW = 1,
    None = 2,
    All = 3
  }

  /// <summary>
  /// none is last (3), so default(Store) is ios.
  /// </summary>
  public enum Store
  {
    ios,
    android,
    amazon,
    none
  }

  public enum PromoCodeType
  {
    None,
    Simple,
    Multiple
  }

  /// <summary>
  /// none is 0 and is the default value.
  /// </summary>
  public enum SubscriptionType
  {
    none,
    year,
    lifetime
  };

  public enum RankingType
  {
    daily,
    weekly,
    monthly,
    yearly,
    all
  }

  /// <summary>
  /// Constants grouped by use: game limits, XML names, API paths and keys, score labels, file paths
  /// and sentinel codes.
  /// </summary>
  public static class Resources
  {
    public const int MAXBIDCARDVALUES = 7; // 7 cards
    public const int CARDSVALUES = 14;
    public const int CARDSPERPLAYER = 13;
    public const int MAXROUNDS = 10000;
    public const int MAXTEAMPOINTS = 40;
    public const int MAXPOINTSHAND = 37;
    public const int MAXPOINTSSUIT = 10;
    public const int MAXDISTRIBUTIONPOINTS = 23;
    public const int MAXDISTRIBUTIONPOINTSHAND = 9;
    /// <summary>
    /// Card values span 2 to 14, thirteen ranks, matching CARDSPERPLAYER. With MINVALUEHONOR at 10,
    /// the top five values, 10 to 14, form the honour range.
    /// </summary>
    public const int MINCARDVALUE = 2;
    public const int MAXCARDVALUE = 14;
    public const int MINVALUEHONOR = 10;
    /// <summary>
    /// NUMPLAYERS * CARDSPERPLAYER = 52 cards. Each trick takes TRICKLENGTH = 4 of them, so 52 / 4
    /// gives MAXTRICKS = 13.
    /// </summary>
    public const int NUMPLAYERS = 4;
    public const int NUMSUITS = 4;
    public const int FITCARDS = 8;
    public const int FITCARDSPUBLIC = 8;
    public const int TRICKLENGTH = 4;
    public const int MAXTRICKS = 13;
    /// <summary>
    /// -1 lies below MINCARDVALUE, so it cannot be mistaken for a real card value.
    /// </summary>
    public const int HIGHCARDNOEVALUATED = -1;
    public const int LOWCARDNOEVALUATED = -1;

    public const string EMPTYSTRING = "";
    public const string IDNAME = "ID";
    public const string EVALUATORNAME = "evaluator";
    public const string LOADCONDITIONNAME = "loadcondition";
    public const string COMPARABLENAME = "comparable";
    /// <summary>
    /// Several names share text: TYPEEVALUATORNAME and TYPENAME are both "type", VALUENAME,
    /// POPTIONNAME and POSITIONPRONAME are all "value", and ROLEPLAYERNAME and ROLENAME are both
    /// "role". Editing one constant does not change the others.
    /// </summary>
    public const string TYPEEVALUATORNAME = "type";
    public const string TYPENAME = "type";
    public const string PARAMETERSNAME = "parameters";
    public const string MAXNAME = "max";
    public const string MINNAME = "min";
    public const string DISTRIBUTIONNAME = "dist";
    public const string DISTRIBUTIOPRECISEDNAME = "distPrec";
    public const string CARDSNAME = "cards";
    public const string SUITSNAME = "suit";
    public const string VALUENAME = "value";
    public const string POPTIONNAME = "value";
    public const string POSITIONPRONAME = "value";
    public const string BOOLNAME = "bool";
    public const string BIDCARDNAME = "bidcard";

    public const string LEVELNAME = "level";

    public const string PREFERENCESNAME = "preferences";
    public const string BIDSUITNAME = "bidsuit";
    public const string ROLEPLAYERNAME = "role";
    public const string VULNERABILITYNAME = "vulnerability";
    public const string ROUNDNAME = "round";
    public const string ROLENAME = "role";
    public const string REGEXNAME = "regex";
    public const string PATHNAME = "path";
    public const string SYSTEMNAME = "system";
    public const string SEQUENCE = "sequence";
    public const string ENDREGEXP = "#";
    public const string NUMS = "nums";
    public const string BASESYSTEMNAME = "basesystem";
    public const string ARTIFICIALNAME = "artificial";
    public const string FORCINGNAME = "forcing";
    public const string FORCINGGAMENAME = "forcingManga";
    public const string CLOSEDCONTRACTNAME = "closedContract";
    public const string CONVENTIONNAME = "convention";
    public const string IDPREFERENCE = "preferenceID";
    public const string BIDSYSTEM = "bidSystem";
    public const string IDINFONAME = "idinfo";
    public const string REQUESTNAME = "request";


    //maximum max folder version accepted
    public const int APP_VERSION = 7;

    public const string APIURL = "http://api.zentara.com";
    /// <summary>
    /// Every endpoint is APIURL plus a path segment, joined at compile time. Changing APIURL moves
    /// all of them, e.g. APIURLDEAL becomes the new base followed by "/deal".
    /// </summary>
    public const string APIURLDEAL = APIURL + "/deal";
    public const string APIURLUSER = APIURL + "/user";
    public const string APIURLGAME = APIURL + "/game";
    public const string APIURLRANKING = APIURL + "/ranking";
    public const string APIURLAUTH = APIURL + "/auth";
    public const string APIURLFOLLOW = APIURL + "/followers";
    public const string APIURLCOMMENTS = APIURL + "/comments";
    public const string APIURLREPORTS = APIURL + "/reports";
    public const string APIURLNOTIFICATION = APIURL + "/notifications";
    public const string APIURLSETTINGS = APIURL + "/settings";
    public const string APIURLHANDS = APIURL + "/hands";
    public const string APIURLAVATAR = APIURL + "/avatar";

    public const string APIURLINVITEFRIEND = APIURL + "/invitation";

    public const string APIURLLESSONS = APIURL + "/lessons";
    public const string APIURLASSETBUNDLES = APIURL + "/assetbundles";

    public const string APIURLCODES = APIURL + "/codes";

    public const string APINUMBER = "number";
    public const string APIDEALID = "id";
    public const string APITYPE = "type";
    public const string APIRANGE = "range";
    public const string APIGAMETYPE = "gametype";
    public const string APIGAMEID = "id_game";
    public const string APIUSERID = "id_user";
    public const string APIMESSAGE = "message";
    public const string APIONLYNEW = "onlynew";

    /// <summary>
    /// IDCLIENT and APIDEALID both hold "id".
    /// </summary>
    public const string VULNERABLECLIENT = "vulnerable";
    public const string IDCLIENT = "id";
    public const string DEALCLIENT = "deal";
    public const string DEALERCLIENT = "dealer";
    public const string PLAYCLIENT = "play";
    public const string AUCTIONCLIENT = "auction";
    public const string DECLARERCLIENT = "declarer";
    public const string SCORECLIENT = "score";
    public const string CONTRACTCLIENT = "contract";
    public const string RESULTCLIENT = "result";

    public const string USERPHOTO = "user_photo";
    public const string USERNAME = "user_name";

    /// <summary>
    /// Labels for the parts of a score breakdown.
    /// </summary>
    public const string PASS = "Pass";
    public const string CONTRACT = "Contract";
    public const string GRANDSLAM = "GrandSlam";
    public const string SLAM = "SmallSlam";
    public const string GAMEBONUS = "GameBonus";
    public const string PARTSCORE = "Partscore";
    public const string OVERTRICK = "Overtrick";
    public const string UNDERTRICK = "Undertrick";
    public const string NOPENALTY = "NoPenalty";
    public const string XXBONUS = "RedoubleBonus";
    public const string XBONUS = "DoubleBonus";
    public const string NOBONUS = "NoBonus";
    public const string TOTAL = "Total";
    public const string MAPFILE = "map.xml";

    /// <summary>
    /// Both paths climb two directories from the current working directory. ROOTHPATHUNITY starts
    /// with "/" instead.
    /// </summary>
    public const string TESTROOTH = "./../../test/";
    public const string ROOTHPATH = "./../../rules/";
    public const string ROOTHPATHUNITY = "/rules/";
    public const string RESUMEFILE = "TestSubastaResumen.txt";
    public const string EXPANDFILE = "TestSubasta";

    public const int GENERICROUND = 100;

    public const string SEPARATOR = "\t";
    public const string RANDOMNAME = "Random";

    public const int DDLIMITTIME = 6000;

    /// <summary>
    /// Three distinct result codes, 0, 1 and 2.
    /// </summary>
    public const int TARGETTRUE = 0;
    public const int TARGETFALSE = 1;
    public const int TARGETCONTINUE = 2;

    /// <summary>
    /// -1 lies outside the valid trick counts 0 to 13, so it marks a count that is not set.
    /// </summary>
    public const int EMPTYTRICKS = -1;

    /// <summary>
    /// 9 is one below MINVALUEHONOR, so the small cards and the honours meet between 9 and 10.
    /// </summary>
    public const int SMALLCARDVALUE = 9;

    // resquest call
    public const int ACCEPTED = -1;
    /// <summary>
    /// The codes run from -1 to -5. Being negative, they stay distinct from any zero or positive
    /// value.
    /// </summary>
    public const int REFUSED = -2;
    public const int AUTOR = -3;
    public const int AUTOH = -4;
    public const int SURRENDER = -5;

    public const string DEFAULTPASSID = "555";
    public const string DEFAULTBLACKWOOD = "BW";
    public const string DEFAULTNOPASSID = "333";

  }

  /// <summary>
  /// Explicit values 0 to 3. GENERATE is 0 and is therefore the default.
  /// </summary>
  public enum Status
  {
    GENERATE = 0,
    PENDING = 1,
    OK = 2,
    ERROR = 3
  }

}
