using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using UnityEngine;
using UnityEngine.Headless;
using Xunit;
using ZentaRa.Bidding.ExtendedModel;
using ZentaRa.Client;
using ZentaRa.ConnectionManager;
using ZentaRa.Model;
using ZentaRa.Utilities;
using FenroTor.Definitions;

namespace ZentaRa.Tests
{
    /// <summary>
    /// The game's deals from the start (examples/Host) against the stand-in game server: bidding with the robots of the
    /// rule files, card play with 007's robots and solver, the score, ranked deals and their results.
    /// </summary>
    [Collection("Game server")]
    public class GamePlayTests : HostStartTests, IClassFixture<HostStart>
    {
        public GamePlayTests(HostStart host) : base(host) { }

        void Do(params string[] commands)
        {
            foreach (string c in commands) host.Start.Execute(c);
        }


        /// <summary>At 02_home as a new player of that name.</summary>
        void AtHome(string nick)
        {
            Until(() => Scene == "01_main" || Scene == "02_home");
            if (Scene != "01_main") Do("call topbarLogic.LogoutBtnBehaviour");
            At("01_main");
            Host.Run(1);
            Do(HostStart.Register(nick));
            Until(() => host.Printed.ToString().Contains("popup popup.Title.ActivateMail"));
            Do("call PopupLogic.closeBtn.onClick.Invoke", "call MainLogic.LoginButton", "set LoginLogic.inputUserId.text " + nick,
                "set LoginLogic.inputUserPass.text secret1", "call LoginLogic.SignInButton");
            At("02_home");
            Host.Run(1);
        }

        // Jobs 2 and 3 through the jobs 10_leagueResults and its play button run (the scenes' roots aside): a new
        // player's league history holds the current league; a league deal got from the server stand-in (PGP) by
        // DealManager, bid by the robots from the rule files and played by 007's robots with the solver, is uploaded,
        // scored, and ranks the player with it.
        [Fact]
        public void LeagueDealPlayedUploadedAndOnLeagueResults()
        {
            AtHome("leo");
            List<HistoricScore> history = null;
            Exception error = null;
            RankedGame<LeagueHelper>.Instance.getHistoricScoreAsync(h => history = h, e => error = e);
            Until(() => history != null || error != null);
            Assert.Null(error);
            Assert.Equal(0, Assert.Single(history).Score);

            Deal deal = PlayDeal(gamesMode.league);
            Assert.Equal(host.Server.DealtPbn(deal.getId()), ZentaRa.Client.Crypto.getInstance().DecryptPgpData(deal.getPBN()));

            List<LeagueRank> rank = null;
            RankedGame<LeagueHelper>.Instance.refreshRankings(false);
            RankedGame<LeagueHelper>.Instance.getRankAsync(false, r => rank = r, e => error = e);
            Until(() => rank != null || error != null);
            Assert.Null(error);
            Assert.Equal(1, Assert.Single(rank).Deals);
        }

        static readonly string Rules = Repository.StreamingAssets + "/rules";

        /// <summary>A deal of that mode loaded, bid by the robots of the rule files, played by 007 (claimed by the player on turn
        /// after claimAt cards) and uploaded (a passed-out deal as it is, as AlertContractLogic does).</summary>
        internal static Deal PlayDeal(gamesMode mode, int claimAt = -1)
        {
            Exception error = null;
            bool loaded = false;
            ConnectionHelper<DealManager>.Instance.loadDeal(mode, () => loaded = true, e => error = e);
            Assert.True(Host.RunUntil(() => loaded || error != null, 15));
            Assert.Null(error);
            Deal deal = ConnectionHelper<DealManager>.Instance.getCurrentDeal(mode);
            BidSystemPreferences bsp = BidSystemPreferences.Instance;
            XElement map = XElement.Load(Rules + "/" + bsp.System + "/map.xml");
            ZentaRa.Bidding.Bidding b = new ZentaRa.Bidding.Bidding(deal.getHand(), map, null, map, deal.getVulnerability(), deal.getDealer(), bsp);
            Assert.True(b.playAllBid(Rules));
            deal.setAuction(b.AllPlayedBidCard);
            bool uploaded = false;
            if (b.getContract() == null)
                ConnectionHelper<DealManager>.Instance.uploadCurrentDeal(mode, () => uploaded = true, e => error = e);
            else
            {
                deal.setContract(b.getContract());
                deal.setDeclarer(b.getDeclarer());
                ZentaRa.Play.Play play = new ZentaRa.Play.Play(deal.getHand(), Utils.nextPlayer(b.getDeclarer()), deal.getVulnerability(),
                    b.getContract(), b.allPlayedBidCardPosition(), new ZentaRa.Play.DDSSolver(), true);
                while (!play.isPlayEnd() && play.NumCardsPlayed != claimAt)
                {
                    play.playTurnRobot();
                    play.nextTurn();
                }
                if (!play.isPlayEnd()) play.claim(0);
                ConnectionHelper<DealManager>.Instance.uploadCurrentDeal(mode, play, () => uploaded = true, e => error = e);
            }
            Assert.True(Host.RunUntil(() => uploaded || error != null, 30));
            Assert.Null(error);
            return deal;
        }

        // The shipped rules: a hand of 22 points or more opens the strong 2C, the responder waits with 2D and the
        // opener's rebid shows its hand, up to game.
        [Theory]
        [InlineData("N:AKQ2.AK3.A32.K32 J987.QJ9.KJ9.QJ9 T54.T54.QT5.AT54 63.8762.8764.876", "2C PASS 2D PASS 2NT PASS 3NT PASS PASS PASS")]
        [InlineData("N:AKQ32.AK3.A3.K32 J987.QJ9.KJ9.QJ9 T54.T54.QT52.AT5 6.87652.87654.876", "2C PASS 2D PASS 2S PASS 4S PASS PASS PASS")]
        [InlineData("N:AKQ3.AK32.AK3.K3 J987.QJ9.QJ9.QJ9 T54.T54.T542.AT5 62.876.876.87642", "2C PASS 2D PASS 3NT PASS PASS PASS")]
        public void StrongHandOpensTwoClubsAndRebids(string pbn, string calls)
        {
            BidSystemPreferences bsp = BidSystemPreferences.Instance;
            XElement map = XElement.Load(Rules + "/" + bsp.System + "/map.xml");
            ZentaRa.Bidding.Bidding b = new ZentaRa.Bidding.Bidding(Utils.PBNtoDictionary(pbn), map, null, map, Vulnerability.None, Position.N, bsp);
            Assert.True(b.playAllBid(Rules));
            Assert.Equal(calls, string.Join(" ", b.AllPlayedBidCard.Select(x => x.getName())));
        }
    }
}
