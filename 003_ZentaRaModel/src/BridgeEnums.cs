/*
 * Declares the enumerations the model shares for bidding knowledge, hand shapes, game modes,
 * claims, conventions, languages, notifications and avatars. Only Lang sets explicit values, and
 * every other member takes its position counting from zero. Code that casts these enums to int,
 * uses them as indexes or stores them therefore depends on member order, so new members belong at
 * the end.
 */
using System;

namespace ZentaRa.Model
{
    public enum KnowStatus
    {
        unknown,
        no,
        yes,
        firstcase
    }

    /// <summary>
    /// Suits run S, H, D, C here, the reverse of BidSuit, so casting one to the other through int
    /// swaps suits: S is 0 here, but 0 is C in BidSuit.
    /// </summary>
    public enum BidSuitKnow
    {
        S,
        H,
        D,
        C,
        unknown,
        firstcase

    }
    public enum KNOWLEDGETYPE
    {
        unknow,
        HonorPoints,
        HonorPointsPair,
        IsVoid,
        IsSingleton,
        DistributionPoints,
        TotalPoints,
        HDPPair,
        NumSuitCards,
        LongSuitNumCards,
        NumSuitCardsPair,
        LongSuit,
        NumAces,
        NumKings,
        HasCards,
        NotHasCards,
        StopperSuit,
        ControlSuit,
        FirstControlSuit,
        AcesBlackwood,
        KingsBlackwood
    }

    public enum HandDistributionPrecised
    {
        unknown,
        Balanced_4,
        Balanced_5,
        Monocolor_6,
        Monocolor_7,
        Monocolor_8,
        Tricolor_4,
        Tricolor_5,
        Bicolor_74,
        Bicolor_9,
        Bicolor_10,
        Bicolor_11
    }


    public enum BoxInfoElement
    {
        namecard,
        convention,
        request,
        teampoints,
        ownpoints,
        suit1,
        suit2,
        suit3,
        suit4,
        idinfo //adding extra info
    }

    public enum Comparator
    {
        AND,
        OR
    }

    /// <summary>
    /// The first five members follow BidSuit's order, C through NT as 0 to 4, with BB added as 5.
    /// </summary>
    public enum LeagueType
    {
        C,
        D,
        H,
        S,
        NT,
        BB
    }
    public enum GameType
    {

        None,
        Master,
        Blitz,
        League,
        Duel,
        Mini
    }

    public enum Claim
    {
        no,
        autoR,
        autoH,
        refused,
        accepted,
        surrender,
        ask
    }

    public enum Conventions
    {
        Control,
        Stopper,
        FourthSuit,
        Splinter,
        Stayman,
        Michaels,
        LeapingMichaels,
        Transfer,
        MinorTransfer,
        Landy,
        Texas,
        Blackwood,
        BlackwoodClassic,
        BlackwoodRoman,
        Blackwood1430,
        Blackwood3041,
        Jacoby,
        GSF,
        Roudi,
        Gazzilli,
        NMF,
        Truscott,
        InvMinors,
        Rubensohl,
        Lebensohl,
        UnusualNT,
        Namyats,
        Gambling,
        Muiderberg,
        Montreal,
        Smolen,
        M5suitquality,
        Checkback,
        Drury,
        Bergen,
        StaymanPuppet,
        Stayman4Responses,
        Stayman5Responses,
        StaymanStandar,
        Gerber,
        Dont,
        Suportx,
        Multilandy,
        Cappelletti,
        Robinson,
        FitShowingJump,
        XYZ
    }

    /// <summary>
    /// Members after def continue counting from 1, so en is 2 and zh is 7, and default(Lang) is
    /// none, the 0 value.
    /// </summary>
    public enum Lang
    {
        none = 0,
        def = 1,//default (English)
        en,
        es,
        ru,
        nl,
        fr,
        zh
    }

    public enum NotificationType
    {
        Blitz10,
        BlitzTop,
        BlitzCurrentHigh,
        LeaguePromotion,
        LeagueMaintain,
        LeagueDemotion,
        LeagueTop,
        League1,
        League5,
        LeagueCurrentLeader,
        BPx1000,
        NewBandit,
        SpecialOffer,
        BirthdayPresent,
        HandsPurchase,
        Hands30,
        Novelties,
        Mentioned,
        NewMessage,
        MasterPromotion,
        DefaultNotification
    }

    public enum NotificationScene
    {
        Main,
        Profile,
        Blitz,
        League
    }

    public enum LevelLesson
    {
        beginner,
        intermediate,
        advanced,
        low // not available in english
    }

    /// <summary>
    /// Values run from 0 to 8 in the listed order, from ID to Errors.
    /// </summary>
    public enum AttributesBidFile
    {
        ID, Type, Hand, Vulnerability, Dealer, BiddingOut, BiddingExpected, Status, Errors
    }

    /// <summary>
    /// C is 0 and NT is 4. Trick treats NT as no trump, where the highest card of the led suit
    /// wins, and maps any other member to a trump suit.
    /// </summary>
    public enum BidSuit
    {
        C,
        D,
        H,
        S,
        NT
    }

    /// <summary>
    /// Default is the last member, with value 30, while default(Avatar) and an unset field give
    /// CalicoJackRackham, value 0.
    /// </summary>
    public enum Avatar
    {
        CalicoJackRackham, LoHonCho, MachineGunKelly, PearlHart, DickTurpin,
        BonnieParker, JesseJames, AnnyBonny, WillianWallace, ButchCassidy,
        MariaBonita, PanchoVilla, FrançoisVillon, MarieAntoinettedAutriche,
        Barbarossa, NedKelly, BloodyMary, AlCapone, SirFrancisDrake, BillyTheKid,
        RobinHood, BelleStar, JohnDillinger, Blackbeard, GangsterLord, MedievalMaster,
        Sherif, PirateCaptain, Joker, BanditTester, Default
    }

    public enum HandDistribution
    {
        unknown,
        Balanced,
        Monocolor,
        Bicolor,
        Tricolor
    }
}
