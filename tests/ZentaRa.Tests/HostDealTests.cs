using System;
using System.Linq;
using UnityEngine.Headless;
using Xunit;
using ZentaRa.ConnectionManager;
using ZentaRa.Model;
using ZentaRa.Start;

namespace ZentaRa.Tests
{
    /// <summary>
    /// A deal from the start (examples/Host), as the player takes it: the robots bid from the rule files, the
    /// player's calls and cards go through the bidbox's and the cards' own touch methods, the robots play with
    /// 007's Play, and the Score screen scores the deal.
    /// </summary>
    [Collection("Game server")]
    public class HostDealTests : HostStartTests, IClassFixture<HostStart>
    {
        public HostDealTests(HostStart host) : base(host, 30) { }

        static BiddingLogic Bid { get { return BidManagerRefs.bidManager; } }

        void Do(params string[] commands) { foreach (string c in commands) host.Start.Execute(c); }
        /// <summary>At 02_home as a new player (its password remembered, for a fresh start).</summary>
        void AtHome(string nick, string name)
        {
            AtMain();
            Do(HostStart.Register(nick, name));
            Do("wait 2", "call PopupLogic.closeBtn.onClick.Invoke", "call MainLogic.LoginButton", "set LoginLogic.inputUserId.text " + nick,
                "set LoginLogic.inputUserPass.text secret1", "call LoginLogic.RememberPassButton", "call LoginLogic.SignInButton");
            At("02_home");
        }

        // South's turn, after the calls made so far (isHumanTurn stays set until the next robot's turn).
        bool SouthToCall(int calls) { return Bid.isHumanTurn && Bid.bidding.Active.Position == Position.S && Bid.bidding.AllPlayedBidCard.Count > calls; }

        /// <summary>At each of South's turns the player touches a card of the bidbox twice (select, play): the given calls, then Pass.</summary>
        void Auction(params string[] calls)
        {
            Until(() => Bid != null && Bid.bidding != null);
            int next = 0, count = -1;
            while (true)
            {
                Until(() => Bid.bidding.isDeal() || SouthToCall(count));
                if (Bid.bidding.isDeal()) return;
                string call = next < calls.Length ? calls[next++] : "PASS";
                string card = (call == "PASS" || call == "X" || call == "XX" ? "specialBidButtons[" : "bidButtons[") + call + "]";
                count = Bid.bidding.AllPlayedBidCard.Count + 1;
                // The first call through its explanation (a long press on the card), whose accept button plays it.
                if (next == 1) Do("call Bidbox." + card + ".LoadBidinfo", "wait 1", "call BidInfoLogic.PlayBid");
                else Do("call Bidbox." + card + ".SelectOrPlay", "call Bidbox." + card + ".SelectOrPlay");
                Assert.Equal(count, Bid.bidding.AllPlayedBidCard.Count);
            }
        }

        /// <summary>From 01_main, logged out: the declarer drill's deal, bid by the robots and South (7NT, then Pass), to cardPlay.</summary>
        void PractiseToCardPlay()
        {
            AtMain();
            mark = host.Printed.ToString().Length;
            Do("call MainLogic.PractiseButton", "wait 1", "call PractiseLogic.btnDeclarer");
            At("bidding");
            Auction("7NT");
            Until(() => Shown("text contractText: "));
            // A touch on the contract's popup goes on to the card play.
            Do("call PopupManager.actualPopup.transform.Button.onClick.Invoke");
            At("cardPlay");
        }

        // Practise without log-in: 01_main → the declarer drill → bidding: the robots bid from the rule files,
        // South's calls through the bidbox; the contract → cardPlay: the robots play with 007's Play, the player's
        // cards by touch; a claim ends the play → the Score screen with the result, the score and the best contracts.
        [Fact]
        public void PractiseDealIsBidAndPlayedToTheScore()
        {
            PractiseToCardPlay();
            Assert.True(Shown("text namecard: 7NT") && Shown("text convention: Natural"));
            Assert.Equal("7NT", Bid.bidding.getContract().ToString().Substring(0, 3));
            // The auction's summary starts under the dealer's column (N, E, S, W): a hidden cell before each seat.
            UnityEngine.Transform calls = PlayManagerRefs.bidAbstractManager.bidContainer;
            Until(() => calls.childCount > 0);
            Assert.Equal(Array.IndexOf(new[] { Position.N, Position.E, Position.S, Position.W }, PlayManagerRefs.playManager.DealPlayed.getDealer()),
                calls.Cast<UnityEngine.Transform>().TakeWhile(c => !c.GetComponent<UnityEngine.UI.Image>().enabled).Count());
            for (int i = 0; i < 2; i++)
            {
                Until(PlayerTurn);
                PlayCard();
            }
            Until(PlayerTurn);
            Do("call PlayLogic.SurrenderClaim", "wait 0.5", "call PopupSurrenderClaimLogic.acceptBtn.onClick.Invoke", "wait 1", "call PopupLogic.closeBtn.onClick.Invoke");
            Until(() => Shown("text txtPoints: "));
            Assert.True(Shown("text contractTxt: <b><color=#000000>7</color></b><sprite=7>") && Shown("text NT: "));
            Assert.True(DataStorage.gameDataSession.maxTricks[FenroTor.Definitions.gamesMode.practise] != null);
        }

        // Logged in, from 02_home: the league's play button (10_leagueResults) gets the next deal from the server; the
        // client stopped after South's first call, the deal's auction is resumed when the screen opens again; the deal
        // played, its result is uploaded and scored by the server, and 10_leagueResults lists it.
        [Fact]
        public void LeagueDealIsResumedPlayedAndScoredByTheServer()
        {
            AtHome("lia", "Lia");
            Do("call HomeLogic.LeagueButton");
            At("10_leagueResults");
            Do("wait 1", "call resultsPlayBtn.pressBtn");
            At("bidding");
            Until(() => Bid != null && Bid.bidding != null && (Bid.bidding.isDeal() || SouthToCall(-1)));
            Do("call Bidbox.bidButtons[7NT].SelectOrPlay", "call Bidbox.bidButtons[7NT].SelectOrPlay", "wait 1");
            string saved = string.Join(" ", Bid.bidding.AllPlayedBidCard);

            host.Begin();
            At("02_home");
            mark = host.Printed.ToString().Length;
            Do("wait 1", "call HomeLogic.LeagueButton");
            At("10_leagueResults");
            // The unfinished deal: the popup's first button (continue) resumes it.
            Do("wait 1", "call resultsPlayBtn.pressBtn");
            Until(() => Shown("popup popup.Title.ContinueHand"));
            Do("call PopupLogic.customBtn.transform.parent[1].Button.onClick.Invoke");
            At("bidding");
            Until(() => Bid != null && Bid.bidding != null && string.Join(" ", Bid.bidding.AllPlayedBidCard).StartsWith(saved));
            Auction();
            Until(() => Shown("text contractText: "));
            Do("call PopupManager.actualPopup.transform.Button.onClick.Invoke");
            At("cardPlay");
            Until(PlayerTurn);
            Do("call PlayLogic.SurrenderClaim", "wait 0.5", "call PopupSurrenderClaimLogic.acceptBtn.onClick.Invoke", "wait 1", "call PopupLogic.closeBtn.onClick.Invoke");
            Until(() => Shown("text mpPercentage: "));
            Do("call PlayLogic.endPlay");
            At("10_leagueResults");
            Until(() => Shown("text nameTxt: Lia") && Shown("text percentageTxt: "));
        }

        /// <summary>
        /// The play button of a results screen: the server's deal bid (7NT; in mini the player's one call names the
        /// contract, and a robot plays after the player's first card) and played to the Score screen, which uploads
        /// it; its continue opens the screen with the result.
        /// </summary>
        void PlayFrom(string screen, string result)
        {
            Do("wait 1", "call resultsPlayBtn.pressBtn");
            At("bidding");
            mark = host.Printed.ToString().Length;
            if (screen == "07_miniResults")
            {
                Until(() => Bid != null && Bid.bidding != null && Bid.isHumanTurn);
                Do("call Bidbox.bidButtons[7NT].SelectOrPlay", "call Bidbox.bidButtons[7NT].SelectOrPlay");
            }
            else Auction("7NT");
            Until(() => Shown("text contractText: "));
            Do("call PopupManager.actualPopup.transform.Button.onClick.Invoke");
            At("cardPlay");
            Until(PlayerTurn);
            if (screen == "07_miniResults")
            {
                // A card of the player's: the next turn comes after a robot's card chosen from every seat's call.
                PlayCard();
                Until(PlayerTurn);
            }
            Do("call PlayLogic.SurrenderClaim", "wait 0.5", "call PopupSurrenderClaimLogic.acceptBtn.onClick.Invoke", "wait 1", "call PopupLogic.closeBtn.onClick.Invoke");
            Until(() => Shown("text txtPoints: ") && ConnectionHelper<DealManager>.Instance.getCurrentDeal(DataStorage.gameDataSession.getGameMode()).isPlayed());
            Do("call PlayLogic.endPlay");
            At(screen);
            Until(() => Shown(result));
        }

        // A mini deal from its screen: 07_miniResults' play button gets it from the server; the player names the
        // contract, the robots play, the result is uploaded and scored, and the screen lists it.
        [Fact]
        public void MiniDealIsPlayedFromItsScreen()
        {
            AtHome("mia", "Mia");
            Do("call HomeLogic.MiniButton");
            At("07_miniResults");
            PlayFrom("07_miniResults", "text nameTxt: Mia");
            Assert.True(Shown("text scoreTxt: "));
        }

        // Blitz from its screen, its first deal passed out (every hand flat, 10 points): uploaded as it is (the
        // pass result), the screen opens again and its play button deals the next deal, played to the blitz total.
        [Fact]
        public void BlitzPassOutIsUploadedAndTheNextDealPlayed()
        {
            host.Server.NextDeal = "N:AJ32.K43.Q32.876 K54.A652.J54.Q32 Q76.QJ7.AT76.J54 T98.T98.K98.AKT9";
            AtHome("pat", "Pat");
            Do("call HomeLogic.BlitzButton");
            At("11_blitzResults");
            Do("wait 1", "call resultsPlayBtn.pressBtn");
            At("bidding");
            mark = host.Printed.ToString().Length;
            Auction();
            Assert.True(Bid.bidding.getContract().isPass());
            var passedOut = DataStorage.gameDataSession.DealToPlay;
            Until(() => Shown("text contractText: "));
            Do("call PopupManager.actualPopup.transform.Button.onClick.Invoke");
            At("11_blitzResults");
            Assert.True(passedOut.isPlayed());
            PlayFrom("11_blitzResults", "text totalScore: ");
            Assert.NotEqual(passedOut.getId(), DataStorage.gameDataSession.DealToPlay.getId());
        }

        // The rules the deal rests on: a call below the last one is refused (its card is blocked: a touch on it calls
        // nothing); a card of another suit than the one to follow is refused (that suit can't be opened); a claim of
        // more tricks than the solver gives is refused (and scored as the solver plays it out).
        [Fact]
        public void InsufficientCallOffSuitCardAndClaimAreRefused()
        {
            PractiseToCardPlay();
            BidboxBidcard oneClub = BidManagerRefs.bidboxManager.bidButtons["1C"];
            oneClub.onClick.AddListener(oneClub.SelectOrPlay);  // as the prefab wires it
            int calls = Bid.bidding.AllPlayedBidCard.Count;
            for (int i = 0; i < 2; i++) { oneClub.OnPointerDown(new UnityEngine.EventSystems.PointerEventData()); oneClub.OnPointerUp(new UnityEngine.EventSystems.PointerEventData()); }
            Assert.Equal(calls, Bid.bidding.AllPlayedBidCard.Count);

            bool followed = false;
            for (int i = 0; i < 12 && !followed; i++)
            {
                Until(PlayerTurn);
                var hand = Pl.Play.getHand(Pl.ActivePlayer);
                if (Pl.MustFollowSuit() && hand.Any(c => c.Suit == Pl.suitToFollow))
                {
                    followed = true;
                    foreach (var suit in Pl.Players[Pl.ActivePlayer].Suits.Where(x => x.Key != Pl.suitToFollow && !x.Value.EmptySuit()))
                        Assert.False(suit.Value.GetComponent<UnityEngine.UI.Button>().interactable);
                }
                PlayCard();
            }
            Assert.True(followed);

            // The deals are random: where the declarer does hold every trick left, the claim is granted; a new deal then.
            for (int deals = 1; ; deals++)
            {
                Until(PlayerTurn);
                Do("call PlayLogic.SurrenderClaim", "wait 0.5", "call PopupSurrenderClaimLogic.acceptBtn.onClick.Invoke", "wait 1");
                if (Pl.Play.StatusClaim == Claim.refused || deals == 4) break;
                PractiseToCardPlay();
            }
            Assert.Equal(Claim.refused, Pl.Play.StatusClaim);
            Assert.True(Shown("popup play.Claim: play.Claim.Rejected"));
            Do("call PopupLogic.closeBtn.onClick.Invoke");
            Until(() => Shown("text txtPoints: "));
        }

        static PlayLogic Pl { get { return PlayManagerRefs.playManager; } }

        bool turnSeen, turnOpen;

        // A robot's signal that stops the play waits for the player's touch on it; an auto-claim offered after a trick
        // (the side on lead takes the rest) is declined, and the play goes on.
        bool PlayerTurn()
        {
            if (Pause._paused && PlayManagerRefs.signalManager.closeSignal.activeSelf) Do("call SignallingLogic.CloseSignal");
            if (Pl != null && Pl.ActualState == PlayStates.AutoClaiming && UnityEngine.Object.FindObjectsOfType<PopupLogic>().Any(p => p.cancelBtn.gameObject.activeSelf))
                Do("call PopupLogic.cancelBtn.onClick.Invoke");
            return HumanToPlay();
        }

        // A new turn of the player's to pick a card (not one the code plays by itself: the only card of the suit to follow,
        // the last one); a turn is new once the state has left HumanDeciding.
        bool HumanToPlay()
        {
            if (Pl == null || Pl.StateMachine == null) return false;
            if (Pl.ActualState != PlayStates.HumanDeciding) { turnSeen = turnOpen = false; return false; }
            if (turnSeen || (Pl.ActivePlayer != Position.S && !(Pl.ActivePlayer == Position.N && (Pl.Dummy == Position.S || Pl.Declarer == Position.S)))) return turnOpen;
            turnSeen = true;
            var hand = Pl.Play.getHand(Pl.ActivePlayer);
            return turnOpen = hand.Count > 1 && !(Pl.MustFollowSuit() && hand.Count(c => c.Suit == Pl.suitToFollow) == 1);
        }

        /// <summary>The player touches a suit (it opens), then a card of it: one of the suit to follow, if held.</summary>
        void PlayCard()
        {
            Position who = Pl.ActivePlayer;
            var hand = Pl.Play.getHand(who);
            Card card = hand.FirstOrDefault(c => Pl.MustFollowSuit() && c.Suit == Pl.suitToFollow) ?? hand[0];
            string suit = "PlayLogic.Players[" + who + "].Suits[" + card.Suit + "]";
            var cells = (System.Collections.Generic.List<PlayCard>)typeof(PlaySuit).GetField("cards", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(Pl.Players[who].Suits[card.Suit]);
            if (!Pl.Players[who].SuitExpanded(card.Suit)) Do("call " + suit + ".ExpandSuit", "wait 1");
            Do("call " + suit + ".cards[" + cells.FindIndex(c => c.Card.ToString() == card.ToString()) + "].PlayCardBtn");
            turnOpen = false;
            Until(() => !Pl.Play.getHand(who).Contains(card));
        }
    }
}
