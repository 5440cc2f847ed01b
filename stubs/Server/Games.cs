// Stand-in for the game's server (not rebuilt): games (league, mini, blitz, master), their deals
// dealt with the model's Deck and sent encrypted to the game's key, results scored with
// PointsCalculator, and the rankings and histories computed from them.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text.Json.Nodes;
using ZentaRa.Bidding.ExtendedModel;
using ZentaRa.Model;
using ZentaRa.Utilities;

namespace ZentaRa.Server
{
    class Game
    {
        public int Id;
        public GameType Type;
        public int LeagueType;
        public DateTime Start;
        public DateTime? End;
        public List<DealRecord> Deals = new List<DealRecord>();
        public List<Account> Players = new List<Account>();
        public Dictionary<Account, DateTime> Joined = new Dictionary<Account, DateTime>();
    }

    class DealRecord
    {
        public int Id, Order;
        public Game Game;
        public string Pbn;
        public Position Dealer;
        public Vulnerability Vul;
        public HashSet<int> Given = new HashSet<int>();
        public Dictionary<int, ResultRecord> Results = new Dictionary<int, ResultRecord>();
    }

    class ResultRecord
    {
        public string Contract;
        public Position Declarer;
        public int Tricks, Score;
        public JsonArray Auction, Play;
        /// <summary>The score seen from North-South, the side the player sits on.</summary>
        public int NS { get { return Declarer == Position.N || Declarer == Position.S ? Score : -Score; } }
    }

    public partial class GameServer
    {
        static readonly Dictionary<GameType, int> DealsPerGame = new Dictionary<GameType, int>
            { { GameType.League, 8 }, { GameType.Mini, 8 }, { GameType.Blitz, 4 }, { GameType.Master, 3 }, { GameType.None, 0 } };
        // Board vulnerability in the usual 16-board cycle.
        static readonly Vulnerability[] BoardVul = { Vulnerability.EW, Vulnerability.None, Vulnerability.NS, Vulnerability.EW, Vulnerability.All, Vulnerability.NS,
            Vulnerability.EW, Vulnerability.All, Vulnerability.None, Vulnerability.EW, Vulnerability.All, Vulnerability.None, Vulnerability.NS, Vulnerability.All,
            Vulnerability.None, Vulnerability.NS };
        static readonly Position[] BoardDealer = { Position.W, Position.N, Position.E, Position.S };
        readonly List<Game> games = new List<Game>();
        readonly List<DealRecord> deals = new List<DealRecord>();

        /// <summary>The deal as dealt (PBN), for a test to compare with what the client decrypts.</summary>
        public string DealtPbn(int idDeal) { lock (gate) return deal(idDeal).Pbn; }

        /// <summary>The hands (PBN) a test has dealt next, in place of the shuffled deck's.</summary>
        public string NextDeal;

        Game game(int id)
        {
            Game g = games.Find(x => x.Id == id);
            if (g == null) throw new ApiError(404, "unknown game");
            return g;
        }

        DealRecord deal(int id)
        {
            DealRecord d = deals.Find(x => x.Id == id);
            if (d == null) throw new ApiError(404, "unknown deal");
            return d;
        }

        Game newGame(GameType type, int leagueType)
        {
            Game g = new Game { Id = newId(), Type = type, LeagueType = leagueType, Start = DateTime.Now };
            if (type == GameType.League || type == GameType.Mini) g.End = g.Start.AddDays(7);
            for (int order = 1; order <= DealsPerGame[type]; order++)
                g.Deals.Add(newDeal(g, order));
            games.Add(g);
            return g;
        }

        DealRecord newDeal(Game g, int order)
        {
            Dictionary<Position, List<Card>> hands = NextDeal != null ? Utils.PBNtoDictionary(NextDeal) : (g.Type == GameType.Mini ? new Deck(PractiseMode.mini) : new Deck()).dealCards();
            NextDeal = null;
            foreach (List<Card> hand in hands.Values)
                hand.Sort((a, b) => a.Value.CompareTo(b.Value));
            DealRecord d = new DealRecord { Id = newId(), Order = order, Game = g, Dealer = BoardDealer[order % 4], Vul = BoardVul[order % 16] };
            d.Pbn = Utils.DictionaryToPBN(hands, d.Dealer);
            deals.Add(d);
            return d;
        }

        void spendHands(Account me, int count)
        {
            if (me.Hands < count) throw new ApiError(402, "not enough hands");
            me.Hands -= count;
        }

        /// <summary>The open league (or mini league) of the player's league type, opened when there is none.</summary>
        Game currentLeague(Account me, GameType type)
        {
            return games.Find(g => g.Type == type && g.LeagueType == me.LeagueType && g.End > DateTime.Now) ?? newGame(type, me.LeagueType);
        }

        JsonNode join(Account me, Game g)
        {
            if (g.Type != GameType.League && g.Type != GameType.Mini || g.End <= DateTime.Now) throw new ApiError(400, "this game cannot be joined");
            if (!g.Players.Contains(me))
            {
                g.Players.Add(me);
                g.Joined[me] = DateTime.Now;
            }
            return ok("joined");
        }

        void addPlayer(Game g, Account me)
        {
            g.Players.Add(me);
            g.Joined[me] = DateTime.Now;
            foreach (DealRecord d in g.Deals)
                d.Given.Add(me.Id);
        }

        /// <summary>A blitz is the player's own; a master pairs the player with one waiting for an opponent.</summary>
        JsonNode createGame(Account me, int type)
        {
            Game g;
            switch ((GameType)type)
            {
                case GameType.Blitz:
                    spendHands(me, DealsPerGame[GameType.Blitz]);
                    g = newGame(GameType.Blitz, me.LeagueType);
                    addPlayer(g, me);
                    break;
                case GameType.Master:
                    spendHands(me, DealsPerGame[GameType.Master]);
                    g = games.Find(x => x.Type == GameType.Master && x.Players.Count == 1 && !x.Players.Contains(me));
                    if (g == null)
                        g = newGame(GameType.Master, me.LeagueType);
                    addPlayer(g, me);
                    break;
                case GameType.League:
                case GameType.Mini:
                    g = currentLeague(me, (GameType)type);
                    join(me, g);
                    break;
                default:
                    throw new ApiError(400, "game type not valid");
            }
            return new JsonObject { ["id_game"] = g.Id };
        }

        JsonNode getGame(Account me, Request q)
        {
            if (q.Has("leagues") || q.Has("minibridge"))
            {
                Game g = currentLeague(me, q.Has("leagues") ? GameType.League : GameType.Mini);
                return new JsonArray(new JsonObject { ["id_game"] = g.Id, ["join"] = g.Players.Contains(me) });
            }
            if (q.Has("id"))
                return new JsonArray(new JsonObject { ["score"] = gameScore(game(q.Int("id")), me) });
            GameType type = (GameType)q.Int("type");
            List<Game> played = games.Where(g => g.Type == type && g.Players.Contains(me)).OrderBy(g => g.Joined[me]).ToList();
            if (type == GameType.Master)
                return new JsonArray(played.Where(g => g.Players.Count == 2).Select(g => (JsonNode)new JsonObject
                {
                    ["id_game"] = g.Id, ["diffmasterpoints"] = g.End == null ? "" : masterDiff(g, me).ToString(), ["date"] = date(g.Joined[me]),
                    ["start_date"] = date(g.Start), ["end_date"] = g.End == null ? "" : date(g.End.Value), ["enemy"] = userJson(g.Players.First(p => p != me), me)
                }).ToArray());
            return new JsonArray(played.Select(g => (JsonNode)new JsonObject
            {
                ["id_game"] = g.Id, ["score"] = gameScore(g, me), ["date"] = date(g.Joined[me]), ["start_date"] = date(g.Start),
                ["end_date"] = g.End == null ? "" : date(g.End.Value)
            }).ToArray());
        }

        /// <summary>League and mini: the average match-point percentage; blitz: the total; "" while there is none.</summary>
        string gameScore(Game g, Account me)
        {
            List<DealRecord> mine = g.Deals.Where(d => d.Results.ContainsKey(me.Id)).ToList();
            if (g.Type == GameType.League || g.Type == GameType.Mini)
                return mine.Count == 0 ? "" : ((int)Math.Round(mine.Average(d => percentage(d, me.Id)))).ToString();
            return mine.Count < g.Deals.Count ? "" : blitzScore(g, me).ToString();
        }

        static int blitzScore(Game g, Account me) { return g.Deals.Sum(d => d.Results.TryGetValue(me.Id, out ResultRecord r) ? r.NS : 0); }

        /// <summary>IMPs won against the opponent over the deals both have played.</summary>
        static int masterDiff(Game g, Account me)
        {
            Account enemy = g.Players.FirstOrDefault(p => p != me);
            return enemy == null ? 0 : g.Deals.Where(d => d.Results.ContainsKey(me.Id) && d.Results.ContainsKey(enemy.Id))
                .Sum(d => PointsCalculator.calculateIMP(d.Results[me.Id].NS, d.Results[enemy.Id].NS));
        }

        /// <summary>Match points: the share of the other results on the deal that this one beats, ties half.</summary>
        static double percentage(DealRecord d, int idUser)
        {
            int mine = d.Results[idUser].NS;
            List<int> others = d.Results.Where(r => r.Key != idUser).Select(r => r.Value.NS).ToList();
            return others.Count == 0 ? 50.0 : Math.Round(others.Sum(o => mine > o ? 1.0 : mine == o ? 0.5 : 0) * 100 / others.Count, 2);
        }

        static bool canSee(Account me, DealRecord d)
        {
            return d.Game.Players.Contains(me) && d.Given.Contains(me.Id);
        }

        JsonNode getDeal(Account me, Request q)
        {
            if (q.Has("number"))
            {
                Game practice = newGame(GameType.None, me.LeagueType);
                for (int order = 1; order <= q.Int("number"); order++)
                    practice.Deals.Add(newDeal(practice, order));
                addPlayer(practice, me);
                return new JsonArray(practice.Deals.Select(d => (JsonNode)dealJson(d, me, true)).ToArray());
            }
            if (q.Has("id"))
            {
                DealRecord d = deal(q.Int("id"));
                Account player = q.Has("id_user") ? account(q.Int("id_user")) : me;
                if (!canSee(me, d) || !canSee(player, d)) throw new ApiError(403, "deal not assigned to this user");
                return new JsonArray(dealJson(d, player, q["encrypted"] != "0"));
            }
            Game g = game(q.Int("id_game"));
            if (!g.Players.Contains(me)) throw new ApiError(403, "join the game first");
            if (q.Has("id_user"))
            {
                Account player = account(q.Int("id_user"));
                return new JsonArray(g.Deals.Where(d => canSee(player, d)).Select(d => (JsonNode)dealJson(d, player, true)).ToArray());
            }
            if (!q.Has("onlynew"))
                return new JsonArray(g.Deals.Where(d => canSee(me, d)).Select(d => (JsonNode)dealJson(d, me, true)).ToArray());
            // The deals given and not played yet; with "more", the next deal of the game is given.
            List<DealRecord> waiting = g.Deals.Where(d => d.Given.Contains(me.Id) && !d.Results.ContainsKey(me.Id)).ToList();
            if (q.Has("more") && waiting.Count == 0)
            {
                DealRecord next = g.Deals.FirstOrDefault(d => !d.Given.Contains(me.Id));
                if (next == null) throw new ApiError(404, "no more deals in this game");
                spendHands(me, 1);
                next.Given.Add(me.Id);
                waiting.Add(next);
            }
            return new JsonArray(waiting.Select(d => (JsonNode)dealJson(d, me, true)).ToArray());
        }

        JsonObject dealJson(DealRecord d, Account player, bool encrypted)
        {
            JsonObject json = new JsonObject
            {
                ["id"] = d.Id, ["id_game"] = d.Game.Id, ["order"] = d.Order, ["deal"] = encrypted ? encrypt(d.Pbn) : d.Pbn,
                ["vulnerable"] = d.Vul.ToString(), ["dealer"] = d.Dealer.ToString(), ["result"] = -1, ["score"] = -1, ["discarted"] = false
            };
            if (d.Results.TryGetValue(player.Id, out ResultRecord r))
            {
                json["result"] = r.Tricks;
                json["score"] = r.Score;
                json["contract"] = r.Contract;
                json["declarer"] = r.Declarer.ToString();
                json["auction"] = r.Auction.DeepClone();
                json["play"] = r.Play.DeepClone();
                Account enemy = d.Game.Type == GameType.Master ? d.Game.Players.FirstOrDefault(p => p != player) : null;
                if (enemy != null && d.Results.ContainsKey(enemy.Id))
                    json["diffmasterpoints"] = PointsCalculator.calculateIMP(r.NS, d.Results[enemy.Id].NS);
            }
            int position = 0;
            json["mp"] = new JsonArray(d.Results.OrderByDescending(x => percentage(d, x.Key)).Select(x => (JsonNode)new JsonObject
            {
                [(++position).ToString()] = new JsonObject
                {
                    ["id_user"] = x.Key, ["user_name"] = account(x.Key).Nickname, ["user_avatar"] = account(x.Key).AvatarId, ["contract"] = x.Value.Contract,
                    ["declarer"] = x.Value.Declarer.ToString(), ["result"] = x.Value.Tricks, ["score"] = x.Value.Score,
                    ["percentage"] = percentage(d, x.Key), ["user_masterpoints"] = account(x.Key).MasterPoints
                }
            }).ToArray());
            return json;
        }

        /// <summary>
        /// Stores a finished deal sent encrypted to the server's key (JsonParser.composeResult
        /// shape with "deal_id"), scored here with PointsCalculator from the contract, the
        /// declarer, the tricks made and the board's vulnerability. An unfinished deal (with "id"
        /// instead) is only acknowledged.
        /// </summary>
        JsonNode saveResult(Account me, string dealData)
        {
            if (dealData == null) throw new ApiError(400, "deal_data is missing");
            JsonObject json = (JsonObject)JsonNode.Parse(decrypt(dealData));
            if (json["deal_id"] == null) return ok("progress noted");
            DealRecord d = deal((int)json["deal_id"]);
            if (!canSee(me, d)) throw new ApiError(403, "deal not assigned to this user");
            if (d.Results.ContainsKey(me.Id)) throw new ApiError(409, "deal already played");
            int tricks = (int)json["result"];
            if (tricks < 0 || tricks > 13) throw new ApiError(400, "result not valid");
            ResultRecord r = new ResultRecord
            {
                Contract = (string)json["contract"], Declarer = Enum.Parse<Position>((string)json["declarer"]), Tricks = tricks,
                Auction = (JsonArray)json["auction_string"].DeepClone(), Play = (JsonArray)json["play_string"].DeepClone()
            };
            r.Score = PointsCalculator.calculateScore(new Contract(r.Contract), d.Vul, r.Declarer, tricks);
            d.Results[me.Id] = r;
            me.BP += 100;
            Game g = d.Game;
            if (g.Type == GameType.Blitz && g.Deals.All(x => x.Results.ContainsKey(me.Id)))
                g.End = DateTime.Now;
            if (g.Type == GameType.Master && g.Players.Count == 2 && g.Deals.All(x => x.Results.Count == 2))
            {
                g.End = DateTime.Now;
                foreach (Account p in g.Players)
                    p.MasterPoints = Math.Max(0, p.MasterPoints + masterDiff(g, p));
            }
            return ok("result saved");
        }

        JsonObject rankEntry(Account a, Account me)
        {
            return new JsonObject { ["id_user"] = a.Id, ["user_name"] = a.Nickname, ["avatar_id"] = a.AvatarId, ["following"] = me.Following.Contains(a.Id) };
        }

        static JsonArray positions(IEnumerable<JsonObject> entries)
        {
            int position = 0;
            return new JsonArray(entries.Select(e => (JsonNode)new JsonObject { [(++position).ToString()] = e }).ToArray());
        }

        /// <summary>
        /// The players of a league by average match-point percentage. mp_up is the percentage of
        /// the last player promoted (the top fifth), mp_down that of the first relegated.
        /// </summary>
        JsonNode leagueRanking(Account me, Game g)
        {
            List<(Account p, int count, double avg)> rows = leagueRows(g);
            JsonObject json = new JsonObject();
            json[g.End > DateTime.Now ? "open" : "closed"] = positions(rows.Select(x => leagueEntry(x, g, me)));
            if (rows.Count > 0)
            {
                int zone = Math.Max(1, rows.Count / 5);
                json["mp_up"] = rows[zone - 1].avg;
                json["mp_down"] = rows[rows.Count - zone].avg;
            }
            return json;
        }

        static List<(Account p, int count, double avg)> leagueRows(Game g)
        {
            return g.Players.Select(p =>
            {
                List<DealRecord> mine = g.Deals.Where(d => d.Results.ContainsKey(p.Id)).ToList();
                return (p, mine.Count, mine.Count == 0 ? 0 : Math.Round(mine.Average(d => percentage(d, p.Id)), 2));
            }).OrderByDescending(x => x.Item3).ToList();
        }

        JsonObject leagueEntry((Account p, int count, double avg) row, Game g, Account me)
        {
            JsonObject e = rankEntry(row.p, me);
            e["avgpercentage"] = row.avg;
            e["finished"] = row.count == g.Deals.Count;
            e["deals"] = row.count;
            e["user_masterpoints"] = row.p.MasterPoints;
            return e;
        }

        /// <summary>The player's place in each league and mini league played (BestLeague), keyed by game id.</summary>
        JsonObject bestLeagues(Account a)
        {
            JsonObject list = new JsonObject();
            foreach (Game g in games.Where(g => (g.Type == GameType.League || g.Type == GameType.Mini) && g.Players.Contains(a)))
            {
                List<(Account p, int count, double avg)> rows = leagueRows(g);
                int position = rows.FindIndex(x => x.p == a);
                if (rows[position].count == 0) continue;
                JsonObject e = leagueEntry(rows[position], g, a);
                e["league_type"] = g.LeagueType;
                e["position"] = position + 1;
                e["mini"] = g.Type == GameType.Mini;
                list[g.Id.ToString()] = e;
            }
            return list;
        }

        /// <summary>
        /// Blitz (type 2): each player's best finished blitz in the period; master (type 1): each
        /// player's IMPs won in the master games finished in the period. The period (daily, weekly,
        /// monthly, yearly, all) is the one holding the day given as dd/MM/yyyy.
        /// </summary>
        JsonNode ranking(Account me, int type, string range, string value)
        {
            if (!Enum.TryParse(range, out RankingType rankingType)) throw new ApiError(400, "range not valid");
            string[] parts = (value ?? "").Split('/', '.', '-');
            DateTime day;
            if (parts.Length != 3 || !DateTime.TryParseExact(parts[0].PadLeft(2, '0') + parts[1].PadLeft(2, '0') + parts[2], "ddMMyyyy", CultureInfo.InvariantCulture, DateTimeStyles.None, out day))
                throw new ApiError(400, "date not valid");
            DateTime from = rankingType == RankingType.daily ? day : rankingType == RankingType.weekly ? day.AddDays(-(((int)day.DayOfWeek + 6) % 7))
                : rankingType == RankingType.monthly ? new DateTime(day.Year, day.Month, 1) : rankingType == RankingType.yearly ? new DateTime(day.Year, 1, 1) : DateTime.MinValue;
            DateTime to = rankingType == RankingType.daily ? from.AddDays(1) : rankingType == RankingType.weekly ? from.AddDays(7)
                : rankingType == RankingType.monthly ? from.AddMonths(1) : rankingType == RankingType.yearly ? from.AddYears(1) : DateTime.MaxValue;
            List<Game> finished = games.Where(g => g.Type == (GameType)type && g.End >= from && g.End < to).ToList();
            if ((GameType)type == GameType.Blitz)
                return positions(accounts.Select(a => new { a, scores = finished.Where(g => g.Players.Contains(a)).Select(g => blitzScore(g, a)).ToList() })
                    .Where(x => x.scores.Count > 0).OrderByDescending(x => x.scores.Max()).Select(x =>
                    {
                        JsonObject e = rankEntry(x.a, me);
                        e["score"] = x.scores.Max();
                        e["master_points"] = x.a.MasterPoints;
                        return e;
                    }));
            if ((GameType)type != GameType.Master) throw new ApiError(400, "ranking type not valid");
            return positions(accounts.Select(a => new { a, games = finished.Where(g => g.Players.Contains(a)).ToList() })
                .Where(x => x.games.Count > 0).OrderByDescending(x => x.games.Sum(g => masterDiff(g, x.a))).Select(x =>
                {
                    JsonObject e = rankEntry(x.a, me);
                    e["master_points"] = x.games.Sum(g => masterDiff(g, x.a));
                    return e;
                }));
        }
    }
}
