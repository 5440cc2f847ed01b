/// <summary>
/// Declares the plain enumerations used across the game for filtering results, laying out suits,
/// choosing text messages, and describing screen density and screen size.
/// </summary>
public enum ResultsFilter { Name, Contract, Wall }
public enum SuitDirection { Vertical, Horizontal }
/// <summary>
/// Members take integer values from zero in declaration order, so inserting or reordering tags
/// shifts every later value; the names keep their mixed casing exactly as written.
/// </summary>
public enum TextTag { activatemail, internetbroken, pendingupload, genericerror, offlinemode, forgotpass, forgotpasssend,
    definesystem, savesystem, savedsystem, pleaseupdate, hands30, HandsPurchase, BirthdayPresent,
    fewhands, serverdown, BlitzCurrentHigh, LeagueCurrentLeader, AcceptTerms, WrongUser, WrongPassword,
    ForceUpdate, EmailUnavailable, NameTooLong, NickUnavailable, NickAlphanumeric, PasswordTooShort, PasswordTooLong, PasswordFormat,
    Errorlogin, NotHands, InviteFriend, CommentReportOk, CommentReportError, CommentReportExist, CommentDeleteOk, CommentDeleteError,
    PromoCodeSuccess, PromoCodeFinished, PromoCodeEarly, PromoCodeUsed, PromoCodeUsedByYou, PromoCodeInvalid, PromoCodeError, QuitApplication, Unfollow }
public enum ScreenDensity { ldpi, mdpi, hdpi, xhdpi, xxhdpi, xxxhdpi, nodpi }
public enum SuitLayout { Simple, BlankCards, TwoRows, ThreeRows }
public enum ScreenMode { Big, Normal, Small }
