/*
 * Groups static conversion helpers in nested classes: localized month names, language and lesson
 * enum mapping, bidding system labels, suit casts, atlas sprite indices for bids and calls, and
 * master-point rank ranges. Most map one enum to another or to an integer index through switch
 * statements, and several throw on values they do not list. Atlas.MasterPointsToSprite chains
 * Master.MasterPointsToRange into MasterRangeToSprite. The Date and BidSystems helpers go through
 * the localization manager singleton, so it must exist before they run. The range helpers rely on
 * Enum.GetValues returning MasterRange values in ascending order.
 */
using System;
using System.Collections.Generic;
using ZentaRa.Client;
using ZentaRa.Model;

namespace FenroTor
{
    public class Tools
    {

        #region Date

        public class Date
        {
            // translate the three letter month names (Feb) in a date
            public static string ThreeMonthTranslate(string date)
            {
                // Each three-letter month name found anywhere in the text has all its occurrences
                // replaced by the first three characters of the localized "general.<name>" entry.
                // That localized text must have at least three characters, or Substring throws.
                // Example: "12 Feb" becomes "12 " followed by the first three letters of the
                // translation.
                string _date = date;

                foreach (Definitions.months3 m in Enum.GetValues(typeof(Definitions.months3)))
                {
                    if (_date.Contains(m.ToString()))
                    {
                        _date = _date.Replace(m.ToString(), Localization.LocalizationManager.instance.GetTextValue("general." + m.ToString()).Substring(0, 3));
                    }
                }
                return _date;
            }

            // translate the full month names (February) in a date
            public static string MonthTranslate(string date)
            {
                string _date = date;
                // A three-character input is taken as a bare short month name and handed to
                // ThreeMonthTranslate.
                if (_date.Length == 3)
                {
                    return ThreeMonthTranslate(date);
                }

                foreach (Definitions.months3 m in Enum.GetValues(typeof(Definitions.months3)))
                {
                    // A month is detected by its short name, which is also a substring of the full
                    // name, and then the full name obtained by casting months3 to months is
                    // replaced. This needs both enums to share numeric values in the same order. A
                    // text holding only the short form matches but has nothing to replace, so it
                    // comes back unchanged.
                    if (_date.Contains(m.ToString()))
                    {
                        ZentaRa.Debug.Log(((Definitions.months)m).ToString());
                        _date = _date.Replace(((Definitions.months)m).ToString(), Localization.LocalizationManager.instance.GetTextValue("general." + m.ToString()));
                    }
                }
                return _date;
            }
        }

        #endregion

        #region Languages

        public class Languages
        {

            public static Language LangToLanguage(Lang _language)
            {
                // Starts at EnglishGB, so any Lang without a case here also maps to EnglishGB.
                // Combined with LanguageToLang, a round trip turns EnglishUS into EnglishGB.
                Language l = Language.EnglishGB;
                switch (_language)
                {
                    case Lang.en:
                        l = Language.EnglishGB;
                        break;
                    case Lang.es:
                        l = Language.Spanish;
                        break;
                    case Lang.fr:
                        l = Language.French;
                        break;
                    case Lang.nl:
                        l = Language.Dutch;
                        break;
                    case Lang.ru:
                        l = Language.Russian;
                        break;
                }
                return l;
            }

            /// <summary>
            /// Both English variants, and languages not listed, map to en.
            /// </summary>
            public static Lang LanguageToLang(Language _language)
            {
                Lang l = Lang.en;
                switch (_language)
                {
                    case Language.EnglishGB:
                    case Language.EnglishUS:
                        l = Lang.en;
                        break;
                    case Language.Spanish:
                        l = Lang.es;
                        break;
                    case Language.French:
                        l = Lang.fr;
                        break;
                    case Language.Dutch:
                        l = Lang.nl;
                        break;
                    case Language.Russian:
                        l = Lang.ru;
                        break;
                    default:
                        l = Lang.en;
                        break;
                }
                return l;
            }
        }
        #endregion

        #region Lessons

        public class Lessons
        {
            public static LessonLevel LevelLessonToLessonLevel(LevelLesson _level)
            {
                // low is folded into Beginner; unlisted levels also give Beginner.
                LessonLevel l = LessonLevel.Beginner;
                switch (_level)
                {
                    case LevelLesson.beginner:
                    case LevelLesson.low:
                        l = LessonLevel.Beginner;
                        break;
                    case LevelLesson.intermediate:
                        l = LessonLevel.Intermediate;
                        break;
                    case LevelLesson.advanced:
                        l = LessonLevel.Advanced;
                        break;
                    default:
                        break;
                }
                return l;
            }
        }

        #endregion

        #region BidSystems

        public class BidSystems
        {
            public static string SystemsBiddingToString(SystemsBidding _system, bool _shortened = false)
            {
                // First picks a localization key for the system, then looks it up; a system with
                // no case keeps an empty key going into the lookup.
                string _text = String.Empty;
                switch (_system)
                {
                    case SystemsBidding.BanditSystem:
                        _text = "system.Name.Bandit";
                        break;

                    case SystemsBidding.SAYC:
                        _text = "system.Name.Sayc";
                        break;

                    case SystemsBidding.TwoOverOne:
                        _text = "system.Name.2over1";
                        break;

                    case SystemsBidding.Acol:
                        _text = "system.Name.Acol";
                        break;

                    case SystemsBidding.Natural:
                        // Natural takes its key from the bidinfo group rather than the system.Name
                        // group used by the others.
                        _text = "bidinfo.Convention.Natural";
                        break;

                    case SystemsBidding.Precision:
                        _text = "system.Name.Precision";
                        break;

                    case SystemsBidding.Polish:
                        _text = "system.Name.Polish";
                        break;

                    default:
                        break;
                }

                _text = Localization.LocalizationManager.instance.GetTextValue(_text);

                // Shortening keeps only the first 6, 4 or 3 characters of the localized name for
                // BanditSystem, SAYC and TwoOverOne. The text must be at least that long, or
                // Remove throws. Any other system returns its full name even when shortening is
                // requested.
                if (_shortened)
                {
                    switch (_system)
                    {
                        case SystemsBidding.BanditSystem:
                            _text = _text.Remove(6);
                            break;

                        case SystemsBidding.SAYC:
                            _text = _text.Remove(4);
                            break;

                        case SystemsBidding.TwoOverOne:
                            _text = _text.Remove(3);
                            break;

                        default:
                            break;
                    }
                }

                return _text;
            }
        }

        #endregion

        #region GamesMode

        public class GameMode
        {
            //Check if on this Mode we are using Mini Window
            public static bool IsMini(Definitions.gamesMode _gameMode)
            {
                // Four mini variants count here: mini, practiseMini, learningMini and replayMini.
                // BidSuitToAtlasId(Deal, ...) below checks only mini and practiseMini.
                if (_gameMode == Definitions.gamesMode.mini || _gameMode == Definitions.gamesMode.practiseMini || _gameMode == Definitions.gamesMode.learningMini ||
                    _gameMode == Definitions.gamesMode.replayMini)
                {
                    return true;
                }
                return false;
            }
        }

        #endregion

        #region Suit

        public class Suit
        {
            // transform a FollowSuit in to Suit
            public static ZentaRa.Model.Suit FollowSuitToSuit(FollowSuit fs)
            {
                // The conversion is a plain numeric cast, so FollowSuit and Suit must share
                // underlying values. None has no Suit counterpart and is rejected with an
                // ArgumentException naming fs.
                if (fs == FollowSuit.None)
                {
                    throw new System.ArgumentException("FollowSuit.None can not be converted to Suit.", "fs");
                }
                return (ZentaRa.Model.Suit)fs;
            }

            // transform a Suit in to FollowSuit
            public static FollowSuit SuitToFollowSuit(ZentaRa.Model.Suit s)
            {
                // No range check is made; any Suit value is cast directly.
                return (FollowSuit)s;
            }

            #region BidSuit

            //Return the color id on the atlas given an deal
            public static int BidSuitToAtlasId(Deal _deal, Definitions.gamesMode _gameMode)
            {
                // mini and practiseMini get a level-dependent colour id built from the contract's
                // suit and level. Every other mode, including the other mini variants, uses the
                // suit alone.
                if (_gameMode == Definitions.gamesMode.mini || _gameMode == Definitions.gamesMode.practiseMini)
                    return BidSuitToAtlasId(_deal.getContract().getSuit(), _deal.getContract().getValueContract());
                else
                    return BidSuitToAtlasId(_deal.getContract().getSuit());
            }

            //Return the color id on the atlas given a match result
            public static int BidSuitToAtlasId(MPLocal _mp)
            {
                // Match results always use the level-dependent mapping.
                return BidSuitToAtlasId(_mp.Contract.getSuit(), _mp.Contract.getValueContract());
            }

            //Return the color id on the atlas given a BidSuit
            public static int BidSuitToAtlasId(ZentaRa.Model.BidSuit _bidsuit)
            {
                // Fixed id per strain for the plain atlas. For the four suits these equal the
                // level-3-and-up ids of the two-argument overload below, but NT differs (7 here
                // against 13 there).
                switch (_bidsuit)
                {
                    case ZentaRa.Model.BidSuit.C:
                        return 9;
                    case ZentaRa.Model.BidSuit.D:
                        return 8;
                    case ZentaRa.Model.BidSuit.H:
                        return 10;
                    case ZentaRa.Model.BidSuit.S:
                        return 11;
                    case ZentaRa.Model.BidSuit.NT:
                        return 7;
                    default:
                        throw new Exception("Error on BidSuitToAtlasId");
                }
            }

            //Return the color id on the atlas given a BidSuit and a Value
            public static int BidSuitToAtlasId(ZentaRa.Model.BidSuit _bidsuit, int _value)
            {
                // value + 6 is the number of tricks the contract needs, so levels 1 and 2 (7 or 8
                // tricks) take the first id and level 3 or more takes the second. Example: hearts
                // at level 2 gives 8 < 9, so id 3; hearts at level 4 gives 10, so id 10.
                switch (_bidsuit)
                {
                    case ZentaRa.Model.BidSuit.C:
                        return (_value + 6) < 9 ? 2 : 9;
                    case ZentaRa.Model.BidSuit.D:
                        return (_value + 6) < 9 ? 1 : 8;
                    case ZentaRa.Model.BidSuit.H:
                        return (_value + 6) < 9 ? 3 : 10;
                    case ZentaRa.Model.BidSuit.S:
                        return (_value + 6) < 9 ? 4 : 11;
                    case ZentaRa.Model.BidSuit.NT:
                        return (_value + 6) < 9 ? 12 : 13;
                    default:
                        throw new Exception("Error on BidSuitToAtlasId");
                }
            }

            //Return the color id on the masters atlas given a BidSuit
            public static int BidSuitToAtlasIdMaster(ZentaRa.Model.BidSuit suit)
            {
                // Master atlas ids are the plain atlas ids shifted down by two for every strain,
                // e.g. hearts 10 becomes 8 and NT 7 becomes 5.
                switch (suit)
                {
                    case ZentaRa.Model.BidSuit.C:
                        return 7;
                    case ZentaRa.Model.BidSuit.D:
                        return 6;
                    case ZentaRa.Model.BidSuit.H:
                        return 8;
                    case ZentaRa.Model.BidSuit.S:
                        return 9;
                    case ZentaRa.Model.BidSuit.NT:
                        return 5;
                    default:
                        throw new Exception("Error on BidSuitToAtlasId");
                }
            }
            #endregion
        }
        #endregion

        #region Master

        public class Master
        {
            //Transform master points into rank range
            public static Definitions.MasterRange MasterPointsToRange(int _points)
            {
                // Enum.GetValues returns the values sorted by unsigned magnitude, so this finds
                // the lowest range whose numeric value is at least _points, and each range's value
                // acts as the upper bound of its band. Points beyond every value give range7.
                foreach (Definitions.MasterRange r in Enum.GetValues(typeof(Definitions.MasterRange)))
                {
                    if (_points <= (int)r)
                    {
                        return r;
                    }
                }
                return Definitions.MasterRange.range7;
            }

            // return the prev range
            public static Definitions.MasterRange PrevRange(Definitions.MasterRange _range)
            {
                // Walks the ranges in ascending order, remembering the last one below _range, and
                // returns it at the first value not below _range. If no defined value is below
                // _range, the initial range0 comes back.
                Definitions.MasterRange prevRange = Definitions.MasterRange.range0;

                foreach (Definitions.MasterRange r in Enum.GetValues(typeof(Definitions.MasterRange)))
                {
                    if (_range > r)
                    {
                        prevRange = r;
                    }
                    else
                    {
                        return prevRange;
                    }
                }

                // Reached only when _range is greater than every defined value, so it is not
                // itself a member of the enum.
                ZentaRa.Debug.Log("There's no lower range");
                return Definitions.MasterRange.range0;
            }

            // return the next range
            public static Definitions.MasterRange NextRange(Definitions.MasterRange _range)
            {
                // found is set on the matching value, and the value after it is returned on the
                // next pass. The last defined range, or a value not in the enum, falls through to
                // the log and range7.
                bool found = false;

                foreach (Definitions.MasterRange r in Enum.GetValues(typeof(Definitions.MasterRange)))
                {
                    if (found)
                    {
                        return r;
                    }

                    if (_range == r)
                    {
                        found = true;
                    }
                }

                ZentaRa.Debug.Log("There's no higher range");
                return Definitions.MasterRange.range7;
            }
        }

        #endregion

        #region Atlas

        /// <summary>
        /// Index helpers for the bidding atlas. The short overloads only fix some flags and forward
        /// to the two full versions, BidSuitToAtlasId(BidSuit, bool, bool, bool) and
        /// SpecialToAtlasId(Special, bool, bool, bool).
        /// </summary>
        public class Atlas
        {
            //Transform BidSuit into atlas id
            public static int BidSuitToAtlasId(ZentaRa.Model.BidSuit _bidsuit, bool _white = false)
            {
                return BidSuitToAtlasId(_bidsuit, false, _white);
            }

            /// <summary>
            /// The mini and contract variants pass big = true, which changes only the NT ids.
            /// </summary>
            public static int BidSuitMiniToAtlasId(ZentaRa.Model.BidSuit _bidsuit, bool _partial = false, bool _white = false)
            {
                return BidSuitToAtlasId(_bidsuit, _partial, _white, true);
            }

            public static int BidSuitContractToAtlasId(ZentaRa.Model.BidSuit _bidsuit, bool _white = false)
            {
                return BidSuitToAtlasId(_bidsuit, false, _white, true);
            }

            public static int BidSuitToAtlasId(ZentaRa.Model.BidSuit _bidsuit, bool _partial, bool _white, bool _big = false)
            {
                // Suit ids follow one pattern: partial is the full id minus 5, and white adds 10.
                // Example: hearts gives 8, partial 3, white 18 and white partial 13. _big is
                // ignored for suits.
                switch (_bidsuit)
                {
                    case ZentaRa.Model.BidSuit.C:
                        return !_white ? (_partial ? 2 : 7) : (_partial ? 12 : 17);
                    case ZentaRa.Model.BidSuit.D:
                        return !_white ? (_partial ? 1 : 6) : (_partial ? 11 : 16);
                    case ZentaRa.Model.BidSuit.H:
                        return !_white ? (_partial ? 3 : 8) : (_partial ? 13 : 18);
                    case ZentaRa.Model.BidSuit.S:
                        return !_white ? (_partial ? 4 : 9) : (_partial ? 14 : 19);
                    case ZentaRa.Model.BidSuit.NT:
                        // Big NT uses a separate block: 21 full, 20 partial, 26 white and 25 white
                        // partial, against 5, 0, 15 and 10 otherwise.
                        if (_big)
                            return !_white ? (_partial ? 20 : 21) : (_partial ? 25 : 26);
                        else
                            return !_white ? (_partial ? 0 : 5) : (_partial ? 10 : 15);
                    default:
                        throw new Exception("Error on BidSuitToAtlasId");
                }
            }

            public static int SpecialToAtlasId(ZentaRa.Model.Special _special, bool _white = false)
            {
                return SpecialToAtlasId(_special, _white, false, false);
            }

            public static int PassToAtlasId(bool _big = false)
            {
                return SpecialToAtlasId(ZentaRa.Model.Special.PASS, false, _big, false);
            }

            public static int DoubleToAtlasId(bool _disabled = false)
            {
                return SpecialToAtlasId(ZentaRa.Model.Special.X, false, false, _disabled);
            }

            public static int RedoubleToAtlasId(bool _disabled = false)
            {
                return SpecialToAtlasId(ZentaRa.Model.Special.XX, false, false, _disabled);
            }

            public static int SpecialToAtlasId(ZentaRa.Model.Special _special, bool _white, bool _big, bool _disabled)
            {
                // Pass ignores white and disabled and only switches between 24 and 30 for big,
                // while double and redouble ignore big. Disabled wins over white: double gives 22
                // normally, 27 white and 31 disabled, and redouble gives 23, 28 and 32.
                switch (_special)
                {
                    case ZentaRa.Model.Special.PASS:
                        return !_big ? 24 : 30;
                    case ZentaRa.Model.Special.X:
                        return !_white && !_disabled ? 22 : (!_disabled ? 27 : 31);
                    case ZentaRa.Model.Special.XX:
                        return !_white && !_disabled ? 23 : (!_disabled ? 28 : 32);
                    default:
                        throw new Exception("Error on BidSuitToAtlasId");
                }
            }

            public static int SpecialToAtlasId(BidType _type)
            {
                // Alert and stop are the only bid types mapped here; any other type throws.
                switch (_type)
                {
                    case BidType.alert:
                        return 29;
                    case BidType.stop:
                        return 33;
                    default:
                        throw new Exception("Error on BidSuitToAtlasId");
                }
            }

            public static UnityEngine.Sprite MasterRangeToSprite(Definitions.MasterRange _range)
            {
                // Loads every sprite under the rank folder for the current resolution on each
                // call, then picks one by position. The folder must hold at least eight sprites,
                // and values outside range0..range7 fall back to position 7.
                UnityEngine.Sprite[] allRanks = UnityEngine.Resources.LoadAll<UnityEngine.Sprite>(ResolutionManager.Instance.AssetsPath + "General/masterRanges");

                switch (_range)
                {
                    case Definitions.MasterRange.range0:
                        return allRanks[0];
                    case Definitions.MasterRange.range1:
                        return allRanks[1];
                    case Definitions.MasterRange.range2:
                        return allRanks[2];
                    case Definitions.MasterRange.range3:
                        return allRanks[3];
                    case Definitions.MasterRange.range4:
                        return allRanks[4];
                    case Definitions.MasterRange.range5:
                        return allRanks[5];
                    case Definitions.MasterRange.range6:
                        return allRanks[6];
                    case Definitions.MasterRange.range7:
                        return allRanks[7];
                    default:
                        return allRanks[7];
                }
            }

            public static UnityEngine.Sprite MasterPointsToSprite(int _masterPoints)
            {
                // Points go through Master.MasterPointsToRange first, so points above every
                // threshold also get the range7 sprite.
                Definitions.MasterRange _range = Tools.Master.MasterPointsToRange(_masterPoints);

                return MasterRangeToSprite(_range);
            }

        }
        #endregion
    }
}
