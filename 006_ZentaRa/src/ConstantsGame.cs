/// <summary>
/// UI language. 0 is English (UK); the settings button cycles through the values in this order.
/// </summary>
public enum Language { EnglishGB, EnglishUS, Spanish, French, Dutch, Russian }
/// <summary>
/// None of these enums sets explicit values, so each member's value is its position from 0 and the
/// first member is the default of an unset field; reordering or inserting members changes any value
/// stored or cast elsewhere.
/// </summary>
public enum HelpType { Bidding, BiddingMini, Play }
public enum LoadingSize { Normal, Small }
public enum LoadingColor { White, Black }
public enum PopupCharacter { bandit, scientist }
public enum Icontoppopup { warning }
public enum BidType { normal, alerted, alert, stop }
public enum BidcardType { Bidbox, Bidinfo, Played }
public enum LeagueRankFilter { All, Followed }
public enum MiniRankFilter { All, Followed }
public enum MasterRankFilter { All, Followed }
public enum MasterStatsFilter { Last50, All }
public enum PlayersFilter { Following, Followed }
public enum NotificationMode { All, NotAuto, Auto }
public enum ErrorMessageMode { none, noComments, notDataLoadTapRetry }
public enum MasterResult { Win, Lose }
/// <summary>
/// The suits share the values of ZentaRa.Model.Suit, so the two cast into each other.
/// </summary>
public enum FollowSuit { S, H, D, C, None }
public enum tableColor { Blue, Green, Red }
public enum ContractType { Normal, Doubled, Redoubled }
public enum DpScreenSize { small, normal, large, xlarge }
/// <summary>
/// Though split over two lines this is one enum, with values from Loading, 0, to ShowingResult, 18.
/// </summary>
public enum PlayStates { Loading, Initializated, Ready, Free, Pending, Error, PlayEnded, ResumePending, Resumming, WaitForResumming,
    RobotDeciding, HumanDeciding, AskAutoClaim, AutoClaiming, AskSurrenderClaim, LastTrick, ShowingLastTrick, ShowResult, ShowingResult }
/// <summary>
/// Values run from None, 0, to AlertResult, 10.
/// </summary>
public enum PlayActions { None, Resumming, PlayTurnHuman, PlayTurnRobot, AutoClaim, SurrenderClaim, Surrender, Claim, ShowLastTrick,
    HideLastTrick, AlertResult }
public enum LearnAction { Quiz, PlayBidcard, HighlightHp, EndTrick, Highlight, HighlightBidboxCard, LoadState, PlaceContract,
    PlaceWinLose, PlayDirection, PlayCard, Prefab, ShowHp, ShowPlayer, PlayAudio, SwapCards, PlayText, Wait }
public enum LearnQuizMode { MiniBidding, Bidding, Cardplay, Number, Text }
public enum LearnState { Error, Executing, Pending }
/// <summary>
/// An unset LessonMode reads as None, its first member.
/// </summary>
public enum LessonMode { None, Bid, BidMini, BidPlay, BidMiniPlay, Play, All }
public enum LessonDuration { UShort, Short, Medium, Long }
public enum LessonLevel { Beginner, Intermediate, Advanced }
