using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using Xunit;
using ZentaRa.Bidding;
using ZentaRa.Bidding.ExtendedModel;
using ZentaRa.Model;
using ZentaRa.Utilities;

namespace ZentaRa.Tests
{
    // BidSystemPreferences.Instance is shared: tests that set its options run apart from the rest.
    [CollectionDefinition("Bidding preferences", DisableParallelization = true)]
    public class BiddingPreferencesCollection { }

    // Drives 003 and 001 the way 006's BiddingLogic does: maps and rule files from
    // 006_ZentaRa/StreamingAssets/rules, one Bidding per deal.
    [Collection("Bidding preferences")]
    public class ModelBiddingTests
    {
        // N 15 HP balanced, S 10 HP: the shipped rules bid 1NT - 3NT.
        const string Deal = "N:AK32.KJ3.Q84.K92 QJ9.T98.KJ32.864 T764.A54.A76.QJ3 85.Q762.T95.AT75";

        static readonly string Rules = Repository.StreamingAssets + "/rules";

        // Paths from nextPath() start with a slash, as BiddingLogic.loadXML expects.
        static XElement Load(string path) => XElement.Load(Rules + path);

        static Bidding.Bidding NewBidding(string pbn, Vulnerability v = Vulnerability.None)
        {
            BidSystemPreferences bsp = BidSystemPreferences.Instance;
            XElement map = Load("/" + bsp.System + "/map.xml");
            XElement defaultMap = Load("/" + BidSystemPreferences.DefaultInstance.System + "/map.xml");
            XElement secondaryMap = bsp.HasSecondarySystem ? Load("/" + bsp.SecondarySystem + "/map.xml") : null;
            return new Bidding.Bidding(Utils.PBNtoDictionary(pbn), map, secondaryMap, defaultMap, v, Utils.stringToPosition(pbn.Substring(0, 1)), bsp);
        }

        static string Calls(Bidding.Bidding b) => string.Join(" ", b.AllPlayedBidCard.Select(x => x.getName()));

        [Fact]
        public void DealtDeckRoundTripsThroughPbn()
        {
            BidSystemPreferences bsp = BidSystemPreferences.Instance;
            Bidding.Bidding dealt = new Bidding.Bidding(PractiseMode.declarer, Load("/" + bsp.System + "/map.xml"), null,
                Load("/" + BidSystemPreferences.DefaultInstance.System + "/map.xml"), bsp);

            Dictionary<Position, List<Card>> hands = Utils.PBNtoDictionary(dealt.PBN);
            Assert.Equal(52, hands.Values.SelectMany(h => h).Distinct().Count());
            foreach (Player p in dealt.Players)
                Assert.Equal(p.Hand.OrderBy(c => c), hands[p.Position].OrderBy(c => c));
            // declarer practice: N+S hold at least 22 HP.
            Assert.True(new Hand(hands[Position.N]).numHP() + new Hand(hands[Position.S]).numHP() >= 22);

            // Built again from the PBN hands, the deal writes the same PBN (ranks high to low).
            Assert.Equal(dealt.PBN, NewBidding(dealt.PBN).PBN);
        }

        [Fact]
        public void RobotsBidAWholeAuction()
        {
            Bidding.Bidding b = NewBidding(Deal);

            Assert.True(b.playAllBid(Rules));

            Assert.Equal("1NT PASS 3NT PASS PASS PASS", Calls(b));
            Assert.Equal("3NT", b.getContract().ToString());
            Assert.Equal(Position.N, b.getDeclarer());
            Assert.Equal(Position.E, b.getOpener());
        }

        [Fact]
        public void HumanCallThenRobots()
        {
            Bidding.Bidding b = NewBidding(Deal);
            while (!b.isDeal())
            {
                b.nextTurn(Load(b.nextPath()));
                // South is the human: 2NT instead of the robots' 3NT, chosen from the bid box.
                if (b.Active.Position == Position.S) b.playTurn(b.Active.BidBox.findInBidBox("2NT"));
                else b.playTurnRobot();
            }

            Assert.Equal("1NT PASS 2NT PASS PASS PASS", Calls(b));
            Assert.Equal("2NT", b.getContract().ToString());
            // North bid notrump first, so North declares.
            Assert.Equal(Position.N, b.getDeclarer());
        }

        [Fact]
        public void BidExplanationComesFromTheRule()
        {
            Bidding.Bidding b = NewBidding(Deal);
            b.nextTurn(Load(b.nextPath()));

            BoxInfo info = b.infoAboutBoxCard("1NT");

            Assert.Equal("Op1NT", info.getElement(BoxInfoElement.idinfo));
            Assert.Equal("HP 15-17", info.getElement(BoxInfoElement.ownpoints));
            Assert.StartsWith("A strong and balanced hand", InfoMessages.Instance.getInfoMessage(info.getElement(BoxInfoElement.idinfo)));
        }

        [Fact]
        public void PassedOutDeal()
        {
            // 9 to 11 HP in every hand: nobody opens.
            Bidding.Bidding b = NewBidding("N:AJ32.K43.Q84.932 KQ9.QT9.J32.Q876 T764.A85.K76.A54 85.J762.AT95.KJT");

            Assert.True(b.playAllBid(Rules));

            Assert.Equal("PASS PASS PASS PASS", Calls(b));
            Assert.True(b.getContract().isPass());
        }

        // A rule file the dealer loads in place of the shipped one.
        static XElement RuleFile(string rule) => XElement.Parse("<rules>" + rule +
            "<rule bidcard=\"PASS\"><evaluator type=\"AND\"><comparable type=\"ComparableBetweenHP\"><parameters min=\"0\" max=\"37\"/></comparable></evaluator></rule></rules>");

        [Fact]
        public void UnknownComparableTypeStopsTheLoad()
        {
            Bidding.Bidding b = NewBidding(Deal);
            b.nextPath();
            Exception e = Assert.Throws<GenerateComparableException>(() => b.nextTurn(RuleFile(
                "<rule bidcard=\"1C\"><evaluator type=\"AND\"><comparable type=\"ComparableNoSuch\"><parameters/></comparable></evaluator></rule>")));
            Assert.Contains("ComparableNoSuch", e.Message);
            Assert.Contains("Bid: 1C", e.Message);
        }

        [Fact]
        public void RuleWithoutEvaluatorStopsTheLoad()
        {
            Bidding.Bidding b = NewBidding(Deal);
            b.nextPath();
            Assert.Throws<NullReferenceException>(() => b.nextTurn(RuleFile("<rule bidcard=\"1C\"/>")));
        }

        // The dealer N sees the deal's vulnerability from its own side.
        [Theory]
        [InlineData(Vulnerability.NS, "We")]
        [InlineData(Vulnerability.EW, "They")]
        [InlineData(Vulnerability.None, "none")]
        [InlineData(Vulnerability.All, "All")]
        public void VulnerabilityRuleSeesOwnSide(Vulnerability v, string seen)
        {
            Bidding.Bidding b = NewBidding(Deal, v);
            b.nextPath();
            b.nextTurn(RuleFile("<rule bidcard=\"7NT\"><evaluator type=\"AND\"><comparable type=\"ComparableVulnerability\"><parameters vulnerability=\""
                + seen + "\"/></comparable></evaluator></rule>"));

            Assert.Equal("7NT", b.playTurnRobot().getName());
        }

        // A rule whose comparables are written "Type attributes;Type attributes", e.g. "NumAces min='0' max='0'".
        static string Rule(string bid, string comparables, string type = "AND") => "<rule bidcard=\"" + bid + "\"><evaluator type=\"" + type + "\">"
            + string.Concat(comparables.Split(';').Select(c => "<comparable type=\"Comparable" + c.Split(' ')[0] + "\"><parameters " + c.Substring(c.IndexOf(' ')) + "/></comparable>"))
            + "</evaluator></rule>";

        // What the dealer's bid promises, as the bid box explains it: the honour points a range of
        // HDP leaves (HDP less at most 9 distribution points, never below 0) and the length points
        // past eight cards of a long suit.
        [Theory]
        [InlineData("AND", "BetweenHDP min='0' max='2'", "HP 0-2", "HP 0+")]
        [InlineData("AND", "BetweenHDP min='20' max='22'", "DP 20-22", "HP 11+")]
        // 13 spades: 10 HP, 9 DP and 5 length points.
        [InlineData("OR", "NumSuitCard min='13' max='13' suit='S';BetweenHDP min='24' max='24'", "DP 24", "HP 10+")]
        // At most one heart, diamond and club: ten spades or more, 2 length points.
        [InlineData("AND", "NumSuitCard min='0' max='1' suit='H';NumSuitCard min='0' max='1' suit='D';NumSuitCard min='0' max='1' suit='C';BetweenHDP min='0' max='12'", "DP 4-12", "DP 2+")]
        public void RulePromisesPointRanges(string type, string comparables, string own, string team)
        {
            Bidding.Bidding b = NewBidding(Deal);
            b.nextPath();
            b.nextTurn(RuleFile(Rule("1C", comparables, type)));

            BoxInfo info = b.infoAboutBoxCard("1C");

            Assert.Equal(own, info.getElement(BoxInfoElement.ownpoints));
            Assert.Equal(team, info.getElement(BoxInfoElement.teampoints));
        }

        // The active seat makes the call its rule file promises.
        static void Call(Bidding.Bidding b, string bid, string promise)
        {
            b.nextPath();
            b.nextTurn(RuleFile(bid == "PASS" ? "" : Rule(bid, promise)));
            b.playTurn(b.Active.BidBox.findInBidBox(bid));
        }

        // After W's pass N, with the spade and heart kings but not the spade queen, passes: no bid
        // yet for LevelBid, and no OR alternative holds.
        [Theory]
        [InlineData("AND", "LevelBid min='1' max='7'")]
        [InlineData("OR", "NotHasCards cards='12S,13H';NotHasCards cards='12S,13S'")]
        public void RuleThatDoesNotHoldPasses(string type, string comparables)
        {
            Bidding.Bidding b = NewBidding("W:85.Q762.T95.AT75 AK32.KJ3.Q84.K92 QJ9.T98.KJ32.864 T764.A54.A76.QJ3");
            Call(b, "PASS", null);
            b.nextPath();
            b.nextTurn(RuleFile(Rule("7NT", comparables, type)));

            Assert.Equal("PASS", b.playTurnRobot().getName());
        }

        // N holds one ace and three kings, and E, S and W each show none, so the count falls short
        // of four. Partner's "none" still leaves it 0-24 HP: only the count is bounded, not the points.
        [Theory]
        [InlineData("NumAces")]
        [InlineData("NumKings")]
        public void CountThatDoesNotAddUpKeepsPartnersPoints(string count)
        {
            Bidding.Bidding b = NewBidding(Deal);
            Call(b, "PASS", null);
            foreach (string bid in new[] { "1C", "1D", "1H" }) Call(b, bid, count + " min='0' max='0'");
            b.nextPath();
            b.nextTurn(RuleFile(Rule("7NT", "PartnerHonorPoints min='0' max='3'") + Rule("6NT", "PartnerHonorPoints min='0' max='24'")));

            Assert.Equal("6NT", b.playTurnRobot().getName());
        }

        // Roman key-card, kings asked apart (RKC_DISTINCT): after its own five of the agreed suit N
        // does not count that suit's king, so its three kings (spades, hearts, diamonds) answer as two.
        [Theory]
        [InlineData("D")]
        [InlineData("H")]
        public void FiveLevelBidDropsTrumpKing(string suit)
        {
            BidSystemPreferences.Instance.loadPrefences(new Dictionary<Preferences, int> { { Preferences.CGerber, RomanPreferences.RKC_DISTINCT } });
            try
            {
                Bidding.Bidding b = NewBidding("N:AK32.KJ3.KQ84.92 QJ9.T98.J32.K864 T764.A54.A76.QJ3 85.Q762.T95.AT75");
                Call(b, "5" + suit, "NumSuitCard min='5' max='13' suit='" + suit + "'");
                Call(b, "PASS", null);
                Call(b, "5NT", "NumSuitCard min='4' max='13' suit='" + suit + "'");
                Call(b, "PASS", null);
                b.nextPath();
                b.nextTurn(RuleFile(Rule("7NT", "KingsBlackwood nums='2'")));

                Assert.Equal("7NT", b.playTurnRobot().getName());
            }
            finally
            {
                BidSystemPreferences.Instance.loadPrefences(new Dictionary<Preferences, int> { { Preferences.CGerber, 0 } });
            }
        }
    }
}
