// Stand-in for the game's server (not rebuilt): promo codes, purchases of hands and lessons, and
// the lessons catalogue with its asset bundles and their files. The stores' billing services are
// not rebuilt either: a purchase is unpaid unless a test has confirmed its token (ConfirmPayment).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json.Nodes;
using ZentaRa.Model;

namespace ZentaRa.Server
{
    class PromoCodeRecord
    {
        public string Campaign, Code, Action;
        public int Type; // 0: one use in all, 1: once per player
    }

    class LessonRecord
    {
        public int Id, Professor, Duration, Asset;
        public LevelLesson Level;
        public SystemsBidding System;
        public string StoreCode; // empty for a free lesson
        public string[] Langs, Os;
    }

    public partial class GameServer
    {
        static readonly PromoCodeRecord[] Codes =
        {
            new PromoCodeRecord { Campaign = "Welcome", Code = "WELCOME30", Type = 1, Action = "hands:30" },
            new PromoCodeRecord { Campaign = "Launch", Code = "LAUNCH100", Type = 0, Action = "hands:100" },
        };
        static readonly Dictionary<string, int> HandPacks = new Dictionary<string, int> { { "hands_30", 30 }, { "hands_100", 100 } };
        static readonly string[][] Professors =
        {
            new[] { "1", "Professor Ace", "Card play from the first trick", "El carteo desde la primera baza" },
            new[] { "2", "Professor Trump", "Bidding systems explained", "Los sistemas de subasta" },
        };
        static readonly LessonRecord[] Lessons =
        {
            new LessonRecord { Id = 10, Professor = 1, Duration = 15, Asset = 1001, Level = LevelLesson.beginner, System = SystemsBidding.BanditSystem, StoreCode = "", Langs = new[] { "en", "es" }, Os = new[] { "ios", "android", "amazon" } },
            new LessonRecord { Id = 11, Professor = 1, Duration = 20, Asset = 1002, Level = LevelLesson.intermediate, System = SystemsBidding.BanditSystem, StoreCode = "lesson_finesse", Langs = new[] { "en" }, Os = new[] { "ios", "android" } },
            new LessonRecord { Id = 20, Professor = 2, Duration = 30, Asset = 1003, Level = LevelLesson.advanced, System = SystemsBidding.SAYC, StoreCode = "lesson_sayc", Langs = new[] { "en", "es" }, Os = new[] { "ios", "android", "amazon" } },
        };
        readonly List<(PromoCodeRecord code, Account user, DateTime date)> redeemed = new List<(PromoCodeRecord, Account, DateTime)>();
        readonly Dictionary<string, string> paid = new Dictionary<string, string>();

        /// <summary>
        /// For tests only: the store confirms that the purchase with this token paid for this
        /// product. Nothing the game can reach calls it.
        /// </summary>
        public void ConfirmPayment(string token, string product) { lock (gate) paid[token] = product; }

        /// <summary>The product a token paid for; the token is then used up.</summary>
        string paidProduct(string token)
        {
            if (token == null || !paid.TryGetValue(token, out string product)) throw new ApiError(402, "purchase not paid");
            paid.Remove(token);
            return product;
        }

        JsonNode codesOf(Account me)
        {
            return new JsonArray(redeemed.Where(r => r.user == me).Select(r => (JsonNode)new JsonObject
            {
                ["campaign_name"] = r.code.Campaign, ["code_type"] = r.code.Type, ["code_name"] = r.code.Code, ["code_action"] = r.code.Action, ["date_redeem"] = date(r.date)
            }).ToArray());
        }

        JsonNode redeem(Account me, string text)
        {
            PromoCodeRecord code = Codes.FirstOrDefault(c => string.Equals(c.Code, text, StringComparison.OrdinalIgnoreCase));
            if (code == null) throw new ApiError(404, "unknown code");
            if (redeemed.Exists(r => r.code == code && (r.user == me || code.Type == 0))) throw new ApiError(409, "code already redeemed");
            redeemed.Add((code, me, DateTime.Now));
            me.Hands += int.Parse(code.Action.Substring("hands:".Length));
            return ok("code redeemed");
        }

        JsonNode buyHands(Account me, string token)
        {
            string product = paidProduct(token);
            if (!HandPacks.ContainsKey(product)) throw new ApiError(404, "unknown product " + product);
            me.Hands += HandPacks[product];
            return ok("purchase done");
        }

        /// <summary>A paid lesson by its paid token; a free one (no store code) needs no payment.</summary>
        JsonNode buyLesson(Account me, string token, string product)
        {
            product = token == null && product == "" ? product : paidProduct(token);
            LessonRecord lesson = Lessons.FirstOrDefault(l => l.StoreCode == product);
            if (lesson == null) throw new ApiError(404, "unknown product " + product);
            me.Lessons.Add(lesson.Id);
            return ok("lesson bought");
        }

        static JsonObject assetJson(LessonRecord l)
        {
            return new JsonObject
            {
                ["id_assetbundle"] = l.Asset, ["name"] = "lesson" + l.Id, ["version"] = 1, ["language"] = l.Langs[0], ["os"] = l.Os[0],
                ["path"] = "assetbundles/lesson" + l.Id, ["description"] = "Lesson " + l.Id + " scenes"
            };
        }

        /// <summary>
        /// The file of a lesson's asset bundle, at the bundle's path: the lesson file shipped in
        /// 006_ZentaRa/StreamingAssets/lessons, the free lesson's for every lesson.
        /// </summary>
        static string lessonBundle(string path)
        {
            if (!Lessons.Any(l => "/assetbundles/lesson" + l.Id == path)) throw new ApiError(404, "unknown asset bundle " + path);
            return System.IO.File.ReadAllText(System.IO.Path.Combine(AppContext.BaseDirectory, "lessons", "lesson10.txt"));
        }

        static JsonNode assetBundles() { return new JsonArray(Lessons.Select(l => (JsonNode)assetJson(l)).ToArray()); }

        /// <summary>Professors with their lessons in this language and for this store ("none" or no value: any).</summary>
        JsonNode catalogue(Account me, string lang, string os)
        {
            lang = lang?.ToLower();
            bool anyLang = lang == null || lang == Lang.none.ToString() || lang == Lang.def.ToString(), anyOs = os == null || os == Store.none.ToString();
            JsonArray list = new JsonArray();
            foreach (string[] p in Professors)
            {
                LessonRecord[] lessons = Lessons.Where(l => l.Professor == int.Parse(p[0]) && (anyLang || l.Langs.Contains(lang)) && (anyOs || l.Os.Contains(os))).ToArray();
                if (lessons.Length == 0) continue;
                list.Add(new JsonObject
                {
                    ["status"] = 1, ["id_professor"] = int.Parse(p[0]), ["name"] = new JsonObject { ["default"] = p[1] },
                    ["description"] = new JsonObject { ["default"] = p[2], ["es"] = p[3] },
                    ["lessons"] = new JsonArray(lessons.Select(l => (JsonNode)new JsonObject
                    {
                        ["status"] = 1, ["id_lesson"] = l.Id, ["id_professor"] = l.Professor, ["duration"] = l.Duration,
                        ["buyed"] = l.StoreCode == "" || me.Lessons.Contains(l.Id), ["storecode"] = l.StoreCode,
                        ["level"] = l.Level.ToString(), ["system"] = l.System.ToString(), ["assetbundles"] = new JsonArray(assetJson(l)),
                        ["available_os"] = new JsonArray(l.Os.Select(o => (JsonNode)o).ToArray()), ["available_langs"] = new JsonArray(l.Langs.Select(x => (JsonNode)x).ToArray())
                    }).ToArray())
                });
            }
            return list;
        }
    }
}
