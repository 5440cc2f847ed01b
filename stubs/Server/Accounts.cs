// Stand-in for the game's server (not rebuilt): accounts, login tokens, profiles, avatars,
// bidding settings and followers.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Mail;
using System.Security.Cryptography;
using System.Text.Json.Nodes;
using ZentaRa.Model;

namespace ZentaRa.Server
{
    class Account
    {
        public int Id, AvatarId = 1, MasterPoints, BP, Hands = 50, LeagueType = 1;
        public string Nickname, Password, Email, Name, Surname, Birthday, Gender, Nationality, Lang = "en";
        public string BidSystem = SystemsBidding.BanditSystem.ToString();
        public JsonObject BidPrefs = new JsonObject();
        public HashSet<int> Following = new HashSet<int>(), Lessons = new HashSet<int>();
        public bool LoggedIn;
    }

    class Token
    {
        public string Access, Refresh;
        public Account User;
        public DateTime Expires;
    }

    public partial class GameServer
    {
        /// <summary>Lifetime in seconds of the access tokens issued from now on.</summary>
        public int TokenLifetime = 3600;
        /// <summary>Nicknames of the testers' accounts (their profile says "tester").</summary>
        public readonly HashSet<string> Testers = new HashSet<string>();
        readonly List<Account> accounts = new List<Account>();
        readonly List<Token> tokens = new List<Token>();

        Account account(int id)
        {
            Account a = accounts.Find(x => x.Id == id);
            if (a == null) throw new ApiError(404, "user not found");
            return a;
        }

        static void checkClient(Request q)
        {
            if (q["client"] != "zentara" || q["key"] != "YOUR_CLIENT_KEY") throw new ApiError(401, "client not authorized");
            if (!int.TryParse(q["app_version"], out int version) || version < 7) throw new ApiError(426, "App version no longer accepted");
        }

        Account authenticate(string access)
        {
            Token t = tokens.Find(x => x.Access == access);
            if (t == null || t.Expires <= DateTime.Now) throw new ApiError(401, "access token expired or not valid");
            return t.User;
        }

        JsonObject issueToken(Account a)
        {
            Token t = new Token { User = a, Access = Convert.ToHexString(RandomNumberGenerator.GetBytes(16)), Refresh = Convert.ToHexString(RandomNumberGenerator.GetBytes(16)), Expires = DateTime.Now.AddSeconds(TokenLifetime) };
            tokens.Add(t);
            bool first = !a.LoggedIn;
            a.LoggedIn = true;
            return new JsonObject { ["access_token"] = t.Access, ["token_type"] = "bearer", ["expires_in"] = TokenLifetime, ["refresh_token"] = t.Refresh, ["first_login"] = first };
        }

        JsonNode login(Request q)
        {
            checkClient(q);
            int colon = q.Basic == null ? -1 : q.Basic.IndexOf(':');
            if (colon < 0) throw new ApiError(401, "nickname and password required");
            Account a = accounts.Find(x => string.Equals(x.Nickname, q.Basic.Substring(0, colon), StringComparison.OrdinalIgnoreCase));
            if (a == null) throw new ApiError(404, "user not found");
            if (a.Password != q.Basic.Substring(colon + 1)) throw new ApiError(401, "wrong password");
            return issueToken(a);
        }

        /// <summary>A refresh replaces the whole token: the old access and refresh tokens stop working.</summary>
        JsonNode refresh(Request q)
        {
            checkClient(q);
            Token t = tokens.Find(x => x.Refresh == q["refresh_token"]);
            if (t == null) throw new ApiError(401, "refresh token not valid");
            tokens.Remove(t);
            return issueToken(t.User);
        }

        /// <summary>Facebook and Google are not rebuilt, so their tokens can never be checked here.</summary>
        JsonNode externalLogin(Request q)
        {
            checkClient(q);
            throw new ApiError(401, q.Has("fb_access_token") ? "facebook token not valid" : "google code not valid");
        }

        JsonNode register(Request q)
        {
            checkClient(q);
            JsonObject data = parseData(q);
            Account a = new Account { Nickname = (string)data["nickname"], Password = (string)data["password"], Email = (string)data["email"], Name = (string)data["name"], Surname = (string)data["surname"] };
            if (string.IsNullOrEmpty(a.Nickname) || !a.Nickname.All(char.IsLetterOrDigit)) throw new ApiError(400, "nickname must be alphanumeric");
            checkPassword(a.Password);
            checkIdentity(a, a.Nickname, a.Email);
            a.Id = newId();
            accounts.Add(a);
            return ok("user created");
        }

        static void checkPassword(string password)
        {
            if (string.IsNullOrEmpty(password)) throw new ApiError(400, "password required");
            if (password.Length < 6) throw new ApiError(400, "password too short");
        }

        void checkIdentity(Account a, string nickname, string email)
        {
            try
            {
                new MailAddress(email);
            }
            catch (Exception)
            {
                throw new ApiError(400, "email format not valid");
            }
            if (accounts.Exists(x => x != a && string.Equals(x.Email, email, StringComparison.OrdinalIgnoreCase))) throw new ApiError(409, "email not available");
            if (accounts.Exists(x => x != a && string.Equals(x.Nickname, nickname, StringComparison.OrdinalIgnoreCase))) throw new ApiError(409, "nickname not available");
        }

        /// <summary>The reset mail itself is not sent: mail is not rebuilt.</summary>
        JsonNode remember(Request q)
        {
            if (!accounts.Exists(x => string.Equals(x.Email, q["remember"], StringComparison.OrdinalIgnoreCase))) throw new ApiError(404, "user not found");
            return ok("password reset mail sent");
        }

        /// <summary>The mail itself is not sent: mail is not rebuilt. An address already registered is refused.</summary>
        JsonNode invite(string email)
        {
            checkIdentity(null, null, email);
            return ok("invitation sent");
        }

        /// <summary>A Facebook share or invitation of friends the game reports (Facebook is not rebuilt); it must name the caller.</summary>
        static JsonNode shared(Account me, string value)
        {
            if (value != me.Id + "__share" && value != me.Id + "__fbfriends") throw new ApiError(400, "share not valid for this user");
            return ok("shared");
        }

        JsonObject userJson(Account a, Account viewer)
        {
            List<Game> blitz = games.FindAll(g => g.Type == GameType.Blitz && g.Players.Contains(a) && g.End != null);
            List<Game> master = games.FindAll(g => g.Type == GameType.Master && g.End != null && g.Players.Contains(a));
            JsonObject best = new JsonObject { ["best_league_pos"] = bestLeagues(a) };
            if (blitz.Count > 0)
            {
                Game top = blitz.OrderByDescending(g => blitzScore(g, a)).First();
                best["best_blitz_score"] = new JsonObject { ["id"] = top.Id, ["score"] = blitzScore(top, a), ["date"] = date(top.End.Value) };
                best["avg_blitz_score"] = (int)blitz.Average(g => blitzScore(g, a));
            }
            if (master.Count > 0)
            {
                Game top = master.OrderByDescending(g => masterDiff(g, a)).First();
                best["best_master_score"] = new JsonObject { ["id"] = top.Id, ["master_points"] = masterDiff(top, a), ["date"] = date(top.End.Value) };
            }
            return new JsonObject
            {
                ["id_user"] = a.Id, ["nickname"] = a.Nickname, ["avatar_id"] = a.AvatarId, ["master_points"] = a.MasterPoints,
                ["name"] = a.Name, ["surname"] = a.Surname, ["birthday"] = a.Birthday, ["gender"] = a.Gender, ["nationality"] = a.Nationality,
                ["lang"] = a.Lang, ["email"] = viewer == a ? a.Email : null,
                ["league_type"] = a.LeagueType, ["league_type_name"] = ((LeagueType)(a.LeagueType - 1)).ToString(),
                ["best"] = best, ["BP"] = a.BP, ["hands"] = a.Hands,
                ["followings"] = a.Following.Count, ["followers"] = accounts.Count(x => x.Following.Contains(a.Id)),
                ["playedHands"] = deals.Count(d => d.Results.ContainsKey(a.Id)),
                ["subscription"] = SubscriptionType.none.ToString(), ["days_left"] = 0,
                ["following"] = viewer.Following.Contains(a.Id), ["tester"] = Testers.Contains(a.Nickname)
            };
        }

        /// <summary>Only the fields present change; each is checked as the registration checks it.</summary>
        JsonNode editUser(Account me, JsonObject data)
        {
            string nickname = (string)data["nickname"] ?? me.Nickname, email = (string)data["email"] ?? me.Email;
            checkIdentity(me, nickname, email);
            if (data["avatar_id"] != null)
            {
                int avatar = (int)data["avatar_id"];
                if (avatar < 1 || avatar > Enum.GetValues(typeof(Avatar)).Length || avatar > 1 && me.BP <= avatarCost(avatar)) throw new ApiError(403, "avatar locked for this user");
                me.AvatarId = avatar;
            }
            if (data["lang"] != null)
            {
                if (!Enum.TryParse(((string)data["lang"]).ToLower(), out Lang lang) || lang == ZentaRa.Model.Lang.none) throw new ApiError(400, "language not valid");
                me.Lang = lang.ToString();
            }
            if (!string.IsNullOrEmpty((string)data["birthday"]) && !DateTime.TryParse((string)data["birthday"], out _)) throw new ApiError(400, "birthday not valid");
            if (data["password"] != null) checkPassword((string)data["password"]);
            me.Nickname = nickname;
            me.Email = email;
            me.Name = (string)data["name"] ?? me.Name;
            me.Surname = (string)data["surname"] ?? me.Surname;
            me.Birthday = (string)data["birthday"] ?? me.Birthday;
            me.Gender = (string)data["gender"] ?? me.Gender;
            me.Nationality = (string)data["nationality"] ?? me.Nationality;
            me.Password = (string)data["password"] ?? me.Password;
            return ok("profile updated");
        }

        /// <summary>An avatar is unlocked by more bandit points than this (User.isUnblock); the first is everyone's.</summary>
        static int avatarCost(int idAvatar) { return (idAvatar - 1) * 50; }

        static JsonArray avatarPoints()
        {
            JsonArray list = new JsonArray();
            for (int id = 1; id <= Enum.GetValues(typeof(Avatar)).Length; id++)
                list.Add(new JsonObject { ["id_avatar"] = id, ["points"] = avatarCost(id) });
            return list;
        }

        static JsonNode editSettings(Account me, JsonObject data)
        {
            if (!Enum.TryParse((string)data["BidSystem"], out SystemsBidding system)) throw new ApiError(400, "bidding system not valid");
            JsonObject prefs = data["BidSystemPref"] as JsonObject ?? new JsonObject();
            foreach (KeyValuePair<string, JsonNode> p in prefs)
                if (!Enum.TryParse(p.Key, out Preferences _) || !int.TryParse(p.Value?.ToString(), out _)) throw new ApiError(400, "bidding preference " + p.Key + " not valid");
            me.BidSystem = system.ToString();
            me.BidPrefs = (JsonObject)prefs.DeepClone();
            return ok("settings saved");
        }

        JsonArray topPlayers(Account me, int limit)
        {
            return new JsonArray(accounts.OrderByDescending(a => a.MasterPoints).ThenByDescending(a => a.BP).Take(limit).Select(a => (JsonNode)userJson(a, me)).ToArray());
        }

        JsonObject followerJson(Account a, Account me)
        {
            return new JsonObject
            {
                ["id_user"] = a.Id, ["avatar_id"] = a.AvatarId, ["master_points"] = a.MasterPoints, ["nickname"] = a.Nickname,
                ["name"] = a.Name, ["surname"] = a.Surname, ["follower"] = a.Following.Contains(me.Id), ["following"] = me.Following.Contains(a.Id)
            };
        }

        JsonArray followerList(IEnumerable<Account> list, Account me) { return new JsonArray(list.Select(a => (JsonNode)followerJson(a, me)).ToArray()); }

        JsonNode followings(Account me) { return followerList(accounts.Where(a => me.Following.Contains(a.Id)), me); }

        JsonNode followers(Account me) { return followerList(accounts.Where(a => a.Following.Contains(me.Id)), me); }

        /// <summary>Players followed by those I follow, then the best players, never myself or those I follow.</summary>
        JsonNode suggestions(Account me)
        {
            IEnumerable<Account> candidates = accounts.Where(a => a != me && !me.Following.Contains(a.Id));
            return followerList(candidates.OrderByDescending(a => accounts.Count(f => me.Following.Contains(f.Id) && f.Following.Contains(a.Id))).ThenByDescending(a => a.MasterPoints).Take(10), me);
        }

        JsonNode follow(Account me, int id)
        {
            if (account(id) == me) throw new ApiError(400, "you cannot follow yourself");
            me.Following.Add(id);
            return ok("following");
        }

        JsonNode unfollow(Account me, int id)
        {
            if (!me.Following.Remove(account(id).Id)) throw new ApiError(400, "you do not follow this user");
            return ok("unfollowed");
        }
    }
}
