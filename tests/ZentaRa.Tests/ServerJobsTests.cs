/*
 * Runs each client job end to end against a GameServer on a loopback port: accounts and tokens,
 * profiles, follows, comments, notifications, league, mini, blitz and master games, promo codes,
 * purchases and lessons. The constructor starts a new server and points the client's static
 * settings at it. Each test logs players in through player, plays deals through play, which
 * uploads them as the game does, and checks what the server hands back. Dispose stops the server
 * and undoes shared state. Because every test gets a new server, each one starts with no users,
 * and amounts such as the 50 hands of a new account are the server's starting values.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using Xunit;
using ZentaRa.Bidding.ExtendedModel;
using ZentaRa.Client;
using ZentaRa.Model;
using ZentaRa.Server;

namespace ZentaRa.Tests
{
    /// <summary>
    /// Tests here change static client state (the server URL, the match server, the Crypto instance
    /// and the bidding preferences), so they must run one at a time.
    /// </summary>
    [CollectionDefinition("Game server", DisableParallelization = true)]
    public class GameServerCollection { }

    /// <summary>
    /// The jobs of 005_ZentaRaClient, run through the client's own classes against the stand-in
    /// game server (stubs/Server), started for each test on a free port of 127.0.0.1.
    /// </summary>
    [Collection("Game server")]
    public class ServerJobsTests : IDisposable
    {
        /// <summary>
        /// xUnit builds a new instance for each test, so every test gets its own server and output
        /// folder through the constructor and Dispose.
        /// </summary>
        readonly GameServer server;
        /// <summary>
        /// Crypto writes its files here, and Dispose deletes the folder with everything in it.
        /// </summary>
        readonly string output = Directory.CreateTempSubdirectory("zentara").FullName;

        public ServerJobsTests()
        {
            server = StartServer(output);
        }

        /// <summary>The stand-in and its match server on free ports, the client pointed at them, the game's keys loaded.</summary>
        internal static GameServer StartServer(string output)
        {
            // Binding port 0 lets the system choose a free port, and the listener is stopped at
            // once so that GameServer can bind that port.
            TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            GameServer server = new GameServer(port);
            server.Start();
            // These client settings are static, so every start points them again at the newly
            // started server.
            APIZentaRa.ServerURL = "http://127.0.0.1:" + port;
            // Match connections go to the port that StartMatches returns.
            ZentaRa.UNET.UnetClient.MatchServer = "127.0.0.1:" + server.StartMatches(0);
            string keys = Path.Combine(Repository.StreamingAssets, "keys");
            // Loads the game's own key pair, so the client decrypts the server's deals and
            // encrypts its uploads as the game does.
            Crypto.getInstance().setPaths(File.ReadAllText(Path.Combine(keys, "private.asc")), File.ReadAllText(Path.Combine(keys, "publicServer.asc")), output);
            // Runs on every start, before any test logs a player in.
            ResetLeagues();
            return server;
        }

        /// <summary>The client's league helpers keep the league they first read, of the server before; nothing resets them after a log-out.</summary>
        internal static void ResetLeagues()
        {
            // resetLeague is a non-public instance method of each helper's base class and is
            // reached by reflection; if the base class lacks it, GetMethod returns null and Invoke
            // throws.
            foreach (object helper in new object[] { ZentaRa.ConnectionManager.LeagueHelper.Instance, ZentaRa.ConnectionManager.MiniHelper.Instance })
                helper.GetType().BaseType.GetMethod("resetLeague", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).Invoke(helper, null);
        }

        public void Dispose()
        {
            server.Stop();
            Directory.Delete(output, true);
            // BidSystemPreferences is shared, and a login loads the saved system into it, so the
            // default system is put back for the next test.
            BidSystemPreferences.Instance.System = SystemsBidding.BanditSystem;
        }

        internal static User player(string nickname)
        {
            // Registration must answer 200 before the login. The email is built from the nickname,
            // so every name gets its own address.
            Assert.Equal(200, User.createUser(nickname + "@example.com", "secret1", nickname, "Name", "Surname").Code);
            User user = new User();
            // Callers read getInfo and Auth as soon as this returns.
            user.LoginAsync(nickname, "secret1", "test");
            return user;
        }

        /// <summary>Plays the deal as 006 does (contract by South, no tricks kept) and uploads it.</summary>
        static ServerResponse play(Game game, Deal deal, string contract, int tricks)
        {
            // A deal that is already played fails here, so every call needs a fresh deal.
            Assert.False(deal.isPlayed());
            // One bid followed by three passes ends the auction with that bid as the contract.
            deal.setAuction(new List<BidCard> { new BidCard(contract), new BidCard(Special.PASS), new BidCard(Special.PASS), new BidCard(Special.PASS) });
            deal.setContract(new Contract(contract));
            deal.setDeclarer(Position.S);
            deal.setResult(tricks);
            // The score is worked out locally from the contract, the vulnerability, the declarer
            // and the tricks, then sent with the result; the tests compare it with what the server
            // keeps.
            deal.setScore(PointsCalculator.calculateScore(new Contract(contract), deal.getVulnerability(), Position.S, tricks));
            return game.sendDealResult(deal);
        }

        [Fact]
        public void RegisterThenLogIn()
        {
            User ann = player("ann");
            Assert.Equal("ann", ann.getInfo().Nickname);
            Assert.Equal("ann@example.com", ann.getInfo().Email);
            // A new account's first login is flagged, and the avatar scores hold one entry for
            // each Avatar value.
            Assert.True(ann.Auth.FirstLogin);
            Assert.Equal(Enum.GetValues(typeof(Avatar)).Length, ann.getAvatarScore().Count);
        }

        [Theory]
        [InlineData("ann@example.com", "secret1", "anna", ExceptionEnum.EmailUnavailable)]
        [InlineData("anna@example.com", "secret1", "ANN", ExceptionEnum.NicknameUnavailable)]
        [InlineData("anna@example.com", "abc", "anna", ExceptionEnum.PasswordTooShort)]
        [InlineData("anna@example.com", "secret1", "an-na", ExceptionEnum.NicknameNotAlphanumeric)]
        public void RegisterRefused(string email, string password, string nickname, ExceptionEnum expected)
        {
            // ann registers first, so the first two rows clash with her email and with her
            // nickname regardless of case. "abc" is shorter than the accepted "secret1", and the
            // hyphen makes "an-na" not alphanumeric.
            player("ann");
            Assert.Equal(expected, Assert.Throws<ServerException>(() => User.createUser(email, password, nickname, "Anna", "Smith")).ExceptionType);
        }

        [Theory]
        [InlineData("ann", "secret2", ExceptionEnum.WrongPassword)]
        [InlineData("nobody", "secret1", ExceptionEnum.UserNotFound)]
        public void LogInRefused(string nickname, string password, ExceptionEnum expected)
        {
            // Because ann exists, a wrong password and an unknown nickname give different kinds.
            player("ann");
            Assert.Equal(expected, Assert.Throws<ServerException>(() => new User().LoginAsync(nickname, password, "test")).ExceptionType);
        }

        [Fact]
        public void TokenRefreshedWhenExpiredAndSavedTokensReplaced()
        {
            // With a one-second lifetime, the 1100 ms sleep leaves the access token expired, so
            // ReloadData must refresh it before it can load the profile.
            server.TokenLifetime = 1;
            User ann = player("ann");
            string access = ann.Auth.AccessToken, refresh = ann.Auth.RefreshToken;
            Thread.Sleep(1100);
            ann.ReloadData();
            Assert.NotEqual(access, ann.Auth.AccessToken);
            Assert.Equal("ann", ann.getInfo().Nickname);

            // Logging in with saved tokens refreshes them, so the tokens the first device holds
            // stop working: its next call is refused and so is its refresh.
            server.TokenLifetime = 3600;
            // Forcing a refresh first means the device is handed tokens that are still valid, not
            // the expired pair.
            ann.Auth.forceRefresh();
            User device = new User();
            device.LoginTokenAsync(ann.Auth.AccessToken, ann.Auth.RefreshToken);
            Assert.Equal("ann", device.getInfo().Nickname);
            // ann's stale access token gets 401, her stale refresh token is refused, and the
            // tokens from before the first refresh no longer log in.
            Assert.Equal(401, Assert.Throws<ServerException>(() => ann.followUser(device.getInfo().UserID)).Code);
            Assert.Throws<ServerException>(() => ann.Auth.forceRefresh());
            Assert.Throws<ServerException>(() => new User().LoginTokenAsync(access, refresh));
        }

        [Fact]
        public void ForgottenPassword()
        {
            player("ann");
            // A registered address is accepted and an unknown one is refused by the server. An
            // address without an @ fails with EmailException rather than with a ServerException.
            Assert.Equal(200, User.rememberPassword("ann@example.com").Code);
            Assert.Equal(ExceptionEnum.UserNotFound, Assert.Throws<ServerException>(() => User.rememberPassword("bob@example.com")).ExceptionType);
            Assert.Throws<EmailException>(() => User.rememberPassword("ann.example.com"));
        }

        [Fact]
        public void ProfileReadEditedAndAvatarUnlocked()
        {
            User ann = player("ann"), bob = player("bob");
            UserInfo info = ann.getInfo();
            info.Name = "annie";
            info.Language = Lang.es;
            Assert.Equal(200, ann.editUser(info).Code);
            // The name is saved with an upper-case first letter, and another user who reads the
            // profile sees the saved form.
            Assert.Equal("Annie", ann.getInfo().Name);
            Assert.Equal(Lang.es, ann.getInfo().Language);
            Assert.Equal("Annie", bob.getUserInfoByIDAsync(ann.getInfo().UserID).Name);

            // The second avatar costs bandit points, which a new player has not earned yet.
            Assert.False(ann.isUnblock(Avatar.LoHonCho, ann.getInfo().BanditPoints));
            // A UserInfo with only AvatarID set is enough to ask for the change, and the change is
            // refused while the avatar is locked.
            Assert.Equal(ExceptionEnum.AvatarError, Assert.Throws<ServerException>(() => ann.editUser(new UserInfo { AvatarID = 2 })).ExceptionType);
            League league = new League(ann);
            league.addUserToLeague();
            // One played league deal earns the bandit points, and ReloadData fetches the new total
            // before isUnblock is checked again.
            play(league, league.getNewDeal(), "3NT", 9);
            ann.ReloadData();
            Assert.True(ann.isUnblock(Avatar.LoHonCho, ann.getInfo().BanditPoints));
            ann.editUser(new UserInfo { AvatarID = 2 });
            Assert.Equal(2, ann.getInfo().AvatarID);
        }

        [Fact]
        public void BiddingPreferencesSavedAndReadBack()
        {
            User ann = player("ann");
            // The preferences are sent from the shared instance and the system is then set back
            // locally, so SAYC can only come back from the server.
            BidSystemPreferences.Instance.System = SystemsBidding.SAYC;
            BidSystemPreferences.Instance.PreferencesSystem[Preferences.P1LOB].Active = 2;
            Assert.Equal(200, ann.sendSystemPref().Code);
            BidSystemPreferences.Instance.System = SystemsBidding.BanditSystem;

            User again = new User();
            again.LoginAsync("ann", "secret1", "test");
            // Logging in loads the saved system and preferences into the shared instance as well
            // as into PrefDic.
            Assert.Equal(SystemsBidding.SAYC, BidSystemPreferences.Instance.System);
            Assert.Equal(2, again.PrefDic[Preferences.P1LOB]);
            Assert.Equal(2, BidSystemPreferences.Instance.PreferencesSystem[Preferences.P1LOB].Active);
        }

        [Fact]
        public void FollowUnfollowAndLists()
        {
            User ann = player("ann"), bob = player("bob"), cid = player("cid");
            int bobId = bob.getInfo().UserID;
            Assert.Equal(200, ann.followUser(bobId).Code);
            // ann follows bob and bob follows cid; the test then expects cid first among ann's
            // suggestions.
            Assert.Equal(200, bob.followUser(cid.getInfo().UserID).Code);
            Follower following = Assert.Single(ann.getListFollowing());
            Assert.Equal("bob", following.Nickname);
            Assert.True(following.IsFollowing);
            Assert.Equal("ann", Assert.Single(bob.getListFollower()).Nickname);
            Assert.Equal("cid", ann.getSuggestedFollowings()[0].Nickname);
            Assert.Equal(1, bob.getUserInfoByIDAsync(bobId).NumFollowers);

            Assert.Equal(200, ann.unfollowUser(bobId).Code);
            Assert.Empty(ann.getListFollowing());
            // 9999 is an id that none of the fresh server's users has.
            Assert.Equal(ExceptionEnum.UserNotFound, Assert.Throws<ServerException>(() => ann.followUser(9999)).ExceptionType);
        }

        [Fact]
        public void FriendsInvitedAndFacebookSharesReported()
        {
            User ann = player("ann");
            Assert.Equal(200, ann.inviteFriend("bob@example.com").Code);
            // Each of these reports only has to be accepted, and the test checks no state
            // afterwards.
            Assert.Equal(200, ann.shareFacebook().Code);
            Assert.Equal(200, ann.inviteFriendsFacebook().Code);
        }

        [Fact]
        public void CommentsPostedReadReportedAndDeleted()
        {
            User ann = player("ann"), bob = player("bob");
            League annLeague = new League(ann), bobLeague = new League(bob);
            annLeague.addUserToLeague();
            bobLeague.addUserToLeague();
            Deal annDeal = annLeague.getNewDeal(), bobDeal = bobLeague.getNewDeal();
            // Players who join the same league get the same first deal, so comments made through
            // one Deal are read through the other.
            Assert.Equal(annDeal.getId(), bobDeal.getId());

            Assert.Equal(200, annDeal.publishComment("Nice lead @bob").Code);
            Comment comment = Assert.Single(bobDeal.getListComments());
            Assert.Equal("Nice lead @bob", comment.Message);
            Assert.Equal("ann", comment.Publisher.Nickname);
            Assert.Equal("bob", Assert.Single(comment.Mentions).Nickname);
            // The @ mention is parsed into Mentions, and bob gets a notification for it.
            Assert.Contains(bob.getAllNotifications(), n => n.Message.Contains("ann mentioned you"));

            // Only the publisher may remove a comment, so bob gets 401. Reporting the comment
            // hides it from bob's list, while ann still sees it and can remove it.
            Assert.Equal(401, Assert.Throws<ServerException>(() => comment.removeComment()).Code);
            Assert.Equal(200, comment.reportComment().Code);
            Assert.Empty(bobDeal.getListComments());
            Comment own = Assert.Single(annDeal.getListComments());
            Assert.Equal(200, own.removeComment().Code);
            Assert.Empty(annDeal.getListComments());
        }

        [Fact]
        public void NotificationsListedAndRead()
        {
            User ann = player("ann"), bob = player("bob");
            League bobLeague = new League(bob);
            bobLeague.addUserToLeague();
            Deal deal = bobLeague.getNewDeal();
            // A fresh account has no notifications, so the mention is the only one.
            Assert.Empty(ann.getAllNotifications());
            Assert.Equal(200, deal.publishComment("Well played @ann").Code);
            Notification mention = Assert.Single(ann.getAllNotifications());
            Assert.Equal(16, mention.idNotificationType);
            // The mention's message ends with a colon followed by the deal's id.
            Assert.EndsWith(":" + deal.getId(), mention.Message);
            Assert.Equal(200, mention.readNotification().Code);
            // Reading a notification drops it from the list.
            Assert.Empty(ann.getAllNotifications());
        }

        [Theory]
        [InlineData(GameType.League)]
        [InlineData(GameType.Mini)]
        public void LeagueDealPlayedRankedAndInHistory(GameType type)
        {
            User ann = player("ann"), bob = player("bob");
            // Mini is used through the League type, so one test body covers both games.
            League annGame = type == GameType.League ? new League(ann) : new Mini(ann);
            Assert.False(annGame.IsJoined);
            annGame.addUserToLeague();
            Deal deal = annGame.getNewDeal();
            // Decrypting with the game's keys must give exactly the PBN the server dealt for that
            // id.
            Assert.Equal(server.DealtPbn(deal.getId()), Crypto.getInstance().DecryptPgpData(deal.getPBN()));
            Assert.All(deal.getHand().Values, hand => Assert.Equal(13, hand.Count));
            Assert.Equal(200, play(annGame, deal, "4S", 10).Code);
            Assert.Equal(10, deal.getResult());
            Assert.Equal(PointsCalculator.calculateScore(new Contract("4S"), deal.getVulnerability(), Position.S, 10), deal.getScore());

            League bobGame = type == GameType.League ? new League(bob) : new Mini(bob);
            // A second player's game of the same type is the same game, so both players get the
            // same deal.
            Assert.Equal(annGame.GameID, bobGame.GameID);
            bobGame.addUserToLeague();
            Deal bobDeal = bobGame.getNewDeal();
            Assert.Equal(deal.getId(), bobDeal.getId());
            play(bobGame, bobDeal, "4S", 9);
            // There are two results for the same deal: ann's 10 tricks beat bob's 9, which gives
            // percentages of 100 and 0.
            Assert.Equal(new[] { 100.0, 0.0 }, bobDeal.getMoreInfoOfMP().Select(mp => mp.Percentage));

            List<LeagueRank> ranking = annGame.getRanking(true, false);
            // The ranking lists the players by capitalised nickname, with the better result first.
            Assert.Equal(new[] { "Ann", "Bob" }, ranking.Select(r => r.UserName));
            Assert.Equal(100.0, ranking[0].AvgPercentage);
            Assert.Equal(1, ranking[0].Deals);
            // ann's one deal at 100 percent makes her average, her matchpoints and her history
            // score all 100.
            Assert.Equal(100.0, annGame.getMpUp(false));
            HistoricScore history = Assert.Single(type == GameType.League ? League.getListHistoricScore(ann) : Mini.getListHistoricScore(ann));
            Assert.Equal(annGame.GameID, history.IdGame);
            Assert.Equal(100, history.Score);
            BestLeague best = Assert.Single(ann.getUserInfoByIDAsync(ann.getInfo().UserID).BestScore.BestLeagueList);
            Assert.Equal(type == GameType.Mini, best.IsMini);
            Assert.Equal(1, best.GetLeagueRank.Position);
        }

        [Fact]
        public void LeagueDealPassedOutThenNoMoreDealsAfterTheLast()
        {
            User ann = player("ann");
            League league = new League(ann);
            league.addUserToLeague();
            Deal passedOut = league.getNewDeal();
            Assert.Equal(200, league.sendDealPassResult(passedOut).Code);
            Assert.True(passedOut.isPlayed());
            Assert.Equal(0, passedOut.getScore());
            for (int i = 1; i < 8; i++)
                play(league, league.getNewDeal(), "1NT", 7);
            // Starting from 50 hands, one passed-out deal and seven played ones use up eight,
            // which leaves 42.
            Assert.Equal(42, ann.getUserInfoByIDAsync(ann.getInfo().UserID).Hands);
            // After the eighth deal the league has no deal left for ann, so asking for another
            // throws.
            Assert.Throws<ServerException>(() => league.getNewDeal());
        }

        [Fact]
        public void BlitzPlayedRankedAndInHistory()
        {
            User ann = player("ann"), bob = player("bob");
            ann.followUser(bob.getInfo().UserID);
            Dictionary<User, int> totals = new Dictionary<User, int>();
            foreach ((User user, int tricks) in new[] { (ann, 10), (bob, 9) })
            {
                Blitz blitz = new Blitz(user);
                // Each player's blitz has four deals. The totals are summed from the deals read
                // back, so they are the scores the server kept.
                List<Deal> deals = blitz.getDeals(true);
                Assert.Equal(4, deals.Count);
                foreach (Deal deal in deals)
                    play(blitz, deal, "4S", tricks);
                totals[user] = blitz.getDeals(true).Sum(d => d.getScore());
            }
            // Only ann's own blitz enters her history, and total receives the number of entries.
            HistoricScore history = Assert.Single(Blitz.getListHistoricScore(ann, 10, out int total));
            Assert.Equal(1, total);
            Assert.Equal(totals[ann], history.Score);

            List<BlitzRank> ranking = Blitz.getRanking(RankingType.daily, ann, DateTime.Now, false);
            Assert.Equal(new[] { "Ann", "Bob" }, ranking.Select(r => r.UserName));
            Assert.Equal(new[] { totals[ann], totals[bob] }, ranking.Select(r => r.Score));
            // With true, the weekly ranking gives only Bob, the player ann follows.
            Assert.Equal("Bob", Assert.Single(Blitz.getRanking(RankingType.weekly, ann, DateTime.Now, true)).UserName);
            // No one played the day before, so yesterday's daily ranking is empty.
            Assert.Empty(Blitz.getRanking(RankingType.daily, ann, DateTime.Now.AddDays(-1), false));
            Assert.Equal(totals[ann], ann.getUserInfoByIDAsync(ann.getInfo().UserID).BestScore.BestBlitzScore);
        }

        [Fact]
        public void MasterPlayedRankedInHistoryAndTopPlayers()
        {
            User ann = player("ann"), bob = player("bob");
            int id = ann.newGame(GameType.Master, false).GameID;
            // The second player who asks for a master game is put into the same game, so both
            // players play the same deals.
            Assert.Equal(id, bob.newGame(GameType.Master, false).GameID);
            foreach ((User user, int tricks) in new[] { (ann, 10), (bob, 9) })
            {
                Master master = user.getMasterGame(id);
                foreach (Deal deal in master.getDeals())
                    play(master, deal, "4S", tricks);
            }
            List<Deal> annDeals = ann.getMasterGame(id).getDeals(), bobDeals = ann.getMasterForUser(id, bob.getInfo().UserID).getDeals();
            Assert.All(bobDeals, d => Assert.Equal(9, d.getResult()));
            // Each of ann's deals is paired with bob's deal of the same id, and the IMPs for the
            // two scores are added; the sum must equal the per-deal master points the server gives
            // ann.
            int imps = annDeals.Sum(a => PointsCalculator.calculateIMP(a.getScore(), bobDeals.Single(b => b.getId() == a.getId()).getScore()));
            Assert.Equal(imps, annDeals.Sum(d => d.getDiffMasterPoints()));

            HistoricMasterScore history = Assert.Single(Master.getListHistoricMasterScore(ann, 10, out int total));
            Assert.Equal(imps, history.DiffMasterPoints);
            Assert.Equal("bob", history.Enemy.Nickname);
            // Over all time, ann ranks first with those IMPs as her master points, and she also
            // tops the bandit list.
            MasterRank first = Master.getRanking(RankingType.all, bob, DateTime.Now, false)[0];
            Assert.Equal(ann.getInfo().UserID, first.IDUser);
            Assert.Equal(imps, first.MasterPoints);
            Assert.Equal("ann", bob.getTopBandits(1).Single().Nickname);
        }

        [Fact]
        public void PromoCodeRedeemedOnce()
        {
            User ann = player("ann");
            // The code is matched regardless of case and kept in upper case. It adds 30 hands to
            // the 50 a new account has.
            Assert.Equal(200, ann.redeemCode("welcome30").Code);
            ann.ReloadData();
            Assert.Equal(80, ann.getInfo().Hands);
            PromoCode code = Assert.Single(ann.getPromoCodes());
            Assert.Equal("WELCOME30", code.CodeName);
            Assert.Equal(PromoCodeType.Multiple, code.CodeType);
            // Although the code is of type Multiple, the same player cannot redeem it twice.
            Assert.Throws<ServerException>(() => ann.redeemCode("WELCOME30"));
        }

        [Fact]
        public void PurchasesAnsweredUnpaidUntilTheStoreConfirms()
        {
            User ann = player("ann");
            // 402 means the store has not confirmed the receipt yet, and nothing is credited in
            // the meantime, so the hands stay at 50.
            Assert.Equal(402, Assert.Throws<ServerException>(() => ann.makePurchase("receipt1", Store.android, "hands_100")).Code);
            Assert.Equal(402, Assert.Throws<ServerException>(() => ann.purchaseLesson(Store.ios, "lesson_sayc", "receipt2")).Code);
            ann.ReloadData();
            Assert.Equal(50, ann.getInfo().Hands);

            // Once the receipts are confirmed, the same calls succeed: 100 more hands make 150,
            // and the lesson is marked as bought.
            server.ConfirmPayment("receipt1", "hands_100");
            server.ConfirmPayment("receipt2", "lesson_sayc");
            Assert.Equal(200, ann.makePurchase("receipt1", Store.android, "hands_100").Code);
            Assert.Equal(200, ann.purchaseLesson(Store.ios, "lesson_sayc", "receipt2").Code);
            ann.ReloadData();
            Assert.Equal(150, ann.getInfo().Hands);
            Assert.True(ann.getProfessorsLessons().SelectMany(p => p.Lessons).Single(l => l.StoreCode == "lesson_sayc").Buyed);
            // A receipt that has already been used is refused again with 402.
            Assert.Equal(402, Assert.Throws<ServerException>(() => ann.makePurchase("receipt1", Store.android, "hands_100")).Code);
        }

        [Fact]
        public void LessonsCatalogue()
        {
            User ann = player("ann");
            List<Professor> professors = ann.getProfessorsLessons();
            Assert.Equal("Professor Ace", professors[0].Name[Lang.en]);
            Assert.Equal(3, professors.Sum(p => p.Lessons.Count));
            Lesson first = professors[0].Lessons[0];
            Assert.Equal(LevelLesson.beginner, first.Level);
            // The first lesson is already marked as bought for a new player.
            Assert.True(first.Buyed);
            Assert.Equal(Store.ios, Assert.Single(first.AssetBundles).OS);
            // Asked for in Spanish and for another store, only lessons 10 and 20 are listed.
            Assert.Equal(new[] { 10, 20 }, ann.getProfessorsLessons(Lang.es, Store.amazon).SelectMany(p => p.Lessons).Select(l => l.IdLesson));
            Assert.Equal(3, ann.getAssetBundlesBB().Count);
        }

        [Fact]
        public void ErrorReplyWithoutDescriptionIsRaised()
        {
            User ann = player("ann");
            string file = Crypto.getInstance().getOutputPath() + "_temp1.tmp";
            // Writes PGP markers around a body that the game never encrypted, in the folder where
            // the game keeps its pending uploads.
            File.WriteAllText(file, "-----BEGIN PGP MESSAGE-----\n\nbm90IGEgbWVzc2FnZQ==\n-----END PGP MESSAGE-----\n");
            ServerException error = Assert.Throws<ServerException>(() => APIZentaRa.sendFile(file, ann, true));
            // The server's reply carries no description, so the kind falls back to GeneralError
            // while the code is 500.
            Assert.Equal(500, error.Code);
            Assert.Equal(ExceptionEnum.GeneralError, error.ExceptionType);
        }
    }
}
