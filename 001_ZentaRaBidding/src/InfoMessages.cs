/*
 * Builds a lookup table from short string keys (mnemonic codes such as "Op1HS" or "BW2Q", plus a
 * few numeric strings) to one-sentence English explanations of contract bridge bids. A single
 * shared instance is created lazily through the Instance property. The constructor fills the
 * dictionary once, and getInfoMessage is then the read path. That method turns a key into its
 * explanation, or into one of two fixed fallback strings when the key is null, empty or unknown.
 * Callers never get an exception or a null back from a lookup, only a string they can show
 * directly.
 */
using System.Collections.Generic;

namespace ZentaRa.Bidding
{
    /// <summary>
    /// Singleton holder for the bid-explanation table. The private constructor means the only way
    /// to get an instance is the static Instance property. So every caller reads the same
    /// dictionary, and the table is built at most once after the first successful access.
    /// </summary>
    public class InfoMessages
    {
        /// <summary>
        /// Cached shared instance. It stays null until the Instance getter first runs and is never
        /// reset afterwards. A non-null value implies the constructor finished filling the
        /// dictionary.
        /// </summary>
        private static InfoMessages instance = null;
        /// <summary>
        /// Key-to-text table populated only in the constructor. No method shown here adds, removes
        /// or replaces entries after construction. Its contents are therefore fixed for the
        /// lifetime of the instance, and getInfoMessage only reads it.
        /// </summary>
        private Dictionary<string, string> messages;

        /// <summary>
        /// Private, so code outside this class cannot create extra copies. It builds the whole
        /// table with Dictionary.Add, which throws ArgumentException when a key is already present.
        /// So two entries sharing a key would make construction fail, and the Instance getter would
        /// propagate that exception without caching anything.
        /// </summary>
        private InfoMessages()
        {
            // The dictionary uses the default string comparer, which is ordinal and
            // case-sensitive. "INV" and "inv" are different keys, and the exact spelling of each
            // key below is what a caller must pass.
            messages = new Dictionary<string, string>();
            // The first group of keys are digit strings rather than mnemonic codes. They are still
            // ordinary string keys, so callers must pass the text "999", not a number. The lookup
            // treats them exactly like the lettered keys that follow.
            messages.Add("999", "An unrecognised bid.");
            messages.Add("888", "The best contract to play based on the information exchanged.");
            messages.Add("777", "Concludes the partnership is strong enough to play a grand slam.");
            messages.Add("666", "Concludes the partnership is strong enough to play a slam, but not a grand slam.");
            messages.Add("444", "A hand strong enough to play game.");
            messages.Add("555", "No bid possible or preferring to pass.");
            messages.Add("333", "The best bid based on the information exchanged.");
            // These two keys explain bids made because partner required them, completing a close
            // request or a forced bid. They are separate entries from the transfer-completion keys
            // further down, even though the texts are similar in spirit.
            messages.Add("CloseReq", "Completes partner’s close request.");
            messages.Add("Force", "A forced bid with nothing valuable to add.");
            // Keys starting with "Op" describe opening bids. Their texts cover standard openings,
            // minor-suit openings, no-trump openings with precise ranges, strong two-level
            // openings and preempts. "Op1NT" and "Op1NT5cMaj" differ in that only the first text
            // says it denies a 5-card major.
            messages.Add("Op1HS", "A standard opening. Promises at least 5 cards in this suit.");
            messages.Add("Op1C", "The longest minor suit (or both with 3 cards). Normally denies a 5-card major.");
            messages.Add("Op1D", "The longest minor suit (or both with 4 or more cards). Normally denies a 5-card major.");
            messages.Add("Op1NT", "A strong and balanced hand with a precise points range. Denies a 5-card major.");
            messages.Add("Op1NT5cMaj", "A strong and balanced hand with a precise points range.");
            messages.Add("Op2NT", "A very strong and balanced hand with a precise points range.");
            messages.Add("Op2C", "A strong opening. Maximum points range.");
            messages.Add("Op2D", "A strong opening. Maximum points range and game-forcing.");
            messages.Add("Op6cMi", "A preempt: a 6-card suit and minimum points range.");
            messages.Add("Op7=Mi", "A preempt: a 7-card suit and minimum points range.");
            messages.Add("Op7cMi", "A preempt: a suit of at least 7 cards and minimum points range.");
            // The "Gamb", "NamS" and "NamH" entries describe long single-suit openings with
            // strength requirements. "GambSt", "GambLowMin", "NamSl" and related keys later in the
            // table give the follow-up explanations for these sequences.
            messages.Add("Op5CD", "A preempt: a weak hand and at least an 8-card suit with a good chance of making game.");
            messages.Add("Gamb", "A minor suit of at least 7 cards and headed by (at least) A, K and Q. Denies side suit stoppers.");
            messages.Add("NamS", "Promises a strong suit of at least 7 cards in spades. At least opening level points range.");
            messages.Add("NamH", "Promises a strong suit of at least 7 cards in hearts. At least opening level points range.");
            // Several keys here combine a fit length, a points range and a major-suit denial in
            // the key text. For example, "5fMiNMaj" maps to a 5-card fit, minimum points and no
            // 4-card major, matching its description string.
            messages.Add("5fMiNMaj", "At least a 5-card fit and minimum points range. Denies a 4-card major .");
            messages.Add("5fMeNMaj", "At least a 5-card fit and medium points range. Denies a 4-card major.");
            messages.Add("4fMeNMaj", "At least a 4-card fit and medium points range. Denies a 4-card major.");
            messages.Add("4cDMa", "Either at least 4 cards in diamonds or maximum points with a long club suit.");
            messages.Add("4cCMa", "At least 4 cards in clubs or a long diamond suit. Maximum points range.");
            messages.Add("BalMeNMajNf", "A balanced hand and medium points range. Denies both a 4-card major and a fit.");
            messages.Add("BalMeNMaj", "A balanced hand and medium points range. Denies a 4-card major.");
            messages.Add("NfN4cSMi", "Denies a fit and denies 4 cards in spades. Minimum points range.");
            messages.Add("NMajMi", "Denies a 4-card major. Minimum points range");
            messages.Add("NfMi", "Denies a fit. Minimum points range.");
            messages.Add("Mi", "Minimum points range.");
            // Keys beginning with "Tr" describe transfer bids that oblige partner to bid a named
            // suit. The texts differ: the major-suit transfers promise at least 5 cards, while the
            // minor-suit ones promise at least 6 with no indication of strength.
            messages.Add("TrS", "Promises at least 5 cards in spades and obliges partner to bid spades.");
            messages.Add("TrH", "Promises at least 5 cards in hearts and obliges partner to bid hearts.");
            messages.Add("TrD", "At least 6 cards in diamonds with no indication of strength and obliges partner to bid diamonds.");
            messages.Add("TEXH", "Promises at least 6 cards in hearts and at least medium points.");
            messages.Add("TEXS", "Promises at least 6 cards in spades and at least medium points.");
            messages.Add("TrC", "At least 6 cards in clubs with no indication of strength and obliges partner to bid clubs.");
            messages.Add("5S4HMe", "Promises 5 cards in spades and 4 in hearts. At least medium points range.");
            messages.Add("ConRai", "A contract raise for tactical reasons. No game expectations.");
            messages.Add("6cSl", "Promises at least 6 cards in this suit. Slam expectation.");
            messages.Add("NMajG", "No 4-card major and points to bid game with no slam expectations.");
            // Response keys to strong openings. "Neg" is a plain negative response, while "Pos5c"
            // and "PosBal" separate a positive response with a five-card suit from a balanced one
            // lacking a five-card major.
            messages.Add("Neg", "A negative response.");
            messages.Add("Pos5c", "A positive response. Promises at least 5 cards (of reasonable quality) in this suit.");
            messages.Add("PosBal", "A positive response with a balanced hand but lacking a 5-card major suit.");
            messages.Add("Ext", "Extension of the preempt for tactical reasons.");
            messages.Add("ExtG", "A hand strong enough to play game or an extension of the preempt for tactical reasons.");
            messages.Add("fG", "Promises a fit with game or slam expectations. Maximum points range.");
            messages.Add("SHCn", "A very strong hand. Either void or holds the ace in this suit.");
            messages.Add("N3HN2S", "Neither 3 cards in hearts nor 2 cards in spades.");
            messages.Add("4f5cMaSl", "A 4-card fit and 5 cards in this suit. Maximum points range and slam expectations.");
            messages.Add("BalN4SMi", "A balanced hand. Denies 4 cards in spades. Minimum points range.");
            messages.Add("BalNMajMi", "A balanced hand. Denies a 4-card major. Minimum points range.");
            messages.Add("4cMiMe", "Promises at least 4 cards in this suit. Minimum to medium points range.");
            messages.Add("4cMeMa", "Promises at least 4 cards in this suit. At least medium points range.");
            messages.Add("4cNStMi", "A 4-card (at least) suit or a stopper problem in the opponents’ suit. Minimum points range.");
            messages.Add("4C5DMi", "Either 4 cards in clubs or 3 cards with 5 in diamonds. Minimum points range.");
            // Transfer-completion keys. "TrCom" is the bare compulsory completion, and "TrCom4c"
            // and "TrCom4cMa" add the holding of 4 cards in the suit, the last also adding maximum
            // points.
            messages.Add("TrCom", "A compulsory bid and completion of the transfer.");
            messages.Add("TrCom4c", "Completion of the transfer and holding 4 cards in this suit.");
            messages.Add("TrCom4cMa", "Completion of the transfer and holding 4 cards in this suit. Maximum points range.");
            messages.Add("Jac5c", "Promises an additional good 5-card suit.");
            messages.Add("JacCn", "A singleton or void in this suit.");
            // Three keys answer a quantitative proposal, one for each points band. They pair with
            // the "QG", "QSl" and "QGS" entries further down, whose texts describe the invitations
            // they respond to.
            messages.Add("QRMi", "Response to quantitative proposal. Minimum points range.");
            messages.Add("QRMe", "Response to quantitative proposal. Medium points range.");
            messages.Add("QRMa", "Response to quantitative proposal. Maximum points range.");
            messages.Add("Ma", "Maximum points range.");
            messages.Add("AKMa", "Holds the ace or king of this suit. Maximum points range.");
            messages.Add("NCnMi", "No outside controls. Minimum points range.");
            messages.Add("CorNG", "A correction to the best contract with no game expectations.");
            messages.Add("PosStCn", "Either a positive response to the stopper question or with a control in that suit.");
            messages.Add("GSt", "Enough points for game and a stopper in the remaining suit.");
            messages.Add("MiSt", "Minimum points and a stopper in the remaining suit.");
            messages.Add("3c=", "Exactly 3 cards in this suit.");
            messages.Add("6cNSt", "Either 6 cards in this suit or a stopper problem in the fourth suit.");
            messages.Add("NSt", "A stopper problem in the fourth suit.");
            messages.Add("NSt6c", "Either a stopper problem in the fourth suit or a very strong hand. At least 6 cards in this suit.");
            messages.Add("3fNStPref", "Either a 3-card fit or a stopper problem in the fourth suit and a simple preference for this suit.");
            messages.Add("3c4c", "3 or 4 cards in this suit.");
            messages.Add("4cMa5c", "Either 4 cards and maximum points or 5 cards in this suit.");
            messages.Add("MiNG", "Minimum points range and wishing to play this contract.");
            messages.Add("4c=", "Exactly 4 cards in this suit.");
            messages.Add("5cMajMe", "Exactly 5 cards in the major suit and medium points range.");
            messages.Add("Sl", "A hand stronger than game and an invitation to bid a slam.");
            messages.Add("PrefNG", "A simple preference for this suit with no game expectations. Minimum points range.");
            messages.Add("3cStMa", "Promises at least 3 cards and a stopper in this suit. Maximum points range.");
            messages.Add("Me", "An invitational hand. Medium points range.");
            messages.Add("StMeMa", "Looking to play NT. Shows a stopper in this suit. At least medium points range.");
            messages.Add("NfMiCI", "Denies a fit in opener’s suit. Looking for a contract improvement. Minimum points range.");
            // Explains the fourth-suit bid. The text states it is artificial and does not confirm
            // a stopper, unlike the stopper-showing keys such as "StMe" or "StG".
            messages.Add("4SUIT", "Fourth suit: An artificial bid to maintain the bidding. Does not confirm a stopper in this suit.");
            messages.Add("MaSl", "Maximum points range and slam expectations.");
            messages.Add("SiVMe", "A singleton or void in this suit. At least medium points range.");
            messages.Add("Wait", "A waiting bid or obligatory response.");
            messages.Add("6c5sol", "Promises at least 6 (or 5 solid) cards in this suit.");
            messages.Add("fSlMSt", "Either a fit with slam potential or a stopper problem with the remaining suit.");
            messages.Add("7c6sol", "Promises at least 7 (or 6 solid) cards in this suit.");
            messages.Add("4cStNSt", "Either 4 cards in this suit or a stopper and denying one in the other major.");
            messages.Add("5cMiMa", "Promises at least 5 solid cards in this suit. At least minimum points range.");
            messages.Add("5cMi4cMe", "Either a 5-card (at least) suit and minimum points or a 4-card suit and medium points.");
            messages.Add("6c5csol", "Either a 6-card suit or a two suiter hand with a solid suit of at least 5 cards.");
            messages.Add("7cMinSt", "A very strong minor suit of at least 7 cards. Promises a stopper in the opener’s suit.");
            messages.Add("BalStMe", "A balanced hand. Either a stopper in the opener’s suit or at least 3 cards. Medium points range.");
            messages.Add("6csolMe", "A solid suit of at least 6 cards. Medium points range.");
            messages.Add("4cMin", "At least 4 cards in both minors.");
            messages.Add("7cMe", "A strong suit of at least 7 cards. Medium points range.");
            messages.Add("6cCMe", "Strong suit of at least 6 cards in clubs. Medium points range.");
            messages.Add("6cDMe", "Strong suit of at least 6 cards in diamonds. Medium points range.");
            messages.Add("5cDMe", "Strong suit of at least 5 cards in diamonds. Medium points range.");
            messages.Add("5cHMe", "Strong suit of at least 5 cards in hearts. Medium points range.");
            messages.Add("Nf5c", "Denies a fit. Promises a solid suit of at least 5 cards.");
            messages.Add("5cNStMe", "Either a 5-card (at least) suit or a stopper problem with the opponents’ suit. Medium points range");
            // "Pen" covers a penalty pass, distinct from the "PX" penalty double below. Both
            // describe wanting to punish the opponents, but the texts say one is a pass and the
            // other a double.
            messages.Add("Pen", "Penalty pass. Wants to play the contract with at least 4 strong cards in the opponents’ suit.");
            messages.Add("4c3cMi", "Normally 4 cards or more in this suit (exceptionally only 3). Minimum points range.");
            messages.Add("MajMajMi", "A two-suiter with both major suits and short in the opponents’ suit. Minimum points range.");
            messages.Add("NfMa", "Denies a fit. An encouraging hand. Maximum points range.");
            messages.Add("NfStMinMe", "Denies a fit. Stoppers in the minor suits and medium points range.");
            messages.Add("NfStMinMa", "Denies a fit. Stoppers in the minor suits and maximum points range.");
            messages.Add("SH", "A strong hand able to play any suit.");
            messages.Add("Vul", "Considering vulnerability, the best choice bid available.");
            messages.Add("4cOppMe", "At least 4 cards in opponents’ suit. Medium points range.");
            messages.Add("3fCnMa", "At least a 3-card fit and a control: no more than one loser in this suit. Maximum points range.");
            messages.Add("ComBNG", "A competitive bid - not inviting partner to game.");
            messages.Add("QG", "A quantitative bid. An invitation to bid a game.");
            messages.Add("QSl", "A quantitative bid. An invitation to bid a slam.");
            messages.Add("QGS", "A quantitative bid. An invitation to bid a grand slam.");
            messages.Add("StAsk", "An encouraging hand. Asks for a stopper in this suit.");
            messages.Add("StNJ", "Promises a stopper in this suit and denies one in any jumped suits.");
            messages.Add("StNStRem", "Promises a stopper in this suit and denies one in the remaining suit to be named.");
            messages.Add("StRemMe", "A stopper in the remaining suit(s). Medium points range.");
            messages.Add("StMt", "A stopper in the opponents’ suit(s). Minimum points range.");
            messages.Add("StMe", "An invitational hand with a good stopper in the opponents’ suit(s). Medium points range.");
            messages.Add("StMa", "A very good stopper in the opponents’ suit(s). Maximum points range.");
            messages.Add("StG", "A hand to play the contract. Promises a stopper in the opponents’ suit(s).");
            // Double-related entries. "TOX" asks partner to name a suit, "PX" is a penalty double,
            // and "XX" further down describes a strong hand able to play the contract.
            messages.Add("TOX", "A takeout double. Asks partner to name the best suit.");
            messages.Add("PX", "Penalty double. Looking to punish opponents.");
            // Keys beginning with "CB" are cue-bids. Each text starts with "A cue-bid" and then
            // narrows it to a strength, a two-suiter, a stopper problem or a fit with a strong
            // hand.
            messages.Add("CBMa", "A cue-bid. A hand to play any suit. Maximum points range.");
            messages.Add("CB", "A cue-bid. At least opening-level points range.");
            messages.Add("CBMajMajMi", "A cue-bid. A two-suiter with both major suits. Minimum points range.");
            messages.Add("CB4cMajMaj", "A cue-bid. At least 4 cards in both major suits. At least medium points range.");
            messages.Add("CBSH", "A cue-bid. Either a strong hand with maximum points or both majors and medium points.");
            messages.Add("CBNStSH", "A cue-bid. Either a stopper problem with the opponents’ suit or a very strong hand.");
            messages.Add("CBNSt", "A cue-bid. Looking to play NT with a stopper problem in the opponents’ suit.");
            messages.Add("CBfSH", "A cue-bid: a fit and a strong hand.");
            messages.Add("XX", "A strong hand able to play the contract.");
            // Control-asking and control-showing keys. "CnAsk" and "3fMeCnAsk" ask, while "CnNJ"
            // and "Cn" answer by promising a control in the suit. "CnNJ" also denies one in any
            // jumped suits.
            messages.Add("CnAsk", "Asks for controls.");
            messages.Add("3fMeCnAsk", "At least a 3-card fit and medium points. Asks for controls.");
            messages.Add("CnNJ", "Promises a control in this suit and denies one in any jumped suits.");
            messages.Add("Cn", "Promises a control in this suit.");
            // Trial-bid entries, distinguished only by points band. Both promise at least 4 cards
            // in the bid suit.
            messages.Add("TBMi", "A trial bid. Promises at least 4 cards in this suit. Minimum points range.");
            messages.Add("TBMe", "A trial bid. Promises at least 4 cards in this suit. At least medium points range.");
            // Keys beginning with "NX" all describe an encouraging hand plus one extra constraint
            // about majors, fits or stoppers. Despite similar spelling, "NXNmaj" is spelled with a
            // lower-case "m", so a lookup of "NXNMaj" would return the not-found string.
            messages.Add("NXNmaj", "An encouraging hand. Denies a 4-card major.");
            messages.Add("NX3cMaj", "An encouraging hand. Promises at least 3 cards in the other major.");
            messages.Add("NXNMajNSt", "An encouraging hand. Denies a 4-card major. Denies a stopper in this suit.");
            messages.Add("NXN4cMajNSt", "An encouraging hand. Denies 4 cards in the other major. Denies a stopper in this suit.");
            messages.Add("NXN4cMaj", "An encouraging hand. Denies 4 cards in the other major.");
            messages.Add("NXMaj", "An encouraging hand. Promises at least 4 cards in one of the majors.");
            messages.Add("NXNf", "An encouraging hand. Denies a fit.");
            messages.Add("NX3cMajMaj", "An encouraging hand. Promises at least 3 cards in both both majors.");
            messages.Add("4f=Mi", "Exactly a 4-card fit and less than minimum points.");
            messages.Add("4f=Me", "Exactly a 4-card fit and medium points. An invitation to bid game.");
            messages.Add("3f=Mi", "Exactly a 3-card fit and minimum points range.");
            messages.Add("M5Q", "A very strong hand with slam expectations.");
            messages.Add("GSF", "A very strong hand with grand slam expectations.");
            // "STY" and the "PUP" family describe asking partner for a major-suit fit. The entries
            // that follow give the answers: no 4-card major, one major, or both majors with a
            // points band.
            messages.Add("STY", "Holds 4 cards in one or both majors and asks partner for a fit.");
            messages.Add("NMaj", "Denies a 4 card major.");
            messages.Add("4cMaj", "Promises 4 cards in this major and denies 4 cards in the other major.");
            messages.Add("4cMajMaj", "Promises both majors with 4 cards.");
            messages.Add("4cMajMajMi", "Promises both majors with 4 cards. Minimum points range.");
            messages.Add("4cMajMajMa", "Promises both majors with 4 cards. Maximum points range.");
            messages.Add("4cMajTrMa", "Promises at least 4 cards in the major suit above this one. Maximum points range.");
            messages.Add("PUP", "Holds at least 3 cards in one or both majors and asks partner for a fit.");
            messages.Add("PUP3D", "Promises at least one of the majors with 4 cards.");
            messages.Add("PUPTr", "Holds 4 cards in the other major and asks partner to bid that suit with a fit, or sign off.");
            // Five-four major two-suiter keys. "SH5cMaj4cMaj" and "SHTrMaj5c" swap which major
            // holds 5 cards. "WHMaj5c4c" repeats the first pattern but describes a weak hand.
            messages.Add("SH5cMaj4cMaj", "A strong hand. Holds this major with 5 cards and the other major with 4 cards.");
            messages.Add("SHTrMaj5c", "A strong hand. Holds the other major with 5 cards and this major with 4 cards.");
            messages.Add("WHMaj5c4c", "A weak hand. Holds this major with 5 cards and the other major with 4 cards.");
            messages.Add("Sp", "A fit with a void or singleton in this suit. Maximum points range (or enough to play game).");
            // Keys beginning with "Rou" form an ask-and-answer set. The ask is "Rou", one entry is
            // a compulsory transfer to 3 clubs, and four answers cross 3-card major support with
            // minimum or maximum points.
            messages.Add("Rou", "Asks partner to specify cards in this major and points range.");
            messages.Add("RouTr3c", "Compulsory transfer to 3 clubs.");
            messages.Add("RouNfMi", "Denies 3 cards in the major. Minimum points.");
            messages.Add("RoufMi", "Promises 3 cards in the major. Minimum points.");
            messages.Add("RoufMa", "Promises 3 cards in the major. Maximum points.");
            messages.Add("RouNfMa", "Denies 3 cards in the major. Maximum points.");
            // Keys beginning with "CheBa" are another ask-and-answer set about major length. The
            // four answers cover each combination of having 3 cards in this major and 4 cards in
            // the other.
            messages.Add("CheBa", "Asks about number of cards in the major.");
            messages.Add("CheBaf4cMaj", "Promises 3 cards in this major and 4 in the other major.");
            messages.Add("CheBafN4cMaj", "Promises 3 cards in this major but without 4 in the other major.");
            messages.Add("CheBaNf4cMaj", "Promises 4 cards in the other major and denies 3 in this suit.");
            messages.Add("CheBaNfN4cMaj", "Neither 3 cards in this major nor 4 cards in the other major.");
            // Keys beginning with "BW" cover ace and keycard asking and the replies. Replies come
            // in two styles: keycard counts with or without the trump queen ("BW30", "BW41",
            // "BW2NQ", "BW2Q"), and plain ace counts ("BW04" to "BW3", "BW03").
            messages.Add("BW", "Asks partner for number of aces (or keycards).");
            messages.Add("BW30", "Holds 3 or 0 keycards.");
            messages.Add("BW41", "Holds 4 or 1 keycard(s).");
            messages.Add("BW2NQ", "Holds 2 keycards but not the trump queen.");
            messages.Add("BW2Q", "Holds 2 keycards and the trump queen.");
            messages.Add("BW2K", "Holds 2 aces and the king of trumps.");
            messages.Add("BW04", "Holds 0 or 4 aces.");
            messages.Add("BW1", "Holds 1 ace");
            messages.Add("BW2", "Holds 2 aces.");
            messages.Add("BW3", "Holds 3 aces.");
            messages.Add("BW03", "Holds 0 or 3 aces.");
            // Follow-up ask for kings, valid per its text only once the partnership holds all
            // aces. The "BWK" keys after it give the king counts, and "BWK04" merges 0 and 4.
            messages.Add("BWKAsk", "Assumes partnership holds all aces and asks partner for number for kings.");
            messages.Add("BWK04", "Holds 0 or 4 kings.");
            messages.Add("BWK0", "Denies a king.");
            messages.Add("BWK1", "Holds 1 king.");
            messages.Add("BWK2", "Holds 2 kings.");
            messages.Add("BWK3", "Holds 3 kings.");
            // Trump-queen ask and its replies. The replies separate denying the queen from holding
            // it without an outside king, with a king in this suit, or with a king here and none
            // in any jumped suits.
            messages.Add("BWQAsk", "Asks partner for the queen of the trump suit.");
            messages.Add("BWQ0", "Denies the queen of the trump suit.");
            messages.Add("BWQNK", "Holds the queen of the trump suit but denies a king in the outside suits.");
            messages.Add("BWQK", "Holds the queen of the trump suit and the king of this suit.");
            messages.Add("BWQNKJ", "Holds the queen of the trump suit and the king of this suit. Denies a king in any jumped suits.");
            messages.Add("Pref", "A preference for the announced suit.");
            messages.Add("GambSt", "Holding stoppers in the majors and one of the minors.");
            messages.Add("GambLowMin", "Naming the lowest minor suit so that partner can pass or correct.");
            messages.Add("LongMinNG", "Confirms the longest minor suit held with no game expectations.");
            messages.Add("LongMin", "Confirms the longest minor suit.");
            messages.Add("NamSl", "Slam interest.");
            messages.Add("NamMaSlCnAsk", "Maximum points and slam interest. Asks which is the suit without a control.");
            messages.Add("NamCn", "Controls in all the outside suits.");
            messages.Add("NamNCn", "No control in this suit with controls in the other outside suits.");
            messages.Add("Leap", "A two suiter with the other major and this minor suit.");
            messages.Add("3CFor", "Completing a forcing request.");
            // Balanced-hand keys keyed by points band. The "SRS" and "SOS" variants add a stopper
            // in the remaining or opponents' suits, per their texts.
            messages.Add("BalMi", "A balanced hand and minimum points range.");
            messages.Add("BalMe", "A balanced hand and medium points range.");
            messages.Add("BalMa", "A balanced hand and maximum points range.");
            messages.Add("BalSRSMe", "A balanced hand with a stopper in the remaining suit(s). Medium points range.");
            messages.Add("BalSRSMa", "A balanced hand with a stopper in the remaining suit(s). Maximum points range.");
            messages.Add("BalSOSMa", "A balanced hand with a stopper in the opponents' suit(s). Maximum points range.");
            // Six-card suit keys. The plain "6c" entry has no points band, and the "Mi", "Me" and
            // "Ma" variants add one. "6cMisMe" is a separate key whose text describes a likely
            // misfit.
            messages.Add("6c", "Promises at least 6 cards in this suit.");
            messages.Add("6cMi", "Promises at least 6 cards in this suit. Minimum points range.");
            messages.Add("6cMe", "Promises at least 6 cards in this suit. Medium points range.");
            messages.Add("6cMa", "Promises at least 6 cards in this suit. Maximum points range.");
            messages.Add("6cMisMe", "A 6-card suit and likely misfit. Maximum points range.");
            // Single-suiter keys. "SsMi" also covers lacking strength to name a second suit, while
            // "SsMi2" describes only a single-suiter with minimum points.
            messages.Add("SsMi", "Either a single-suiter or insufficient strength to name a second suit. Minimum points range.");
            messages.Add("SsMi2", "A single suiter hand. Minimum points range.");
            messages.Add("Ss6csol", "A single suiter with a solid suit of at least 6 cards.");
            messages.Add("SsStMe", "A single-suiter with a stopper in this suit. At least medium points range.");
            messages.Add("6cNfNMaj", "Promises at least 6 cards in this suit and denies a fit and a 4-card major.");
            messages.Add("6cNf", "Promises at least 6 cards in this suit and denies a fit.");
            messages.Add("7c", "Promises a strong suit with at least 7 cards.");
            messages.Add("7=Mi", "Promises a 7-card suit. Minimum points range.");
            messages.Add("7cMis", "A single suiter with a suit of at least 7 cards and void or singleton in partner's suit.");
            messages.Add("Ss7c", "Either a single suiter with a suit of at least 7 cards or a correction to show a fitted suit.");
            messages.Add("SsMe", "An invitational hand. Normally a single suiter and medium points range.");
            messages.Add("SsStMa", "Either a very solid and long suit with stoppers in the remaining suits or maximum points range.");
            messages.Add("SsStMi", "A single suiter hand. Promises a stopper in the remaining suit. Minimum points range.");
            // Two-letter suit-pair keys name two-suiters explicitly, for example "CS" for clubs
            // and spades. "DM" differs in leaving the major unspecified.
            messages.Add("CS", "A two-suiter with clubs and spades suits.");
            messages.Add("DS", "A two-suiter with diamonds and spades suits.");
            messages.Add("CH", "A two-suiter with clubs and hearts suits.");
            messages.Add("DH", "A two-suiter with diamonds and hearts suits.");
            messages.Add("DM", "A two-suiter with diamonds and a major suit.");
            // Two-suiter length keys. The first digit is the length promised in this suit and the
            // second the length in the previous suit, as in "45Mi" mapping to 4 here and 5 before.
            // "56Ma" instead refers to the opening suit.
            messages.Add("45Mi", "A two-suiter. At least 4 cards in this suit and 5 in the previous one. Minimum points range.");
            messages.Add("45Me", "A two-suiter. At least 4 cards in this suit and 5 in the previous one. Medium points range.");
            messages.Add("45Ma", "A two-suiter. At least 4 cards in this suit and 5 in the previous one. Maximum points range.");
            messages.Add("55Mi", "A two-suiter. At least 5 cards in this suit and 5 in the previous one. Minimum points range.");
            messages.Add("55Me", "A two-suiter. At least 5 cards in this suit and 5 in the previous one. Medium points range.");
            messages.Add("55Ma", "A two-suiter. At least 5 cards in this suit and 5 in the previous one. Maximum points range.");
            messages.Add("56Ma", "At least 5 cards in this suit and 6 cards in the opening suit. Solid enough to bid at this level.");
            // Reverse two-suiter keys, each prefixed with "R" and requiring at least medium
            // points. "R44Me" is the only one promising just 4 cards in the previous suit.
            messages.Add("R45Me", "A reverse two-suiter. At least 4 cards in this suit and 5 in the previous one. At least medium points range.");
            messages.Add("R45Ma", "A reverse two-suiter. At least 4 cards in this suit and 5 in the previous one. Maximum points range.");
            messages.Add("R44Me", "A reverse two-suiter. At least 4 cards in this suit and 4 in the previous one. At least medium points range.");
            messages.Add("MajMaj", "A two-suiter with both major suits.");
            messages.Add("Low2", "A two-suiter with the two lowest suits to be bid.");
            messages.Add("MajMin", "A two-suiter with the other major and one of the minors.");
            messages.Add("MinMin", "A two-suiter with both the minors.");
            messages.Add("ShortMinMin", "Short in the major suit with support in both minor suits.");
            // "3=" returns the same text as "3c=" earlier, and "4=" matches "4c=". Either spelling
            // of each pair yields that explanation.
            messages.Add("3=", "Exactly 3 cards in this suit.");
            // Fit-length keys: 3, 4 and 5 cards, each with an unbanded entry and Mi, Me and Ma
            // variants. For example, "4fMa" maps to at least a 4-card fit with maximum points.
            messages.Add("3f", "At least a 3-card fit.");
            messages.Add("3fMi", "At least a 3-card fit. Minimum points range.");
            messages.Add("3fMe", "At least a 3-card fit. Medium points range.");
            messages.Add("3fMa", "At least a 3-card fit. Maximum points range.");
            messages.Add("4=", "Exactly 4 cards in this suit.");
            messages.Add("4f", "At least a 4-card fit.");
            messages.Add("4fMi", "At least a 4-card fit. Minimum points range.");
            messages.Add("4fMe", "At least a 4-card fit. Medium points range.");
            messages.Add("4fMa", "At least a 4-card fit. Maximum points range.");
            messages.Add("5f", "At least a 5 card fit.");
            messages.Add("5fMi", "At least a 5-card fit. Minimum points range.");
            messages.Add("5fMe", "At least a 5-card fit. Medium points range.");
            messages.Add("5fMa", "At least a 5-card fit. Maximum points range.");
            // Suit-length keys mirroring the fit keys, promising at least 3, 4 or 5 cards in the
            // bid suit. Only the 3-card group lacks an unbanded entry.
            messages.Add("3cMi", "Promises at least 3 cards in this suit. Minimum points range.");
            messages.Add("3cMe", "Promises at least 3 cards in this suit. Medium points range.");
            messages.Add("3cMa", "Promises at least 3 cards in this suit. Maximum points range.");
            messages.Add("4c", "Promises at least 4 cards in this suit.");
            messages.Add("4cMi", "Promises at least 4 cards in this suit. Minimum points range.");
            messages.Add("4cMe", "Promises at least 4 cards in this suit. Medium points range.");
            messages.Add("4cMa", "Promises at least 4 cards in this suit. Maximum points range.");
            messages.Add("5c", "Promises at least 5 cards in this suit.");
            messages.Add("5cMi", "Promises at least 5 cards in this suit. Minimum points range.");
            messages.Add("5cMe", "Promises at least 5 cards in this suit. Medium points range.");
            messages.Add("5cMa", "Promises at least 5 cards in this suit. Maximum points range.");
            // Upper-case keys for invitations and corrections. Because the comparer is
            // case-sensitive, these must be passed in capitals. "cor" or "Cor" would fall through
            // to the not-found string.
            messages.Add("INV", "A fit in this suit and an invitation to bid game. Medium points range.");
            messages.Add("COR", "A correction to show a fitted suit.");
            messages.Add("RES", "Either 6 cards in this suit or a correction to show a fitted suit.");
            messages.Add("MIN", "A correction to show a fitted suit and no game expectations.");
        }

        /// <summary>
        /// Lazily creates and returns the shared table. The first read constructs the instance and
        /// every later read returns the same object. If construction throws, the field stays null,
        /// so the next read tries to build the table again.
        /// </summary>
        public static InfoMessages Instance
        {
            get 
            {
                // A null field means the table has not been built yet. Once assigned, the field is
                // never cleared, so this branch is taken only until a construction succeeds.
                if (instance == null)
                {
                    // The whole table is built inside this assignment. The field is set only after
                    // the constructor returns, so callers never observe a partly filled dictionary
                    // through this property.
                    instance = new InfoMessages();
                }

                return instance;
            }
       }

        /// <summary>
        /// Returns the explanation for a bid key and never returns null. It takes one of three
        /// paths: null or empty input gives a fixed placeholder, a known key gives its stored text,
        /// and anything else gives a fixed not-found string. Callers can tell the outcomes apart
        /// only by comparing against those two literal strings.
        /// </summary>
        public string getInfoMessage(string id)
        {
            // Null and empty input are handled before the lookup because passing null to
            // TryGetValue throws ArgumentNullException. A whitespace-only key such as " " is
            // neither null nor empty, so it goes on to the lookup and, with no such entry, returns
            // the not-found string.
            if (id == null || id == string.Empty) 
            {
                // Fallback text for a missing key. It is a normal return value, not an error
                // signal, so it would be displayed like any real explanation.
                return "No info about this card";
            }
            // Receives the found text from TryGetValue. When the key is absent, the out parameter
            // is left at its default of null.
            string message;
            // Exact, case-sensitive match against the constructor's keys. For example, "BW2Q"
            // finds the trump-queen keycard reply, while "bw2q" does not.
            if (messages.TryGetValue(id, out message))
            {
                // Reached only when the key exists, so the indexer cannot throw
                // KeyNotFoundException here. It returns the same text that TryGetValue just found.
                return messages[id];
            }
            else 
            {
                // Fixed text for a non-empty key with no entry. This covers misspellings, wrong
                // letter case and surrounding whitespace.
                return "404: IdInfo not found";
            }

        }
    }
}
