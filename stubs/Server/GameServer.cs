// Stand-in for the game's server (not rebuilt): the HTTP side. It answers the calls of
// 005_ZentaRaClient/src/APIZentaRa.cs on 127.0.0.1, always with HTTP 200 and a JSON body (a
// lesson's asset bundle, fetched without a token, with its file); a refused call answers
// {"error": {"code": n, "description": text}}, whose text the client classifies
// (ServerException). All state is kept in memory.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Text;
using System.Text.Json.Nodes;
using System.Threading;

namespace ZentaRa.Server
{
    /// <summary>A refused call: its code and the description the client classifies.</summary>
    public class ApiError : Exception
    {
        public int Code;
        public ApiError(int code, string description) : base(description) { Code = code; }
    }

    /// <summary>One call: method, path, parameters (query string or multipart form) and headers.</summary>
    public class Request
    {
        public string Method, Path, Bearer, Basic;
        public Dictionary<string, string> Params = new Dictionary<string, string>();

        public Request(HttpListenerRequest r)
        {
            Method = r.HttpMethod;
            Path = r.Url.AbsolutePath.TrimEnd('/');
            foreach (string key in r.QueryString)
                if (key != null) Params[key] = r.QueryString[key];
            string auth = r.Headers["Authentication"];
            if (auth != null && auth.StartsWith("Bearer ")) Bearer = auth.Substring(7);
            auth = r.Headers["Authorization"];
            if (auth != null && auth.StartsWith("Basic ")) Basic = Encoding.UTF8.GetString(Convert.FromBase64String(auth.Substring(6)));
            if (!r.HasEntityBody) return;
            // The client writes each field as: --boundary, Content-Disposition with the name, a
            // blank line, the value, CRLF.
            string boundary = "--" + r.ContentType.Substring(r.ContentType.IndexOf("boundary=") + 9);
            string body = new StreamReader(r.InputStream, Encoding.UTF8).ReadToEnd();
            foreach (string part in body.Split(boundary))
            {
                int name = part.IndexOf("name=\"");
                if (name < 0) continue;
                int end = part.IndexOf('"', name + 6), value = part.IndexOf("\r\n\r\n", end) + 4;
                Params[part.Substring(name + 6, end - name - 6)] = part.Substring(value, part.Length - value - 2);
            }
        }

        public string this[string key] { get { string v; return Params.TryGetValue(key, out v) ? v : null; } }
        public bool Has(string key) { return Params.ContainsKey(key); }
        public int Int(string key)
        {
            int n;
            if (!int.TryParse(this[key], out n)) throw new ApiError(400, key + " is missing or not a number");
            return n;
        }
    }

    public partial class GameServer
    {
        readonly HttpListener listener = new HttpListener();
        readonly object gate = new object();
        int lastId = 100;

        public GameServer(int port)
        {
            listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
            loadKeys(System.IO.Path.Combine(AppContext.BaseDirectory, "keys"));
        }

        public void Start()
        {
            listener.Start();
            new Thread(() =>
            {
                while (listener.IsListening)
                {
                    try
                    {
                        HttpListenerContext context = listener.GetContext();
                        ThreadPool.QueueUserWorkItem(_ => answer(context));
                    }
                    catch (Exception) { }
                }
            }) { IsBackground = true }.Start();
        }

        public void Stop() { listener.Close(); stopMatches(); }

        int newId() { return ++lastId; }

        void answer(HttpListenerContext context)
        {
            string body, type = "application/json; charset=utf-8";
            try
            {
                Request request = new Request(context.Request);
                if (request.Method == "GET" && request.Path.StartsWith("/assetbundles/"))
                {
                    body = lessonBundle(request.Path);
                    type = "text/plain; charset=utf-8";
                }
                else
                    lock (gate) body = route(request).ToJsonString();
            }
            catch (ApiError e)
            {
                body = new JsonObject { ["error"] = new JsonObject { ["code"] = e.Code, ["description"] = e.Message } }.ToJsonString();
            }
            catch (Exception e)
            {
                // An unexpected failure answers its code alone: the server does not describe its
                // own faults to the game.
                Console.Error.WriteLine(e);
                body = new JsonObject { ["error"] = new JsonObject { ["code"] = 500 } }.ToJsonString();
            }
            byte[] bytes = Encoding.UTF8.GetBytes(body);
            try
            {
                context.Response.ContentType = type;
                context.Response.ContentLength64 = bytes.Length;
                context.Response.OutputStream.Write(bytes, 0, bytes.Length);
                context.Response.Close();
            }
            catch (Exception) { } // the caller has gone
        }

        static JsonObject ok(string message) { return new JsonObject { ["message"] = message }; }

        JsonNode route(Request q)
        {
            string call = q.Method + " " + q.Path;
            switch (call)
            {
                case "GET /auth": return q["grant_type"] == "refresh_token" ? refresh(q) : login(q);
                case "POST /auth": return q.Has("data") ? register(q) : externalLogin(q);
                case "PUT /auth": return remember(q);
            }
            Account me = authenticate(q.Bearer);
            switch (call)
            {
                case "GET /user": return q.Has("id") ? userJson(account(q.Int("id")), me) : userJson(me, me);
                case "PUT /user": return editUser(me, parseData(q));
                case "POST /user": return shared(me, q["share"] ?? q["fbfriends"]);
                case "GET ": return topPlayers(me, q.Int("limit"));
                case "GET /avatar": return avatarPoints();
                case "GET /settings": return new JsonObject { ["BidSystem"] = me.BidSystem, ["BidSystemPref"] = me.BidPrefs.DeepClone() };
                case "PUT /settings": return editSettings(me, parseData(q));
                case "POST /invitation": return invite(q["email"]);
                case "GET /followers": return q.Has("reverse") ? followers(me) : q.Has("suggest") ? suggestions(me) : followings(me);
                case "POST /followers": return q.Has("delete") ? unfollow(me, q.Int("delete")) : follow(me, q.Int("id_user"));
                case "GET /comments": return wall(me, deal(q.Int("id_deal")));
                case "POST /comments": return q.Has("delete") ? deleteComment(me, q.Int("delete")) : publish(me, deal(q.Int("id_deal")), q["comment"]);
                case "POST /reports": return report(me, q.Int("id_comment"));
                case "GET /notifications": return notificationsOf(me, q["unread"] == "true");
                case "PUT /notifications": return readNotification(me, q.Int("id"));
                case "GET /game": return getGame(me, q);
                case "POST /game": return createGame(me, q.Int("gametype"));
                case "PUT /game": return join(me, game(q.Int("id_game")));
                case "GET /deal": return getDeal(me, q);
                case "PUT /deal": return saveResult(me, q["deal_data"]);
                case "GET /ranking": return q.Has("league") ? leagueRanking(me, game(q.Int("league"))) : ranking(me, q.Int("type"), q["range"], q["value"]);
                case "GET /codes": return codesOf(me);
                case "POST /codes": return redeem(me, q["code"]);
                case "POST /hands": return buyHands(me, q["token"]);
                case "GET /lessons": return catalogue(me, q["lang"], q["os"]);
                case "POST /lessons": return buyLesson(me, q["token"], q["product"]);
                case "GET /assetbundles": return assetBundles();
            }
            throw new ApiError(404, "unknown call " + call);
        }

        static JsonObject parseData(Request q)
        {
            try
            {
                return (JsonObject)JsonNode.Parse(q["data"]);
            }
            catch (Exception)
            {
                throw new ApiError(400, "data is missing or not a JSON object");
            }
        }

        static string date(DateTime d) { return d.ToString("yyyy-MM-dd HH:mm:ss", System.Globalization.CultureInfo.InvariantCulture); }
    }
}
