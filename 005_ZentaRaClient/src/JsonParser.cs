/*
 * Converts between server JSON (Newtonsoft JObject and JArray) and the client's model types.
 * Parsers either walk an object's properties, mapping known keys and ignoring the rest, or walk an
 * array and pass each element, re-parsed as a JObject, to a model constructor; the rank and MP
 * methods read arrays of objects keyed by integer ids. The other direction builds request bodies:
 * composeResult for a deal, userInfo2JSON for profile fields and bidSystemPrefToJson from the
 * BidSystemPreferences singleton. Int and enum conversions throw on unexpected text, except in the
 * score and date helpers, which fall back to defaults.
 */
using ZentaRa.Utilities;
using System.Collections.Generic;
using System;
using System.Linq;
using Newtonsoft.Json.Linq;
using System.Globalization;
using ZentaRa.Bidding;
using ZentaRa.Bidding.ExtendedModel;
using ZentaRa.Model;

namespace ZentaRa.Client {
    public static class JsonParser {
        /// <summary>
        /// Missing keys keep their defaults: empty strings, firstLogin false and expiresIn 0. An
        /// expiresIn of 0 sets the new Auth's deadline to the current time, so its first
        /// AccessToken read triggers a refresh.
        /// </summary>
        public static Auth parseAuth(JObject json) {
            string accessToken = string.Empty,
                tokenType = string.Empty,
                refreshToken = string.Empty;
            int expiresIn = 0;
            bool firstLogin = false;

            foreach (KeyValuePair<string, JToken> kvp in json) {
                switch (kvp.Key) {
                    case "access_token":
                        accessToken = (string)kvp.Value;
                        break;
                    case "token_type":
                        tokenType = (string)kvp.Value;
                        break;
                    case "expires_in":
                        expiresIn = (int)kvp.Value;
                        break;
                    case "refresh_token":
                        refreshToken = (string)kvp.Value;
                        break;
                    case "first_login":
                        // Goes through text, so both a JSON boolean (text True or False) and a
                        // string such as "true" are accepted; any other text makes Boolean.Parse
                        // throw.
                        firstLogin = Boolean.Parse(kvp.Value.ToString());
                        break;
                    case "error":
                        // The whole response object, not just the error value, goes to
                        // ServerResponse and the instance is not kept; unless that constructor
                        // throws, the loop continues and an Auth is still returned.
                        new ServerResponse(json);
                        break;
                }
            }
            return new Auth(accessToken, refreshToken, tokenType, firstLogin, expiresIn);
        }

        public static UserInfo parseUserInfo(JObject json) {
            return new UserInfo(json);
        }

        public static Follower parseFollower(JObject json) {
            return new Follower(json);
        }

        public static Comment parseComment(JObject json, User user) {
            return new Comment(json, user);
        }

        /// <summary>
        /// Each array element is an object keyed by integer ids (Int32.Parse throws on anything
        /// else), and each value is re-parsed into a fresh JObject for BlitzRank. With
        /// filterFollowers false every entry is kept; with true only entries whose Following is
        /// true are kept. Example: [{"12":{...},"15":{...}}] with only 15 followed yields one
        /// entry, for id 15.
        /// </summary>
        public static List<BlitzRank> composeBlitzRank(JArray jArray, bool filterFollowers) {
            List<BlitzRank> resultado = new List<BlitzRank>();
            foreach (JObject json in jArray) {
                foreach (KeyValuePair<string, JToken> kvp in json) {
                    BlitzRank blitz = new BlitzRank(System.Int32.Parse(kvp.Key), JObject.Parse(kvp.Value.ToString()));
                    if (!filterFollowers || blitz.Following) {
                        resultado.Add(blitz);
                    }
                }
            }
            return resultado;
        }

        /// <summary>
        /// Same keyed-object walk and follower filter as composeBlitzRank, producing MasterRank
        /// entries.
        /// </summary>
        public static List<MasterRank> composeMasterRank(JArray jArray, bool filterFollowers) {
            List<MasterRank> resultado = new List<MasterRank>();
            foreach (JObject json in jArray) {
                foreach (KeyValuePair<string, JToken> kvp in json) {
                    MasterRank master = new MasterRank(System.Int32.Parse(kvp.Key), JObject.Parse(kvp.Value.ToString()));
                    if (!filterFollowers || master.Following) {
                        resultado.Add(master);
                    }
                }
            }
            return resultado;
        }

        /// <summary>
        /// Same walk and filter again, for LeagueRank entries.
        /// </summary>
        public static List<LeagueRank> composeLeagueRank(JArray jArray, bool filterFollowers) {
            List<LeagueRank> resultado = new List<LeagueRank>();
            foreach (JObject json in jArray) {
                foreach (KeyValuePair<string, JToken> kvp in json) {
                    LeagueRank master = new LeagueRank(System.Int32.Parse(kvp.Key), JObject.Parse(kvp.Value.ToString()));
                    
                    if (!filterFollowers || master.Following) {
                        resultado.Add(master);
                    }
                }
            }
            return resultado;
        }

        /// <summary>
        /// Same keyed-object walk with no filter; every id and value pair becomes an MPLocal.
        /// </summary>
        public static List<MPLocal> composeMPLocal(JArray jArray) {
            List<MPLocal> resultado = new List<MPLocal>();
            foreach (JObject json in jArray) {
                foreach (KeyValuePair<string, JToken> kvp in json) {
                    resultado.Add(new MPLocal(System.Int32.Parse(kvp.Key), JObject.Parse(kvp.Value.ToString())));
                }
            }
            return resultado;
        }

        /// <summary>
        /// Builds an MPLocal from the first property only and ignores any others; an empty object
        /// gives null.
        /// </summary>
        public static MPLocal composeMyMP(JObject json) {
            foreach (KeyValuePair<string, JToken> kvp in json) {
                return new MPLocal(System.Int32.Parse(kvp.Key), JObject.Parse(kvp.Value.ToString()));
            }
            return null;
        }

        /// <summary>
        /// Every element must be a JObject, or the foreach cast throws InvalidCastException; each
        /// Deal gets the same user and a false flag.
        /// </summary>
        public static List<Deal> composeDealsOfGame(JArray jArray, User user) {
            List<Deal> resultado = new List<Deal>();
            foreach (JObject json in jArray) {
                Deal deal = new Deal(json, user, false);
                resultado.Add(deal);
            }
            return resultado;
        }

        /// <summary>
        /// Picks one of three shapes. With no contract, id and id_game are set, declarer, contract,
        /// player and play are null, and result and score are -1. With a contract and result -1,
        /// declarer, contract, player and play are filled while result and score stay -1. With a
        /// contract and any other result, the keys become deal_id, auction_string and play_string,
        /// id_game is left out and the given score is written. Since -1 marks the middle shape, a
        /// result of -1 is never sent in the third.
        /// </summary>
        public static JObject composeResult(int dealID, int gameId, List<BidCard> auction, Position declarer,
             Contract contract = null, List<Trick> play = null, int result = -1, int score = -1, String PBN = null,
             Vulnerability vul = Vulnerability.NS, Position dealer = 0) {
            JObject json = new JObject();

            // A PBN string adds the deal with its dealer and vulnerability ahead of whichever
            // shape follows; dealer and vul are written only in this case.
            if (PBN != null) {
                json.Add(new JProperty("deal", PBN));
                json.Add(new JProperty("dealer", dealer.ToString()));
                json.Add(new JProperty("vulnerable", vul.ToString()));
            }

            if (contract == null) {
                json.Add(new JProperty("id", dealID));
                json.Add(new JProperty("id_game", gameId));
                json.Add(new JProperty("declarer", null));
                json.Add(new JProperty("contract", null));
                json.Add(new JProperty("result", -1));
                json.Add(new JProperty("auction", new JArray(from bc in auction select new JValue(bc.getName()))));
                json.Add(new JProperty("player", null));
                json.Add(new JProperty("play", null));
                json.Add(new JProperty("score", -1));
            }
            else if (result == -1) {
                json.Add(new JProperty("id", dealID));
                json.Add(new JProperty("id_game", gameId));
                json.Add(new JProperty("declarer", declarer.ToString()));
                json.Add(new JProperty("contract", contract.ToString()));
                json.Add(new JProperty("result", -1));
                json.Add(new JProperty("auction", new JArray(from bc in auction select new JValue(bc.getName()))));
                json.Add(new JProperty("player", Utils.nextPlayer(declarer).ToString()));
                // play must not be null here, because LINQ's select throws ArgumentNullException
                // on a null source. Each trick is encoded from the seat after the declarer, the
                // same seat written to player.
                json.Add(new JProperty("play", new JArray(from t in play select new JValue(t.cardsToPBN(Utils.nextPlayer(declarer))))));
                json.Add(new JProperty("score", -1));
            }
            else {
                json.Add(new JProperty("deal_id", dealID));
                json.Add(new JProperty("declarer", declarer.ToString()));
                json.Add(new JProperty("contract", contract.ToString()));
                json.Add(new JProperty("result", result));
                json.Add(new JProperty("auction_string", new JArray(from bc in auction select new JValue(bc.getName()))));
                json.Add(new JProperty("player", Utils.nextPlayer(declarer).ToString()));
                json.Add(new JProperty("play_string", new JArray(from t in play select new JValue(t.cardsToPBN(Utils.nextPlayer(declarer))))));
                json.Add(new JProperty("score", score));
            }
            // Every built object is also written to standard output.
            Console.WriteLine(json.ToString());
            return json;
        }

        /// <summary>
        /// Adds only the fields that are set, so the server gets a partial object. A field counts
        /// as unset when it is null, when AvatarID is -1 or when Language is Lang.none. The
        /// language name is upper-cased, so Lang.en is sent as EN.
        /// </summary>
        public static JObject userInfo2JSON(UserInfo userInfo) {
            JObject json = new JObject();
            if (userInfo.Nickname != null) {
                json.Add("nickname", userInfo.Nickname);
            }
            if (userInfo.AvatarID != -1) {
                json.Add("avatar_id", userInfo.AvatarID);
            }
            if (userInfo.Name != null) {
                json.Add("name", userInfo.Name);
            }
            if (userInfo.Surname != null) {
                json.Add("surname", userInfo.Surname);
            }
            if (userInfo.Birthday != null) {
                json.Add("birthday", userInfo.Birthday);
            }
            if (userInfo.Language != Lang.none) {
                json.Add("lang", userInfo.Language.ToString().ToUpper());
            }
            if (userInfo.Email != null) {
                json.Add("email", userInfo.Email);
            }
            if (userInfo.Gender != null) {
                json.Add("gender", userInfo.Gender);
            }
            if (userInfo.Nationality != null) {
                json.Add("nationality", userInfo.Nationality);
            }
            if (userInfo.Password != null) {
                json.Add("password", userInfo.Password);
            }
            return json;
        }

        /// <summary>
        /// A missing id_game throws on the int cast. A missing score key makes json["score"] null,
        /// so ToString throws before the try. A JSON null score gives empty text and -1,
        /// non-numeric text such as "abc" is caught and gives -1, and "42" gives 42.
        /// </summary>
        public static HistoricScore composeHistoricScore(JObject json, User user) {
            int gameId = (int)json["id_game"];
            string score = json["score"].ToString();
            int scoreInt;
            try {
                scoreInt = score != string.Empty ? int.Parse(score) : -1;
            }
            catch {
                scoreInt = -1;
            }
            DateTime date = string2Date(json["date"].ToString());
            DateTime endDate = string2Date(json["end_date"].ToString());
            DateTime startDate = string2Date(json["start_date"].ToString());
            return new HistoricScore(gameId, scoreInt, date, startDate, endDate, user);
        }

        /// <summary>
        /// Same score rules as composeHistoricScore, read from diffmasterpoints; the enemy object
        /// is re-parsed into its own UserInfo.
        /// </summary>
        public static HistoricMasterScore composeHistoricMasterScore(JObject json, User user) {
            int gameId = (int)json["id_game"];
            string score = json["diffmasterpoints"].ToString();
            int scoreInt;
            try {
                scoreInt = score != string.Empty ? int.Parse(score) : -1;
            }
            catch {
                scoreInt = -1;
            }
            DateTime date = string2Date(json["date"].ToString());
            DateTime endDate = string2Date(json["end_date"].ToString());
            DateTime startDate = string2Date(json["start_date"].ToString());
            UserInfo enemy = new UserInfo(JObject.Parse(json["enemy"].ToString()));
            return new HistoricMasterScore(gameId, scoreInt, date, startDate, endDate, user, enemy);
        }

        /// <summary>
        /// Parses with the current culture. Unparseable text returns the current local time
        /// (DateTime.Now, not UTC) instead of throwing, so a bad date looks the same as now.
        /// </summary>
        public static DateTime string2Date(string dateString) {
            try {
                return DateTime.Parse(dateString);
            }
            catch {
                return DateTime.Now;
            }
        }

        /// <summary>
        /// Output shape: {"BidSystem": system name, "BidSystemPref": {preference name: Active flag,
        /// ...}}, with one property per entry in the singleton's PreferencesSystem.
        /// </summary>
        public static JObject bidSystemPrefToJson() {
            JObject json = new JObject();

            foreach (KeyValuePair<Preferences, SystemPreference> kvp in BidSystemPreferences.Instance.PreferencesSystem) {
                json.Add(new JProperty(kvp.Key.ToString(), kvp.Value.Active));
            }

            JObject jo = new JObject(
                new JProperty("BidSystem", BidSystemPreferences.Instance.System.ToString()),
                new JProperty("BidSystemPref", json));
            return jo;
        }

        /// <summary>
        /// Keys must be exact Preferences member names (Enum.Parse here is case-sensitive) and
        /// values must be integer text, or Enum.Parse or int.Parse throws.
        /// </summary>
        public static Dictionary<Preferences, int> JsonToBidSysPref(JObject json) {
            Dictionary<Preferences, int> result = new Dictionary<Preferences, int>();

            foreach (KeyValuePair<string, JToken> kvp in json) {
                result.Add((Preferences)Enum.Parse(typeof(Preferences), kvp.Key), int.Parse(kvp.Value.ToString()));
            }

            return result;
        }

        /// <summary>
        /// Sending each element through text means every element must be a JSON object, or
        /// JObject.Parse throws.
        /// </summary>
        public static List<Lesson> JArrayToLessons(JArray jArray) {
            List<Lesson> resultado = new List<Lesson>();
            foreach (JToken jtoken in jArray) {
                resultado.Add(new Lesson(JObject.Parse(jtoken.ToString())));
            }
            return resultado;
        }

        public static List<Store> JArrayToOS(JArray jArray) {
            List<Store> resultado = new List<Store>();
            foreach (JToken jtoken in jArray) {
                // Enum.Parse is case-sensitive here, so names must match Store members exactly;
                // numeric text is also accepted as the underlying value.
                resultado.Add((Store)Enum.Parse(typeof(Store), jtoken.ToString()));
            }
            return resultado;
        }

        /// <summary>
        /// The default key is stored under Lang.en, and other keys are lower-cased before matching
        /// Lang members. An object with both default and EN maps both to Lang.en, so Dictionary.Add
        /// throws ArgumentException.
        /// </summary>
        public static Dictionary<Lang, string> JObjectToDicLang(JObject json) {
            Dictionary<Lang, string> resultado = new Dictionary<Lang, string>();
            foreach (KeyValuePair<string, JToken> kvp in json) {
                if (kvp.Key == "default") {
                    resultado.Add(Lang.en, kvp.Value.ToString());
                }
                else {
                    resultado.Add((Lang)Enum.Parse(typeof(Lang), kvp.Key.ToLower()), kvp.Value.ToString());
                }
            }
            return resultado;
        }

        public static List<Lang> JArrayToLang(JArray jArray) {
            List<Lang> resultado = new List<Lang>();
            foreach (JToken jtoken in jArray) {
                // Lower-cased first, so "EN" and "en" both give Lang.en.
                resultado.Add((Lang)Enum.Parse(typeof(Lang), jtoken.ToString().ToLower()));
            }
            return resultado;
        }

        public static List<PromoCode> JArrayToPromoCode(JArray jArray) {
            List<PromoCode> resultado = new List<PromoCode>();
            foreach (JToken jtoken in jArray) {
                JObject json = JObject.Parse(jtoken.ToString());
                resultado.Add(new PromoCode(json));
            }
            return resultado;
        }

        public static List<AssetBundleBB> JArrayToAssetBundlesBB(JArray jArray) {
            List<AssetBundleBB> resultado = new List<AssetBundleBB>();
            foreach (JToken jtoken in jArray) {
                JObject json = JObject.Parse(jtoken.ToString());
                resultado.Add(new AssetBundleBB(json));
            }
            return resultado;
        }

        public static List<Professor> JArrayToProfessor(JArray jArray) {
            List<Professor> resultado = new List<Professor>();
            foreach (JToken jtoken in jArray) {
                JObject json = JObject.Parse(jtoken.ToString());
                resultado.Add(new Professor(json));
            }
            return resultado;
        }

        /// <summary>
        /// Subtracts 1 from id_avatar before the cast, so id_avatar 3 with points 50 becomes
        /// (Avatar)2 mapped to 50; a repeated id_avatar makes Add throw.
        /// </summary>
        public static Dictionary<Avatar, int> JArrayToAvatarScore(JArray jArray) {
            Dictionary<Avatar, int> resultado = new Dictionary<Avatar, int>();
            foreach (JToken jtoken in jArray) {
                JObject json = JObject.Parse(jtoken.ToString());
                resultado.Add((Avatar)(int.Parse(json["id_avatar"].ToString()) - 1), int.Parse(json["points"].ToString()));
            }
            return resultado;
        }

        /// <summary>
        /// Lower-cases first because ToTitleCase leaves all-capital words unchanged, so "HELLO
        /// WORLD" becomes "Hello World" only after the lower-casing.
        /// </summary>
        private static string toTitleCase(string str) {
            return CultureInfo.CurrentCulture.TextInfo.ToTitleCase(str.ToLower());
        }
    }
}
