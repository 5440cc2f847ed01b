using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using FenroTor.Definitions;
using Xunit;
using ZentaRa.Client;
using ZentaRa.Bidding.ExtendedModel;
using ZentaRa.Model;
using ZentaRa.Play;
using ZentaRa.Utilities;

namespace ZentaRa.Tests
{
    // Drives 007 the way 006's PlayStateMachine and PlayLogic do: one Play per deal over a DDSSolver
    // (the native stand-in in stubs/dds over libdds), robots through playTurnRobot, the human's
    // cards through playTurn, nextTurn after each card. The solver and the 007 singletons are
    // process-wide, so these tests run one at a time, in the collection of the host's and GamePlayTests' robots.
    [Collection("Game server")]
    public class PlayTests
    {
        // Reference deal of the gaps map (double-dummy table known).
        const string Sample = "S:AQJ987.8532.84.K T5.K4.652.A98542 K6.QJT976.QT7.Q6 432.A.AKJ93.JT73";

        static readonly string Rules = Repository.StreamingAssets + "/rules";

        static XElement Load(string path) => XElement.Load(Rules + path);

        static Card C(string name) => Utils.PBNCard(name);

        // An auction where nobody promised anything.
        static Dictionary<Position, List<BidCard>> Passes() =>
            ((Position[])Enum.GetValues(typeof(Position))).ToDictionary(p => p, p => new List<BidCard> { new BidCard(Special.PASS) });

        // As PlayStateMachine builds it: the second argument is the opening leader.
        static Play.Play NewPlay(string pbn, string contract, Position declarer, Dictionary<Position, List<BidCard>> bids = null)
        {
            Play.Play play = new Play.Play(Utils.PBNtoDictionary(pbn), Utils.nextPlayer(declarer), Vulnerability.None,
                new Contract(contract), bids ?? Passes(), new DDSSolver(), true);
            play.ActiveOpeningLeading = true;
            return play;
        }

        // The human's cards, each followed by nextTurn as PlayLogic does.
        static void PlayCards(Play.Play play, params string[] cards)
        {
            foreach (string c in cards)
            {
                play.playTurn(C(c));
                play.nextTurn();
            }
        }

        static Bidding.Bidding Auction(string pbn)
        {
            BidSystemPreferences bsp = BidSystemPreferences.Instance;
            Bidding.Bidding b = new Bidding.Bidding(Utils.PBNtoDictionary(pbn), Load("/" + bsp.System + "/map.xml"), null,
                Load("/" + BidSystemPreferences.DefaultInstance.System + "/map.xml"), Vulnerability.None, Utils.stringToPosition(pbn.Substring(0, 1)), bsp);
            Assert.True(b.playAllBid(Rules));
            return b;
        }

        [Theory]
        // 3NT by S. After two tricks East is on lead with AKQJT98 of clubs: the clubs must go
        // now, any other lead lets declarer run eleven tricks.
        [InlineData("N:KQJ.KQJ.KQJT.765 54.543.A.AKQJT98 AT98.AT98.987.43 7632.762.65432.2", "3NT", Position.S,
            "S2 SJ S4 SA D9 D2 DT DA", "CA")]
        // 3NT by S. West, on lead after six tricks: a heart gives declarer exactly nine tricks
        // wherever the unseen cards lie, a diamond sets 3NT in some layouts and gives
        // overtricks in the others. For the defenders the chance to set it is worth more.
        [InlineData("S:K982.JT.9765.T53 .AQ876.KQ4.K9872 AJT743.K3.A2.AQ6 Q65.9542.JT83.J4", "3NT", Position.S,
            "DK DA D8 D9 SA SQ S9 C9 S4 S6 S8 C8 SK H8 S3 S5 HJ HA H3 H2 DQ D2 DJ D7", "D4")]
        // 4NT by W. West won the third trick and leads: the heart jack makes the contract in every
        // layout, counted with the trick just won.
        [InlineData("S:JT4.K965.54.KJ98 K75.AJT7.6.AQ762 A962..QT9872.543 Q83.Q8432.AKJ3.T", "4NT", Position.W,
            "D2 DJ D5 D6 S3 S4 SK SA C5 CT CJ CQ", "HJ")]
        public void RobotPlaysForTheContract(string deal, string contract, Position declarer, string played, string card)
        {
            Play.Play play = NewPlay(deal, contract, declarer);
            PlayCards(play, played.Split(' '));

            Assert.Equal(C(card), play.playTurnRobot());
        }

        [Fact]
        public void RobotOpeningLeadAfterTheAuction()
        {
            // E opens 1D, W ends in 1NT: North leads the queen from its QJT976 hearts.
            Bidding.Bidding b = Auction(Sample);
            Assert.Equal("1NT", b.getContract().ToString());
            Play.Play play = new Play.Play(Utils.PBNtoDictionary(Sample), Position.N, Vulnerability.None, b.getContract(),
                b.allPlayedBidCardPosition(), new DDSSolver(), true);
            play.ActiveOpeningLeading = true;

            Card lead = play.playTurnRobot();

            Assert.Equal(C("HQ"), lead);
            Assert.NotEmpty(lead.Signal);
            Assert.Equal(lead, play.allPlayedTricks().Single().getCard(Position.N));
            Assert.DoesNotContain(lead, play.getHand(Position.N));
        }

        [Theory]
        // Against 7NT without an ace, the king is led only with its queen.
        [InlineData("S:AQJ.AJ32.AKQ.AKQ K32.KQ4.8765.432 T987.T98.JT9.JT9 654.765.432.8765", "7NT", "HK")]
        // Against 6H, KQ92 of spades is no sequence to lead from; the search goes on to QJ5 of diamonds.
        [InlineData("S:AJT.AKQJ.AK4.AK3 KQ92.843.QJ5.762 8765.T9.T9876.QJ 43.7652.32.T9854", "6H", "DQ")]
        public void RobotOpeningLeadAgainstASlam(string deal, string contract, string lead)
        {
            Assert.Equal(C(lead), NewPlay(deal, contract, Position.S).playTurnRobot());
        }

        [Fact]
        public void BestContractGivesTheDoubleDummyTable()
        {
            BestContract best = new BestContract(Sample, new DDSSolver());

            // Tricks per declarer, strains C D H S NT.
            int[] ns = { 2, 3, 8, 8, 5 }, ew = { 10, 9, 5, 5, 7 };
            BidSuit[] strains = { BidSuit.C, BidSuit.D, BidSuit.H, BidSuit.S, BidSuit.NT };
            for (int i = 0; i < 5; i++)
            {
                Assert.Equal(ns[i], best.getAllMaxTricks(strains[i], Position.N));
                Assert.Equal(ns[i], best.getAllMaxTricks(strains[i], Position.S));
                Assert.Equal(ew[i], best.getAllMaxTricks(strains[i], Position.E));
                Assert.Equal(ew[i], best.getAllMaxTricks(strains[i], Position.W));
            }
            Assert.Equal(8, best.getMaxTricks(BidSuit.S, Position.S));
            Assert.Equal(2, best.getMaxContract(BidSuit.S, Position.S));
            Assert.Equal(0, best.getMaxTricks(BidSuit.NT, Position.N));
            Assert.Equal(4, best.getMaxContract(BidSuit.C, Position.W));
        }

        // The client's cached table (006) keeps each seat and strain apart.
        [Fact]
        public void MaxTricksKeepsTheTableOfTheDeal()
        {
            MaxTricks table = new MaxTricks(new BestContract(Sample, new DDSSolver()), new Deal(Sample, Vulnerability.None, Position.S), gamesMode.practise);

            Assert.Equal(8, table.Tricks(BidSuit.H, Position.N));
            Assert.Equal(10, table.Tricks(BidSuit.C, Position.W));
            Assert.Equal(7, table.Tricks(BidSuit.NT, Position.E));
            Assert.Equal(4, table.MaxContract(BidSuit.C, Position.E));
            Assert.Equal(0, table.MaxContract(BidSuit.NT, Position.S));
        }

        [Theory]
        [InlineData("3NT", Vulnerability.None, Position.N, 9, 400)]
        [InlineData("4H", Vulnerability.NS, Position.S, 11, 650)]
        [InlineData("6NT", Vulnerability.EW, Position.W, 12, 1440)]
        [InlineData("1C XX", Vulnerability.None, Position.S, 7, 230)]
        [InlineData("4S X", Vulnerability.EW, Position.E, 8, -500)]
        [InlineData("3NT X", Vulnerability.None, Position.N, 5, -800)]
        [InlineData("2S", Vulnerability.All, Position.S, 6, -200)]
        public void ScoreOfTheDeclarer(string contract, Vulnerability vul, Position declarer, int tricks, int score)
        {
            Assert.Equal(score, PointsCalculator.calculateScore(new Contract(contract), vul, declarer, tricks));
            Assert.Equal(score, PointsCalculator.scoreSummary(new Contract(contract), vul, declarer, tricks)["Total"]);
        }

        [Fact]
        public void ScoreSummaryAndImps()
        {
            Dictionary<string, int> summary = PointsCalculator.scoreSummary(new Contract("4H"), Vulnerability.NS, Position.S, 11);
            Assert.Equal(120, summary["Contract"]);
            Assert.Equal(500, summary["GameBonus"]);
            Assert.Equal(650, summary["Total"]);

            Assert.Equal(-5, PointsCalculator.calculateIMP(420, 620));
            Assert.Equal(13, PointsCalculator.calculateIMP(650, -100));
            Assert.Equal(0, PointsCalculator.calculateIMP(430, 420));
        }

        [Theory]
        [InlineData(5, Claim.accepted)]
        [InlineData(4, Claim.refused)]
        public void ClaimJudgedByTheSolver(int losers, Claim status)
        {
            // 2S by S after West's king of hearts: double dummy NS take 8 of the 13 tricks.
            Play.Play play = NewPlay(Sample, "2S", Position.S);
            PlayCards(play, "HK");

            play.claim(losers);

            Assert.Equal(status, play.StatusClaim);
            Assert.True(play.isPlayEnd());
            Assert.Equal(8, play.numWinTricks(Position.S));
            Assert.Equal(5, play.numWinTricks(Position.W));
            Assert.Equal(110, play.getScore());
        }

        [Fact]
        public void RobotsPlayAWholeDeal()
        {
            // 1NT - 3NT by North, as the bidding engine bids it.
            const string deal = "N:AK32.KJ3.Q84.K92 QJ9.T98.KJ32.864 T764.A54.A76.QJ3 85.Q762.T95.AT75";
            Bidding.Bidding b = Auction(deal);
            Play.Play play = new Play.Play(Utils.PBNtoDictionary(deal), Utils.nextPlayer(b.getDeclarer()), Vulnerability.None,
                b.getContract(), b.allPlayedBidCardPosition(), new DDSSolver(), true);
            play.ActiveOpeningLeading = true;
            Dictionary<Position, List<Card>> left = Utils.PBNtoDictionary(deal);

            while (!play.isPlayEnd())
            {
                Position p = play.ActivePlayer;
                Card c = play.playTurnRobot();
                Trick t = play.allPlayedTricks().Last();
                // A legal card: from the hand, following the suit led when it can.
                Assert.True(left[p].Remove(c));
                Assert.True(c.Suit == t.selectedSuit() || left[p].All(x => x.Suit != t.selectedSuit()));
                play.nextTurn();
            }

            Assert.Equal(Position.N, play.getDeclarer());
            Assert.Equal(52, play.NumCardsPlayed);
            Assert.Equal(13, play.allPlayedTricks().Count(t => t.Complete));
            Assert.All(left.Values, Assert.Empty);
            int tricks = play.numWinTricks(Position.N);
            Assert.Equal(13, tricks + play.numWinTricks(Position.E));
            Assert.Equal(PointsCalculator.calculateScore(b.getContract(), Vulnerability.None, Position.N, tricks), play.getScore());
            Assert.Equal(play.getScore(), play.getScoreSummary()["Total"]);
        }

        [Theory]
        [InlineData("2S", Position.S, 1)]
        [InlineData("2NT", Position.E, 2)]
        public void TrickWinnerWithAndWithoutTrumps(string contract, Position winner, int tricksEW)
        {
            // West cashes the club ace, then leads a club that South cannot follow.
            Play.Play play = NewPlay(Sample, contract, Position.S);
            PlayCards(play, "CA", "CQ", "C3", "CK", "C2", "C6", "CT", "S7");

            Assert.Equal(winner, play.lastWinner());
            Assert.Equal(winner, play.ActivePlayer);
            Assert.Equal(tricksEW, play.numWinTricks(Position.W));
            // The solver follows: the winner's robot plays on from its own hand.
            Card next = play.playTurnRobot();
            Assert.DoesNotContain(next, play.getHand(winner));
            Assert.Equal(10, play.getHand(winner).Count);
        }

        [Theory]
        [InlineData(Sample, "C7", true)]
        [InlineData("S:AQJ987.8532.84.K T5.K4.652.AJT542 K6.QJT976.QT7.Q6 432.A.AKJ93.9873", "C3", false)]
        public void DefenderSignalsAttitudeUnderPartnersAce(string deal, string card, bool like)
        {
            // West leads the club ace; East cannot beat it and shows attitude: high with the
            // jack to four, low without an honour.
            Play.Play play = NewPlay(deal, "2S", Position.S);
            PlayCards(play, "CA", "C6");

            Card c = play.playTurnRobot();

            Assert.Equal(C(card), c);
            Assert.Equal(SignCardPlay.Attitude, c.FirstSign);
            Assert.Equal(like, c.LikeSuit);
            Assert.Equal(4, c.SignalsPerUser.Count);
        }

        // The robots' guess of the hidden hands scores a hand by the opening lead's signals: a singleton
        // lead fits the hand with that one card in the suit, for the most points, and not the hand with two.
        [Fact]
        public void OpeningLeadSignalScoresTheHandsThatFitIt()
        {
            InfoPlayerBid leader = new InfoPlayerBid(Position.W, new List<BidCard> { new BidCard(Special.PASS) }) { OpeningLead = C("SK") };
            leader.updateSignals(Suit.S, Signalling.Singleton);
            ConditionOpener condition = new ConditionOpener(new Contract("3NT"));
            Func<string, Hand> hand = cards => new Hand(cards.Split(' ').Select(C).ToList());

            Assert.Equal(condition.maxPoints(), condition.evaluate(hand("SK HA HQ H3 H2 DK D5 D4 D3 D2 C4 C3 C2"), leader));
            Assert.Equal(0, condition.evaluate(hand("SK S2 HA HQ H3 H2 DK D5 D4 D3 C4 C3 C2"), leader));
        }

        [Theory]
        [InlineData(true, Claim.autoH, 13)]
        [InlineData(false, Claim.no, 1)]
        public void AutoClaimAskedWhenTheSideOnLeadTakesTheRest(bool accept, Claim status, int tricksNS)
        {
            // 7NT by S, all the top cards with North.
            Play.Play play = NewPlay("N:AKQJ.AKQ.AKQ.AKQ 765.876.876.7654 T98.JT9.JT9.JT98 432.5432.5432.32", "7NT", Position.S);
            PlayCards(play, "S2", "SA", "S5", "S8");
            Assert.Equal(Claim.ask, play.StatusClaim);

            play.answerAutoClaim(accept);

            Assert.Equal(status, play.StatusClaim);
            Assert.Equal(accept, play.isPlayEnd());
            Assert.Equal(tricksNS, play.numWinTricks(Position.N));
            if (!accept)
            {
                // Declined, it is not asked again.
                PlayCards(play, "SK", "S6", "S9", "S3");
                Assert.Equal(Claim.no, play.StatusClaim);
            }
        }
    }
}
