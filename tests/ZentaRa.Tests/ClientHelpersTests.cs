using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using FenroTor.Localization;
using FenroTor.Values;
using UnityEngine;
using UnityEngine.Headless;
using UnityEngine.Purchasing;
using Xunit;
using ZentaRa.Bidding.ExtendedModel;
using ZentaRa.Client;
using ZentaRa.ConnectionManager;
using ZentaRa.Model;
using ZentaRa.Server;

namespace ZentaRa.Tests
{
    /// <summary>
    /// The client's server helpers (006) as the game runs them: jobs of ConnectionManagerServer on
    /// worker threads, answered in the Unity stand-in's frames, against the stand-in game server.
    /// </summary>
    [Collection("Game server")]
    public class ClientHelpersTests : IDisposable
    {
        readonly string output = Directory.CreateTempSubdirectory("zentara").FullName;
        readonly GameServer server;

        public ClientHelpersTests()
        {
            server = StartClient(output);
        }

        /// <summary>The stand-in server, and the objects of 00_splash that the server jobs need.</summary>
        internal static GameServer StartClient(string output)
        {
            GameServer server = ServerJobsTests.StartServer(output);
            Host.Reset();
            Host.PersistentDataPath = output;
            new GameObject("LocalizationManager").AddComponent<LocalizationManager>();
            new GameObject("DataStorage").AddComponent<DataStorage>();
            new GameObject("ConnectionManagerServer").AddComponent<ConnectionManagerServer>();
            Host.Frame();
            return server;
        }

        public void Dispose()
        {
            if (DataStorage.IsLoggedIn) ConnectionHelper<UserHelper>.Instance.LogOut();
            server.Stop();
            Host.Reset();
            Directory.Delete(output, true);
            BidSystemPreferences.Instance.System = SystemsBidding.BanditSystem;
        }

        static string register(string nickname)
        {
            Assert.Equal(200, User.createUser(nickname + "@example.com", "secret1", nickname, "Name", "Surname").Code);
            return nickname;
        }

        /// <summary>Runs frames until the job answers; the error, if any.</summary>
        static Exception run(Action<SuccessConnection, ErrorConnection> job)
        {
            bool done = false;
            Exception error = null;
            job(() => done = true, e => { error = e; done = true; });
            Assert.True(Host.RunUntil(() => done));
            return error;
        }

        static Exception logIn(string nickname, string password)
        {
            return run((ok, err) => ConnectionHelper<UserHelper>.Instance.LogIn(nickname, password, true, ok, err));
        }

        // A log-in sets the user and reads that user's settings; a wrong password reaches the
        // error callback and leaves the player logged out.
        [Fact]
        public void PasswordLogInSetsTheUserAndItsSettings()
        {
            string ann = register("ann");
            Assert.IsType<ServerException>(logIn(ann, "wrong1"));
            Assert.False(DataStorage.IsLoggedIn);

            Assert.Null(logIn(ann, "secret1"));
            Assert.True(DataStorage.IsLoggedIn);
            Assert.Equal(ann, ConnectionHelper<UserHelper>.Instance.userInfo.Nickname);
            DataStorage.gameSettings.AppColor = AppColor.Blue;
            DataStorage.saveGameSettings();

            ConnectionHelper<UserHelper>.Instance.LogOut();
            DataStorage.gameSettings = new GameSettings();
            Assert.Null(logIn(ann, "secret1"));
            Assert.Equal(AppColor.Blue, DataStorage.gameSettings.AppColor);
        }

        // A remembered log-in is read back from appi.bb by the next start and logs in to home.
        [Fact]
        public void StoredLogInSurvivesARestart()
        {
            string bob = register("bob");
            Assert.Null(logIn(bob, "secret1"));
            ConnectionHelper<UserHelper>.Instance.LogOut();
            DataStorage.appInit.AutoLogIn = true;
            DataStorage.saveAppInit();

            DataStorage.appInit = new AppInit();
            DataStorage.loadAppInit();
            Assert.True(DataStorage.appInit.AutoLogIn && DataStorage.appInit.AutoLogInData());
            DataStorage.appInit.LogIn();
            Assert.True(Host.RunUntil(() => UnityEngine.SceneManagement.SceneManager.GetActiveScene().name == "02_home"));
            Assert.Equal(bob, ConnectionHelper<UserHelper>.Instance.userInfo.Nickname);
        }

        // A league deal taken and played through the helper shows in the ranking and in the deals
        // played.
        [Fact]
        public void LeagueRankingAndDealsThroughRankedGame()
        {
            Assert.Null(logIn(register("cid"), "secret1"));
            LeagueHelper league = LeagueHelper.Instance;
            Deal deal = null;
            Assert.Null(run((ok, err) => league.getNewDeal(d => { deal = d; ok(); }, err)));
            Assert.False(deal.isPlayed());
            deal.setAuction(new List<BidCard> { new BidCard("3NT"), new BidCard(Special.PASS), new BidCard(Special.PASS), new BidCard(Special.PASS) });
            deal.setContract(new Contract("3NT"));
            deal.setDeclarer(Position.S);
            deal.setResult(9);
            deal.setScore(PointsCalculator.calculateScore(new Contract("3NT"), deal.getVulnerability(), Position.S, 9));
            Assert.Null(run((ok, err) => league.sendDeal(deal, ok, err)));

            List<LeagueRank> rank = null;
            List<Deal> played = null;
            Assert.Null(run((ok, err) => league.getRankAsync(false, r => { rank = r; ok(); }, err)));
            Assert.Null(run((ok, err) => league.currentDealsPlayed(d => { played = d; ok(); }, err)));
            Assert.Contains(rank, r => r.IDUser == ConnectionHelper<UserHelper>.Instance.userInfo.UserID);
            Assert.Equal(deal.getId(), Assert.Single(played).getId());
            Assert.True(league.isJoined());
        }

        // A paid lesson answers unpaid until the store has been paid; a free one is registered.
        [Fact]
        public void PaidLessonAnswersUnpaidAndFreeOneIsRegistered()
        {
            Assert.Null(logIn(register("dan"), "secret1"));
            Assert.Equal("null", StoreManager.Manager.priceOfProduct(""));
            Assert.NotNull(run((ok, err) => StoreManager.Manager.BuyProductID("lesson_finesse", ok, err)));
            Assert.Null(run((ok, err) => StoreManager.Manager.BuyFreeProductID("", ok, err)));

            AppStore.Pay("lesson_finesse", "receipt-1");
            server.ConfirmPayment("receipt-1", "lesson_finesse");
            Assert.Null(run((ok, err) => StoreManager.Manager.BuyProductID("lesson_finesse", ok, err)));
            Lesson finesse = ConnectionHelper<UserHelper>.Instance.User.getProfessorsLessons().SelectMany(p => p.Lessons).Single(l => l.StoreCode == "lesson_finesse");
            Assert.True(finesse.Buyed);
        }

        // A job past its timeout is aborted at once, while its call still runs, and ends with the abort error alone.
        [Fact]
        public void SlowJobIsAbortedOnceWithoutWaitingForTheCall()
        {
            int successes = 0, errors = 0;
            ConnectionManagerServer.Manager.addConnection(0.2f, "slow", () => System.Threading.Thread.Sleep(3000), () => successes++, e => errors++);
            System.Threading.Thread.Sleep(200);
            System.Diagnostics.Stopwatch clock = System.Diagnostics.Stopwatch.StartNew();
            Host.Run(1);
            Assert.True(clock.Elapsed.TotalSeconds < 2);
            Assert.Equal(1, errors);
            Host.RunUntil(() => false, 4);
            Assert.Equal((0, 1), (successes, errors));
        }
    }
}
