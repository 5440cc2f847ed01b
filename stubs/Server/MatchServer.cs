// Stand-in for the game's Master match server (not rebuilt): the one-against-one matches of the
// Master mode, over the Unity stand-in's transport (stubs/Unity, NetworkTransport: a TCP socket,
// each message a frame of its length, 4 bytes little-endian, then its bytes). The client's frames
// hold its JSON-RPC-like message wrapped by UnetClient.sendToServer (BinaryFormatter,
// ZentaRa.jsonStringWithUserId: the sender's id and the JSON); the answers are UTF-8 JSON
// (stubs/UnityRPC/RPCParser.cs). It pairs two waiting players in a Master game of the game
// server, so the deals, the accounts, the results and the master points are the game server's.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using System.Text;
using System.Text.Json.Nodes;
using System.Threading;
using ZentaRa.Bidding.ExtendedModel;
using ZentaRa.Model;
using ZentaRa.Utilities;

namespace ZentaRa.Server
{
    /// <summary>What UnetClient wraps each message in (ZentaRa.jsonStringWithUserId), read back here.</summary>
    [Serializable]
    class WrappedMessage
    {
        public int userId;
        public string json;
    }

    class WrappedMessageBinder : SerializationBinder
    {
        public override Type BindToType(string assemblyName, string typeName)
        {
            if (typeName != "ZentaRa.jsonStringWithUserId") throw new SerializationException("unexpected type " + typeName);
            return typeof(WrappedMessage);
        }
    }

    /// <summary>A player's hand of a match while it is played: the calls, the declarer, the tricks.</summary>
    class MatchHand
    {
        public string Status = "notPlayed";
        public List<string> Bids = new List<string>();
        public Position Declarer;
        /// <summary>Each trick's cards by seat, from the opening leader's seat on.</summary>
        public List<string[]> Tricks = new List<string[]>();
    }

    class Match
    {
        public Game Game;
        public DateTime Ends;
        /// <summary>The minutes left last announced (timeNotification), 0 before any.</summary>
        public int Warned;
        public Dictionary<(int user, int deal), MatchHand> Hands = new Dictionary<(int, int), MatchHand>();
    }

    public partial class GameServer
    {
        /// <summary>Length in seconds of the matches paired from now on.</summary>
        public int MatchSeconds = 720;
        TcpListener matchListener;
        readonly List<Match> matches = new List<Match>();
        readonly List<Account> waiting = new List<Account>();
        readonly Dictionary<int, Stream> players = new Dictionary<int, Stream>();
        readonly List<TcpClient> connected = new List<TcpClient>();
        readonly List<(int user, string message)> outbox = new List<(int, string)>();

        /// <summary>Serves the matches on 127.0.0.1 at the port (a free one for 0); gives the port.</summary>
        public int StartMatches(int port)
        {
            matchListener = new TcpListener(IPAddress.Loopback, port);
            matchListener.Start();
            TcpListener listening = matchListener;
            new Thread(() =>
            {
                try
                {
                    while (true)
                    {
                        TcpClient client = listening.AcceptTcpClient();
                        lock (gate) connected.Add(client);
                        new Thread(() => serve(client)) { IsBackground = true }.Start();
                    }
                }
                catch (Exception) { } // stopped
            }) { IsBackground = true }.Start();
            new Thread(() =>
            {
                while (matchListener == listening)
                {
                    Thread.Sleep(100);
                    lock (gate) clock();
                }
            }) { IsBackground = true }.Start();
            return ((IPEndPoint)matchListener.LocalEndpoint).Port;
        }

        void stopMatches()
        {
            if (matchListener == null) return;
            matchListener.Stop();
            matchListener = null;
            lock (gate)
                foreach (TcpClient client in connected)
                    client.Close();
        }

        void serve(TcpClient client)
        {
            try
            {
                // Inside the try: a stop may close the client before this thread starts.
                Stream stream = client.GetStream();
                BinaryReader reader = new BinaryReader(stream);
                while (true)
                {
                    int size = reader.ReadInt32();
                    byte[] frame = reader.ReadBytes(size);
#pragma warning disable SYSLIB0011
                    WrappedMessage message = (WrappedMessage)new BinaryFormatter { Binder = new WrappedMessageBinder() }.Deserialize(new MemoryStream(frame));
#pragma warning restore SYSLIB0011
                    lock (gate)
                    {
                        players[message.userId] = stream;
                        received(stream, message.userId, (JsonObject)JsonNode.Parse(message.json));
                        flush();
                    }
                }
            }
            catch (Exception) { } // the player has gone
            client.Close();
            lock (gate) connected.Remove(client);
        }

        static void send(Stream to, string text)
        {
            byte[] bytes = Encoding.UTF8.GetBytes(text);
            try
            {
                to.Write(BitConverter.GetBytes(bytes.Length), 0, 4);
                to.Write(bytes, 0, bytes.Length);
            }
            catch (Exception) { } // the player has gone
        }

        /// <summary>A notification, sent after the answer to the message being handled.</summary>
        void tell(Account to, string method, JsonObject parameters)
        {
            outbox.Add((to.Id, new JsonObject { ["jsonrpc"] = "2.0", ["method"] = method, ["params"] = parameters }.ToJsonString()));
        }

        void flush()
        {
            foreach ((int user, string text) in outbox)
                if (players.TryGetValue(user, out Stream to)) send(to, text);
            outbox.Clear();
        }

        /// <summary>A request is answered with its response name as the id; a notification is not.</summary>
        void received(Stream from, int userId, JsonObject message)
        {
            string method = (string)message["method"], id = (string)message["id"];
            if (method == null) return; // an answer to a request of the server
            JsonObject answer = new JsonObject { ["jsonrpc"] = "2.0", ["id"] = id };
            try
            {
                answer["result"] = matchCall(account(userId), method, message["params"] as JsonObject ?? new JsonObject());
            }
            catch (ApiError e)
            {
                answer["error"] = new JsonObject { ["code"] = e.Code, ["message"] = e.Message };
            }
            catch (Exception e)
            {
                Console.Error.WriteLine(e);
                answer["error"] = new JsonObject { ["code"] = 500, ["message"] = "server error" };
            }
            if (id != null) send(from, answer.ToJsonString());
        }

        JsonNode matchCall(Account me, string method, JsonObject p)
        {
            switch (method)
            {
                case "getUserStatus": return userStatus(me);
                case "serverUnderMaintenance": return new JsonObject { ["maintenance"] = false };
                case "joinMM":
                    if (me.Hands < DealsPerGame[GameType.Master]) throw new ApiError(402, "not enough hands");
                    if (!waiting.Contains(me)) waiting.Add(me);
                    pair();
                    return ok("looking for an opponent");
                case "removeMM":
                    waiting.Remove(me);
                    return null;
                case "timeLeft":
                    Match running = matches.Find(m => m.Game.Id == (int)p["idGame"]);
                    return running == null ? 0 : Math.Max(0, (int)(running.Ends - DateTime.Now).TotalSeconds);
                case "notificationSend":
                    tell(enemy(match(p), me), "chatNotification", new JsonObject
                    {
                        ["chatMessage"] = p["chatMessage"]?.DeepClone(), ["idUser"] = me.Id, ["avatar_id"] = p["avatar_id"]?.DeepClone(),
                        ["masterpoints"] = p["masterpoints"]?.DeepClone(), ["name"] = p["name"]?.DeepClone(), ["surname"] = p["surname"]?.DeepClone()
                    });
                    return null;
            }
            Match m = match(p);
            DealRecord d = deal((int)p["idDeal"]);
            MatchHand h = hand(m, me, d);
            switch (method)
            {
                case "playBidCard":
                    h.Status = "bidding";
                    h.Bids.Add((bool)p["isSpecial"] ? (string)p["special"] : (string)p["value"] + (string)p["bidSuit"]);
                    return ok("bid played");
                case "setContract":
                    // The contract comes as the serializer writes a Contract (no public members); the
                    // calls received give it.
                    h.Declarer = (Position)(int)p["declarer"];
                    if (!new Contract(contractOf(h)).isPass()) h.Status = "cardPlay";
                    return ok("contract set");
                case "playedCard":
                    Position player = (Position)(int)p["player"];
                    int seat = ((int)player - (int)Utils.nextPlayer(h.Declarer) + 4) % 4;
                    if (h.Tricks.Count == 0 || h.Tricks.Last()[seat] != null) h.Tricks.Add(new string[4]);
                    h.Tricks.Last()[seat] = new Card(Enum.Parse<Suit>((string)p["suit"]), int.Parse((string)p["value"])).getPBNName();
                    return ok("card played");
                case "setScore":
                    if (d.Results.ContainsKey(me.Id)) throw new ApiError(409, "deal already played");
                    ResultRecord r = new ResultRecord
                    {
                        Contract = contractOf(h), Declarer = (Position)(int)p["declarer"], Tricks = (int)p["result"],
                        Auction = new JsonArray(h.Bids.Select(b => (JsonNode)b).ToArray()),
                        Play = new JsonArray(h.Tricks.Select(t => (JsonNode)string.Join(",", t.Select(c => c ?? ""))).ToArray())
                    };
                    r.Score = PointsCalculator.calculateScore(new Contract(r.Contract), d.Vul, r.Declarer, r.Tricks);
                    d.Results[me.Id] = r;
                    h.Status = "completed";
                    bool over = m.Game.Deals.All(x => x.Results.Count == 2);
                    foreach (Account to in m.Game.Players)
                        tell(to, "dealUploaded", new JsonObject
                        {
                            ["statusGame"] = over ? "finish" : "playing", ["idUser"] = me.Id, ["dealNumberPos"] = d.Order,
                            ["enemy"] = new JsonObject { ["idAvatar"] = me.AvatarId, ["name"] = me.Name, ["surname"] = me.Surname }
                        });
                    if (over) finish(m);
                    return ok("score set");
            }
            throw new ApiError(-32601, "method not found: " + method);
        }

        /// <summary>Two waiting players start a match: a Master game of the game server, its deals dealt now.</summary>
        void pair()
        {
            while (waiting.Count >= 2)
            {
                Account a = waiting[0], b = waiting[1];
                waiting.RemoveRange(0, 2);
                Game g = newGame(GameType.Master, a.LeagueType);
                foreach (Account p in new[] { a, b })
                {
                    spendHands(p, DealsPerGame[GameType.Master]);
                    addPlayer(g, p);
                }
                Match m = new Match { Game = g, Ends = DateTime.Now.AddSeconds(MatchSeconds) };
                matches.Add(m);
                foreach (Account p in g.Players)
                    tell(p, "startGame", new JsonObject
                    {
                        ["enemy"] = enemyJson(enemy(m, p)), ["idGame"] = g.Id, ["timeLeft"] = MatchSeconds,
                        ["deals"] = new JsonArray(g.Deals.Select(d => (JsonNode)matchDealJson(d)).ToArray())
                    });
            }
        }

        /// <summary>The match ends on its last hand or when its time is over: its master points are given.</summary>
        void finish(Match m)
        {
            matches.Remove(m);
            m.Game.End = DateTime.Now;
            foreach (Account p in m.Game.Players)
                p.MasterPoints = Math.Max(0, p.MasterPoints + masterDiff(m.Game, p));
        }

        /// <summary>Each tenth of a second: five and one minute left are announced, then the time is over.</summary>
        void clock()
        {
            foreach (Match m in matches.ToList())
            {
                double left = (m.Ends - DateTime.Now).TotalSeconds;
                int minutes = left <= 60 ? 1 : left <= 300 ? 5 : 0;
                if (left <= 0)
                {
                    finish(m);
                    foreach (Account p in m.Game.Players)
                        tell(p, "timerOver", new JsonObject());
                }
                else if (minutes != 0 && minutes != m.Warned)
                {
                    m.Warned = minutes;
                    foreach (Account p in m.Game.Players)
                        tell(p, "timeNotification", new JsonObject { ["timeLeft"] = minutes });
                }
            }
            flush();
        }

        Match match(JsonObject p)
        {
            Match m = matches.Find(x => x.Game.Id == (int)p["idGame"]);
            if (m == null) throw new ApiError(404, "no match running");
            return m;
        }

        static Account enemy(Match m, Account me) { return m.Game.Players.First(p => p != me); }

        static MatchHand hand(Match m, Account player, DealRecord d)
        {
            if (!m.Hands.TryGetValue((player.Id, d.Id), out MatchHand h))
                m.Hands[(player.Id, d.Id)] = h = new MatchHand();
            return h;
        }

        /// <summary>The last bid of the calls, doubled or redoubled after it; PASS when there is none.</summary>
        static string contractOf(MatchHand h)
        {
            int last = h.Bids.FindLastIndex(b => b != "PASS" && b != "X" && b != "XX");
            if (last < 0) return "PASS";
            string doubled = h.Bids.Skip(last + 1).LastOrDefault(b => b != "PASS");
            return h.Bids[last] + doubled;
        }

        static JsonObject enemyJson(Account a)
        {
            return new JsonObject { ["idUser"] = a.Id, ["name"] = a.Name, ["surname"] = a.Surname, ["idAvatar"] = a.AvatarId, ["masterPoints"] = a.MasterPoints };
        }

        static JsonObject matchDealJson(DealRecord d)
        {
            return new JsonObject { ["currentPosDeal"] = d.Order, ["idDeal"] = d.Id, ["pbn"] = d.Pbn, ["dealer"] = d.Dealer.ToString(), ["vulnerability"] = d.Vul.ToString() };
        }

        /// <summary>A player's hand of a deal: its status and, once completed, its result.</summary>
        JsonObject handJson(Match m, Account player, DealRecord d)
        {
            JsonObject json = new JsonObject { ["status"] = hand(m, player, d).Status };
            if (d.Results.TryGetValue(player.Id, out ResultRecord r))
            {
                json["contract"] = r.Contract;
                json["bidding"] = r.Auction.DeepClone();
                json["declarer"] = r.Declarer.ToString();
                json["cardplay"] = r.Play.DeepClone();
                json["result"] = r.Tricks;
                json["score"] = r.Score;
            }
            return json;
        }

        /// <summary>"nothing" outside a match; in one, both players' hands and the one to play now.</summary>
        JsonObject userStatus(Account me)
        {
            Match m = matches.Find(x => x.Game.Players.Contains(me));
            if (m == null) return new JsonObject { ["status"] = "nothing" };
            Account other = enemy(m, me);
            JsonObject json = new JsonObject
            {
                ["status"] = "inGame", ["user"] = new JsonObject { ["masterPoints"] = me.MasterPoints }, ["enemy"] = enemyJson(other), ["idGame"] = m.Game.Id,
                ["timeLeft"] = Math.Max(0, (int)(m.Ends - DateTime.Now).TotalSeconds), ["gameStatus"] = "waiting",
                ["dealsData"] = new JsonArray(m.Game.Deals.Select(d =>
                {
                    JsonObject deal = matchDealJson(d);
                    deal["resultPlayers"] = new JsonObject { [me.Id.ToString()] = handJson(m, me, d), [other.Id.ToString()] = handJson(m, other, d) };
                    return (JsonNode)deal;
                }).ToArray())
            };
            DealRecord current = m.Game.Deals.FirstOrDefault(d => hand(m, me, d).Status != "completed");
            if (current != null)
            {
                MatchHand h = hand(m, me, current);
                json["gameStatus"] = "playing";
                json["currentDeal"] = new JsonObject
                {
                    ["idDeal"] = current.Id, ["status"] = h.Status == "cardPlay" ? "cardPlay" : "bidding", ["bidding"] = new JsonArray(h.Bids.Select(b => (JsonNode)b).ToArray()),
                    ["contract"] = contractOf(h), ["declarer"] = h.Declarer.ToString(),
                    ["cardplay"] = new JsonArray(h.Tricks.Select(t => (JsonNode)string.Join(",", t.Select(c => c ?? ""))).ToArray())
                };
            }
            return json;
        }
    }
}
