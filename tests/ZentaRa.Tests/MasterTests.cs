using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Sockets;
using System.Runtime.Serialization.Formatters.Binary;
using System.Text;
using FenroTor.Localization;
using Newtonsoft.Json.Linq;
using UnityEngine;
using UnityEngine.Headless;
using Xunit;
using ZentaRa.Bidding.ExtendedModel;
using ZentaRa.Client;
using ZentaRa.ConnectionManager;
using ZentaRa.Model;
using ZentaRa.Server;
using ZentaRa.UNET;
using ZentaRa.Utilities;

namespace ZentaRa.Tests
{
    /// <summary>
    /// A Master match as the game plays it: Ann through the client's own classes (mmConnection,
    /// UnetManager and UnetClient, the mm* connections) in the Unity stand-in's frames, Bob as a
    /// plain socket, both over the stand-in transport to the stand-in match server on a free port.
    /// </summary>
    [Collection("Game server")]
    public class MasterTests : IDisposable
    {
        readonly string output = Directory.CreateTempSubdirectory("zentara").FullName;
        readonly GameServer server;
        readonly Lobby lobby = new Lobby();
        readonly Opponent bob;
        readonly int ann;
        mmConnection connection;

        public MasterTests()
        {
            server = ServerJobsTests.StartServer(output);
            Host.Reset();
            Host.PersistentDataPath = output;
            new GameObject("LocalizationManager").AddComponent<LocalizationManager>();
            new GameObject("DataStorage").AddComponent<DataStorage>();
            new GameObject("ConnectionManagerServer").AddComponent<ConnectionManagerServer>();
            Host.Frame();
            foreach (string nickname in new[] { "ann", "bob" })
                Assert.Equal(200, User.createUser(nickname + "@example.com", "secret1", nickname, "Name", "Surname").Code);
            User user = new User();
            user.LoginAsync("bob", "secret1", "test");
            bob = new Opponent(user.getInfo().UserID);
            bool done = false;
            ConnectionHelper<UserHelper>.Instance.LogIn("ann", "secret1", false, () => done = true, e => done = true);
            Assert.True(Host.RunUntil(() => done && UnetManager.Instance.isConnected));
            ann = ConnectionHelper<UserHelper>.Instance.userInfo.UserID;
        }

        public void Dispose()
        {
            bob.Dispose();
            UnetManager.Instance.Disconnect();
            if (DataStorage.IsLoggedIn) ConnectionHelper<UserHelper>.Instance.LogOut();
            server.Stop();
            Host.Reset();
            Directory.Delete(output, true);
        }

        /// <summary>The lobby (MasterLobbyLogic), as mmConnection and mmApiConnection tell it.</summary>
        class Lobby : ImmConnectionCallback
        {
            public bool Looking;
            public int Enemy, MatchPoints;
            public IList<DealMM> UserDeals;
            public void onStartLookingMM() { Looking = true; }
            public void onEndLookingMM(int idEnemy, string nameEnemy, int idAvatarEnemy, int masterPointsEnemy, int timeLeft) { Enemy = idEnemy; }
            public void onErrorLookingMM(Exception e) { throw e; }
            public void setDataGame(int masterPoints, int idEnemy, string nameEnemy, int idAvatarEnemy, int masterPointsEnemy, int timeLeft,
                int matchPoints, IList<DealMM> userDeals, IList<DealMM> enemyDeals)
            {
                MatchPoints = matchPoints;
                UserDeals = userDeals;
            }
        }

        /// <summary>The other player: a socket sending frames as UnetClient wraps them and reading the server's.</summary>
        class Opponent : IDisposable
        {
            readonly TcpClient tcp = new TcpClient();
            public readonly int Id;

            public Opponent(int id)
            {
                Id = id;
                string[] address = UnetClient.MatchServer.Split(':');
                tcp.Connect(address[0], int.Parse(address[1]));
                tcp.ReceiveTimeout = 10000;
            }

            public void Send(string method, string responseName, object parameters)
            {
                JObject message = new JObject { ["jsonrpc"] = "2.0", ["method"] = method, ["params"] = JObject.FromObject(parameters) };
                if (responseName != null) message["id"] = responseName;
                MemoryStream frame = new MemoryStream();
#pragma warning disable SYSLIB0011
                new BinaryFormatter().Serialize(frame, new jsonStringWithUserId { userId = Id, json = message.ToString() });
#pragma warning restore SYSLIB0011
                BinaryWriter writer = new BinaryWriter(tcp.GetStream());
                writer.Write((int)frame.Length);
                writer.Write(frame.ToArray());
            }

            /// <summary>The params of the next notification of that name; other messages are skipped.</summary>
            public JObject Next(string method)
            {
                BinaryReader reader = new BinaryReader(tcp.GetStream());
                while (true)
                {
                    JObject message = JObject.Parse(Encoding.UTF8.GetString(reader.ReadBytes(reader.ReadInt32())));
                    if ((string)message["method"] == method) return (JObject)message["params"];
                }
            }

            /// <summary>Bids 3NT from South and sends the score of the tricks (no cards).</summary>
            public void Plays(int idGame, int idDeal, Vulnerability vul, int tricks)
            {
                Send("playBidCard", "resultPlayBidCard", new { idGame, idDeal, idUser = Id, isSpecial = false, bidSuit = "NT", value = "3" });
                for (int i = 0; i < 3; i++)
                    Send("playBidCard", "resultPlayBidCard", new { idGame, idDeal, idUser = Id, isSpecial = true, special = "PASS" });
                Send("setContract", "setContractResult", new { idGame, idDeal, idUser = Id, contract = new { }, declarer = (int)Position.S });
                Send("setScore", "setScoreResult", new { idGame, idDeal, idUser = Id, result = tricks, declarer = (int)Position.S,
                    score = PointsCalculator.calculateScore(new Contract("3NT"), vul, Position.S, tricks) });
            }

            public void Dispose() { tcp.Close(); }
        }

        /// <summary>Ann looks for a match from the lobby, then Bob joins: the startGame Bob is sent.</summary>
        JObject pair()
        {
            mmHelper.Instance.dataConnection = DataConnection.UNET;
            connection = new mmConnection(lobby);
            connection.checkMMStatus();
            Assert.True(Host.RunUntil(() => lobby.Looking));
            bob.Send("joinMM", "joinMMResult", new { idUser = bob.Id });
            JObject start = bob.Next("startGame");
            Assert.True(Host.RunUntil(() => lobby.Enemy != 0));
            return start;
        }

        /// <summary>Ann bids 3NT from South and plays the deal set up for her, seat by seat, then sends her score.</summary>
        static void annPlays(int tricks)
        {
            Deal deal = DataStorage.gameDataSession.DealToPlay;
            mmBiddingConnection bidding = new mmBiddingConnection();
            foreach (string call in new[] { "3NT", "PASS", "PASS", "PASS" })
                bidding.sendBidcard(new BidCard(call));
            bidding.sendContract(new Contract("3NT"), Position.S);
            mmCardplayConnection play = new mmCardplayConnection();
            Dictionary<Position, List<Card>> hands = deal.getHand();
            for (int trick = 0; trick < 13; trick++)
            {
                Position seat = Utils.nextPlayer(Position.S);
                for (int i = 0; i < 4; i++, seat = Utils.nextPlayer(seat))
                    play.sendPlayedCard(seat, hands[seat][trick]);
            }
            play.sendScore(Position.S, tricks, PointsCalculator.calculateScore(new Contract("3NT"), deal.getVulnerability(), Position.S, tricks));
        }

        /// <summary>The lobby's status check: it sets up the next hand to play.</summary>
        IList<DealMM> status()
        {
            lobby.UserDeals = null;
            connection.checkMMStatus();
            Assert.True(Host.RunUntil(() => lobby.UserDeals != null));
            return lobby.UserDeals;
        }

        static NotificationsMasterManager chat()
        {
            new GameObject("ResolutionManager").AddComponent<ResolutionManager>();
            NotificationsMasterManager chat = new GameObject("NotificationsMasterManager").AddComponent<NotificationsMasterManager>();
            Host.Frame();
            return chat;
        }

        // Two players looking for a match are paired: each is sent startGame with the other and
        // the match's deals, and the client sets up the first deal as dealt.
        [Fact]
        public void PairingStartsTheGame()
        {
            JObject start = pair();
            Assert.Equal(bob.Id, lobby.Enemy);
            Assert.Equal(ann, (int)start["enemy"]["idUser"]);
            Assert.Equal((int)start["idGame"], mmHelper.Instance.idGame);
            Assert.Equal(3, ((JArray)start["deals"]).Count);
            int idDeal = (int)start["deals"][0]["idDeal"];
            Assert.Equal(idDeal, mmHelper.Instance.idDeal);
            Assert.Equal(server.DealtPbn(idDeal), DataStorage.gameDataSession.DealToPlay.getPBN());
        }

        // A hand bid and played through the client is scored by the server, the opponent is told,
        // and the lobby's next check shows it completed and sets up the next hand.
        [Fact]
        public void HandBidAndPlayedIsScored()
        {
            JObject start = pair();
            Vulnerability vul = DataStorage.gameDataSession.DealToPlay.getVulnerability();
            annPlays(9);
            JObject uploaded = bob.Next("dealUploaded");
            Assert.Equal(ann, (int)uploaded["idUser"]);
            Assert.Equal(1, (int)uploaded["dealNumberPos"]);

            DealMM first = status()[0];
            Assert.Equal(DealMMStatus.completed, first.status);
            Assert.Equal(9, first.deal.getResult());
            Assert.Equal(PointsCalculator.calculateScore(new Contract("3NT"), vul, Position.S, 9), first.deal.getScore());
            Assert.Equal(13, first.deal.getPlay().Count);
            Assert.Equal((int)start["deals"][1]["idDeal"], mmHelper.Instance.idDeal);
        }

        // A chat message is relayed to the other player both ways.
        [Fact]
        public void ChatRelayed()
        {
            JObject start = pair();
            NotificationsMasterManager manager = chat();
            bob.Send("notificationSend", null, new { idGame = (int)start["idGame"], idDeal = 0, idUser = bob.Id, avatar_id = 2, masterpoints = 0,
                name = "Bob", surname = "Smith", chatMessage = "3" });
            Assert.True(Host.RunUntil(() => manager.opponentMessageText.text == "chat.message.Notification.3"));
            Assert.Equal("Bob Smith", manager.opponentNameText.text);

            manager.notificationConnection.sendNotification(5);
            JObject message = bob.Next("chatNotification");
            Assert.Equal("5", (string)message["chatMessage"]);
            Assert.Equal(ann, (int)message["idUser"]);
        }

        // When the match time is over both players are told (after the one-minute notice), no
        // time is left, and the next status check finds no match running.
        [Fact]
        public void TimerOverEndsTheMatch()
        {
            server.MatchSeconds = 1;
            JObject start = pair();
            bool over = false;
            new TimeOverListener(() => over = true);
            Assert.True(Host.RunUntil(() => over));
            Assert.Equal(1, (int)bob.Next("timeNotification")["timeLeft"]);
            bob.Next("timerOver");

            int left = -1;
            new TimeRemainingConnection().getTimeLeft((int)start["idGame"], t => left = t);
            Assert.True(Host.RunUntil(() => left == 0));
            lobby.Looking = false;
            connection.checkMMStatus();
            Assert.True(Host.RunUntil(() => lobby.Looking));
        }

        // A lost connection to the match server (here it stops): the client tries once more by itself, then
        // shows its reconnect popup.
        [Fact]
        public void LostConnectionShowsTheReconnectPopup()
        {
            new GameObject("PopupManager").AddComponent<PopupManager>();
            server.Stop();
            Assert.True(Host.RunUntil(() => UnityEngine.Object.FindObjectsOfType<PopupLogic>().Any(p => p.titleTxt.text == "popup.Title.NotConnectMaster")));
            Assert.False(UnetManager.Instance.isConnected);
        }

        // Once both have played the three hands the match is over: the client turns to the REST
        // results, which give the IMPs won as the match's master points and rank Ann first.
        [Fact]
        public void ResultsThroughTheApiAfterwards()
        {
            JObject start = pair();
            chat();
            int idGame = (int)start["idGame"], imps = 0;
            foreach (JToken deal in start["deals"])
            {
                Vulnerability vul = Utils.stringToVulnerability((string)deal["vulnerability"]);
                bob.Plays(idGame, (int)deal["idDeal"], vul, 8);
                imps += PointsCalculator.calculateIMP(PointsCalculator.calculateScore(new Contract("3NT"), vul, Position.S, 9),
                    PointsCalculator.calculateScore(new Contract("3NT"), vul, Position.S, 8));
            }
            foreach (JToken deal in start["deals"])
            {
                status();
                Assert.Equal((int)deal["idDeal"], mmHelper.Instance.idDeal);
                annPlays(9);
            }
            Assert.True(Host.RunUntil(() => mmHelper.Instance.dataConnection == DataConnection.API));

            lobby.UserDeals = null;
            new mmApiConnection(lobby).loadMMData();
            Assert.True(Host.RunUntil(() => lobby.UserDeals != null));
            Assert.Equal(imps, lobby.MatchPoints);
            Assert.All(lobby.UserDeals, d => Assert.Equal(DealMMStatus.completed, d.status));
            MasterRank first = Master.getRanking(RankingType.all, ConnectionHelper<UserHelper>.Instance.User, DateTime.Now, false)[0];
            Assert.Equal(ann, first.IDUser);
            Assert.Equal(imps, first.MasterPoints);
        }
    }
}
