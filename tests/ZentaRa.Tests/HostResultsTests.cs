using System;
using System.Linq;
using UnityEngine.Headless;
using Xunit;
using ZentaRa.Client;
using ZentaRa.ConnectionManager;
using ZentaRa.Model;
using FenroTor.Definitions;

namespace ZentaRa.Tests
{
    /// <summary>
    /// The results screens from the start (examples/Host), after a deal played through the code the game plays it with
    /// (GamePlayTests): rank, results and stats, the hand's review, the comment wall, a tester's bug report.
    /// </summary>
    [Collection("Game server")]
    public class HostResultsTests : HostStartTests, IClassFixture<HostStart>
    {
        public HostResultsTests(HostStart host) : base(host) { }

        void Do(params string[] commands)
        {
            mark = host.Printed.ToString().Length;
            foreach (string c in commands) host.Start.Execute(c);
        }

        /// <summary>At 02_home as a new player of that name (from a deal's scene through a fresh start).</summary>
        void AtHome(string nick)
        {
            if (Scene == "bidding") host.Begin();
            else if (Scene != "01_main" && Scene != "02_home") Do("call topbarLogic.HomeBtnBehaviour");
            Until(() => Scene == "01_main" || Scene == "02_home");
            if (Scene != "01_main") Do("call topbarLogic.LogoutBtnBehaviour");
            At("01_main");
            Host.Run(1);
            ServerJobsTests.ResetLeagues();
            Do(HostStart.Register(nick));
            Until(() => Shown("popup popup.Title.ActivateMail"));
            Do("call PopupLogic.closeBtn.onClick.Invoke", "call MainLogic.LoginButton", "set LoginLogic.inputUserId.text " + nick,
                "set LoginLogic.inputUserPass.text secret1", "call LoginLogic.SignInButton");
            At("02_home");
            Host.Run(1);
        }

        /// <summary>At 10_leagueResults' results of a league deal the new player has played (one bid to a contract; claimed
        /// after claimAt cards, if given).</summary>
        Deal AtLeagueResults(string nick, int claimAt = -1)
        {
            AtHome(nick);
            Deal deal;
            do deal = GamePlayTests.PlayDeal(gamesMode.league, claimAt);
            while (deal.getAuction().All(c => c.getName() == "PASS"));
            Do("call HomeLogic.LeagueButton");
            int opened = mark;
            At("10_leagueResults");
            Do("wait 1", "call ResultsLeague.SetSectionResults");
            // The row's texts may come before the touch: what the screen printed since it opened.
            mark = opened;
            Until(() => Shown("text scoreTxt: "));
            Assert.Equal(deal.getId(), ResultsLeagueManagerRefs.resultsLogic.IdDealSelected);
            return deal;
        }

        static bool StatsBar(int idDeal) { return UnityEngine.Object.FindObjectsOfType<ScaleScript>().Any(b => b.idDeal == idDeal); }

        // 10_leagueResults, 07_miniResults and 11_blitzResults show the played deal's rank, result and stats.
        [Fact]
        public void ResultsShowThePlayedDeal()
        {
            Deal deal = AtLeagueResults("rita");
            Until(() => Shown("text nameTxt: Rita"));
            Do("call ResultsLeague.SetSectionStats");
            Until(() => StatsBar(deal.getId()));
            Do("call topbarLogic.BackBtnBehaviour");
            At("02_home");

            deal = GamePlayTests.PlayDeal(gamesMode.mini);
            Do("call HomeLogic.MiniButton");
            int opened = mark;
            At("07_miniResults");
            Until(() => Shown("text nameTxt: Rita"));
            Do("call ResultsMini.SetSectionResults");
            mark = opened;
            Until(() => Shown("text scoreTxt: "));
            Assert.Equal(deal.getId(), ResultsMiniManagerRefs.resultsLogic.IdDealSelected);
            Do("call ResultsMini.SetSectionStats");
            Until(() => StatsBar(deal.getId()));
            Do("call topbarLogic.BackBtnBehaviour");
            At("02_home");

            // A blitz is ranked once all its deals are played (the server stand-in deals four).
            for (int i = 0; i < 4; i++) GamePlayTests.PlayDeal(gamesMode.blitz);
            Do("call HomeLogic.BlitzButton");
            At("11_blitzResults");
            Until(() => Shown("text nameTxt: Rita"));
            Do("call BlitzResultsSceneLogic.SetSectionResults");
            Until(() => Shown("text totalScore: ") && Shown("text scoreTxt: "));
            Do("call BlitzResultsSceneLogic.SetSectionStats");
            Until(() => Shown("text numGamesAverageScoreTxt: 1 results.Blitz.BlitzsPlayed"));
        }

        // Review hand: a result's row opens the deal's review, its auction and its first trick; the next trick follows,
        // up to the claim (made after the third trick's lead), whose note shows where play stopped.
        [Fact]
        public void ReviewHandReplaysAuctionAndPlay()
        {
            Deal deal = AtLeagueResults("rob", 9);
            // The player's own row (the league's other players of the class's tests may have played the deal too).
            mark = host.Printed.ToString().Length;
            UnityEngine.Object.FindObjectsOfType<LeagueResultRow>().First(r => r.IdUser == ConnectionHelper<UserHelper>.Instance.userInfo.UserID).ShowReviewHand();
            Until(() => Shown("text playerName: ") && Shown("text trickCounter: 1 | 13"));
            // The auction's calls, as bid cards of the review's rows in order.
            ReviewBidding bidding = ResultsLeagueManagerRefs.ReviewBiddingLogic;
            string[] calls = bidding.BiddingVL.transform.Cast<UnityEngine.Transform>().Where(r => r.name.Contains("BiddingRow"))
                .SelectMany(r => Enumerable.Range(0, 4).Select(i => r.GetChild(0).GetChild(i).GetComponent<UnityEngine.UI.Image>().sprite))
                .Where(s => s != null).Select(s => s.name.Replace("BiddingBidBidCard", "")).ToArray();
            Assert.Equal(deal.getAuction().Select(c => c.getName()), calls);

            Host.Run(2);
            Do("call ReviewHandLogic.NextTrickWrapper");
            Until(() => Shown("text trickCounter: 2 | 13") && UnityEngine.Object.FindObjectsOfType<ReviewCardReal>().Count(c => c.IsPlayed) == 4);
            Do("call ReviewHandLogic.NextTrickWrapper");
            Until(() => Shown("text trickCounter: 3 | 13") && bidding.surrenderClaimRow.activeSelf && Shown(": PLAY.CLAIM"));
            // Back from the claim, Next takes the player to it again.
            Do("call ReviewHandLogic.PrevTrickWrapper");
            Until(() => Shown("text trickCounter: 2 | 13"));
            Assert.True(ResultsLeagueManagerRefs.reviewLogic.nextTrick.activeSelf);
            Do("call ReviewHandLogic.CloseReview");
        }

        // The comment wall of the deal: a comment posted, read back from the server, deleted.
        [Fact]
        public void CommentWallPostsReadsAndDeletes()
        {
            Deal deal = AtLeagueResults("cora");
            Do("call FilterResults.FilterWall");
            Until(() => Shown("text wallError: results.League.Wall.NoComments"));
            Do("set WallLogic.auxiliarIF.text Well played", "call WallLogic.AddComment");
            Until(() => Shown("text messageText: Well played"));
            Assert.Equal("Well played", Assert.Single(deal.getListComments()).Message);
            Do("call LeagueWallRowLogic.DeleteComment");
            Until(() => Shown("popup popup.Title.CommentDeleteOk"));
            Assert.Empty(deal.getListComments());
            Do("call PopupLogic.closeBtn.onClick.Invoke");
        }

        // A tester's bug report from the bidding of a league deal is mailed by ReportHelper to the SMTP server set
        // (netDumbster on a free port).
        [Fact]
        public void TesterReportIsMailed()
        {
            host.Server.Testers.Add("tess");
            using (netDumbster.smtp.SimpleSmtpServer smtp = netDumbster.smtp.SimpleSmtpServer.Start())
            {
                ReportHelper.SmtpHost = "127.0.0.1";
                ReportHelper.SmtpPort = smtp.Configuration.Port;
                AtHome("tess");
                Do("call HomeLogic.LeagueButton");
                At("10_leagueResults");
                Do("wait 1", "call resultsPlayBtn.pressBtn");
                At("bidding");
                Do("wait 1", "call reportBtnBehaviour.launchReportPopup", "wait 1", "set PopupErrorReportLogic.comment.text Wrong_bid",
                    "call PopupErrorReportLogic.acceptBtn.onClick.Invoke");
                Until(() => smtp.ReceivedEmailCount == 1);
                Deal deal = ConnectionHelper<DealManager>.Instance.getCurrentDeal(gamesMode.league);
                Assert.StartsWith("Ann Smith - ", smtp.ReceivedEmail[0].Headers["Subject"]);
                string report = smtp.ReceivedEmail[0].MessageParts[0].BodyData;
                Assert.Contains("<strong>Nickname:</strong> tess", report);
                Assert.Contains("<strong> DealID:</strong> " + deal.getId(), report);
                Assert.Contains("<em>Wrong_bid</em>", report);
            }
        }
    }
}
