using System;
using System.IO;
using System.Linq;
using UnityEngine.Headless;
using UnityEngine.SceneManagement;
using Xunit;
using ZentaRa.ConnectionManager;
using ZentaRa.Server;
using ZentaRa.Start;

namespace ZentaRa.Tests
{
    /// <summary>The start (examples/Host) from 00_splash, once for the class, against the stand-in game server.</summary>
    public class HostStart : IDisposable
    {
        public readonly string Output = Directory.CreateTempSubdirectory("zentara").FullName;
        public readonly GameServer Server;
        public readonly StringWriter Printed = new StringWriter();
        public Start.Start Start;

        public HostStart()
        {
            Server = ServerJobsTests.StartServer(Output);
            Begin();
        }

        /// <summary>The touches and typing that register a new player of that nickname (password secret1).</summary>
        public static string[] Register(string nick, string name = "Ann")
        {
            return new[] { "call MainLogic.RegisterButton", "set RegisterLogic.inputs[0].text " + nick, "set RegisterLogic.inputs[1].text " + name,
                "set RegisterLogic.inputs[2].text Smith", "set RegisterLogic.inputs[3].text " + nick + "@example.com",
                "set RegisterLogic.inputs[4].text " + nick + "@example.com", "set RegisterLogic.inputs[5].text secret1",
                "set RegisterLogic.inputs[6].text secret1", "call RegisterLogic.CheckTerms", "call RegisterLogic.DoRegisterButton" };
        }

        /// <summary>A fresh start of the client on the same local files.</summary>
        public void Begin()
        {
            Host.Reset();
            Host.PersistentDataPath = Output;
            Start = new Start.Start(Printed);
            Start.Begin();
        }

        public void Dispose()
        {
            if (DataStorage.IsLoggedIn) ConnectionHelper<UserHelper>.Instance.LogOut();
            Server.Stop();
            Host.Reset();
            Host.SceneLoaded = null;
            Host.TextSet = null;
            Directory.Delete(Output, true);
            ZentaRa.Bidding.ExtendedModel.BidSystemPreferences.Instance.System = ZentaRa.Model.SystemsBidding.BanditSystem;
        }
    }

    /// <summary>What the tests of the start share: the fixture's client, waiting on its frames, and what it printed.</summary>
    public abstract class HostStartTests
    {
        protected readonly HostStart host;
        readonly float timeout;
        /// <summary>Where Shown starts to look in what the host printed.</summary>
        protected int mark;

        protected HostStartTests(HostStart host, float timeout = 15)
        {
            this.host = host;
            this.timeout = timeout;
        }

        protected static string Scene { get { return SceneManager.GetActiveScene().name; } }

        protected bool Shown(string printed) { return host.Printed.ToString().Substring(mark).Contains(printed); }

        /// <summary>Frames (popups printed) until done, within the class's time.</summary>
        protected void Until(Func<bool> done) { Assert.True(Host.RunUntil(() => { host.Start.ShowPopups(); return done(); }, timeout)); }
        protected void At(string scene) { Until(() => Scene == scene); }

        /// <summary>Logged out at 01_main.</summary>
        protected void AtMain()
        {
            Until(() => Scene != "00_splash");
            if (Scene != "01_main") host.Start.Execute("call topbarLogic.LogoutBtnBehaviour");
            At("01_main");
            Host.Run(1);
        }
    }

    /// <summary>
    /// The jobs of the client's screens, run from the start as the player would: commands of the host for touches and
    /// typing, frames until the screen answers.
    /// </summary>
    [Collection("Game server")]
    public class HostTests : HostStartTests, IClassFixture<HostStart>
    {
        public HostTests(HostStart host) : base(host) { }

        /// <summary>Runs the commands; Shown then looks at what the host prints from here on.</summary>
        void Do(params string[] commands)
        {
            mark = host.Printed.ToString().Length;
            foreach (string c in commands) host.Start.Execute(c);
        }

        void Register(string nick)
        {
            Do(HostStart.Register(nick));
            Until(() => Shown("popup popup.Title.ActivateMail"));
            Do("call PopupLogic.closeBtn.onClick.Invoke");
        }

        void LogIn(string nick, string password)
        {
            Do("call MainLogic.LoginButton", "set LoginLogic.inputUserId.text " + nick, "set LoginLogic.inputUserPass.text " + password, "call LoginLogic.SignInButton");
        }

        /// <summary>At 02_home as a player of that name.</summary>
        void AtHome(string nick)
        {
            if (Scene == "02_home" && DataStorage.IsLoggedIn && ConnectionHelper<UserHelper>.Instance.userInfo.Nickname == nick) return;
            AtMain();
            Register(nick);
            LogIn(nick, "secret1");
            At("02_home");
            Host.Run(1);
        }

        // The splash loads the keys and opens 01_main; once the log-in is remembered, the next start goes
        // straight to 02_home.
        [Fact]
        public void StartUpOpensMainThenHomeWithAStoredLogIn()
        {
            Until(() => Scene != "00_splash");
            Assert.NotNull(ZentaRa.Client.Crypto.getInstance());
            AtMain();
            Register("ann");
            Do("call LoginLogic.RememberPassButton");
            LogIn("ann", "secret1");
            At("02_home");

            mark = host.Printed.ToString().Length;
            host.Begin();
            At("00_splash");
            At("02_home");
            Assert.Equal("ann", ConnectionHelper<UserHelper>.Instance.userInfo.Nickname);
            // The top bar's log-out label: its text, then the nickname.
            Until(() => Shown("text labelLogout: TOPBAR.LOGOUT | ANN"));
        }

        // 01_main: register (an empty nickname refused), a wrong password and an empty field refused as LoginLogic
        // checks, each with its field's message, the forgotten password's popup, Facebook and Google refused by their
        // stand-ins; then the log-in opens 02_home.
        [Fact]
        public void MainRegistersAndLogsIn()
        {
            AtMain();
            Do("call MainLogic.RegisterButton", "call RegisterLogic.DoRegisterButton");
            Until(() => Shown("text errorText: LOGIN.ERROR.EMPTYUSER"));
            Register("bob");
            LogIn("bob", "wrong1");
            Until(() => Shown("text errorUserPassText: LOGIN.ERROR.WRONGPASS"));
            Do("set LoginLogic.inputUserId.text ", "call LoginLogic.SignInButton");
            Until(() => Shown("text errorUserIdText: LOGIN.ERROR.EMPTYUSER"));
            Assert.Equal("01_main", Scene);

            // The forgotten password's popup sends the reminder to the typed email, or says it is unknown.
            Do("call LoginLogic.ForgotPassButton", "wait 1");
            Assert.True(Shown("popup popup.Title.ForgotPass"));
            UnityEngine.UI.Text email = ((PopupForgotLogic)Start.Start.Script("PopupForgotLogic")).input.Find("Text").GetComponent<UnityEngine.UI.Text>();
            email.text = "nobody@example.com";
            Do("call PopupForgotLogic.SendPassRecover", "wait 1");
            Assert.True(Shown("text bodyTxt: Email not found in our database."));
            email.text = "bob@example.com";
            Do("call PopupForgotLogic.SendPassRecover", "wait 1");
            Assert.True(Shown("popup popup.Title.ForgotPassEnd"));
            Do("call PopupLogic.closeBtn.onClick.Invoke", "call MainLogic.FaceLoginButton", "wait 1");
            Assert.True(Shown("popup popup.Title.GenericError"));
            Do("call PopupLogic.closeBtn.onClick.Invoke", "call MainLogic.btnGoogleLoginClick", "wait 1");
            Assert.True(Shown("popup popup.Title.Errorlogin"));
            Do("call PopupLogic.closeBtn.onClick.Invoke");

            LogIn("bob", "secret1");
            At("02_home");
            Assert.Equal("bob", ConnectionHelper<UserHelper>.Instance.userInfo.Nickname);
        }

        // 02_home shows the user's data; its sections open; the top bar opens the purchase screen (codes redeemed or
        // refused, a subscription unpaid) and goes back; log out returns to 01_main and clears the stored log-in.
        [Fact]
        public void HomeShowsTheUserAndLogsOut()
        {
            AtHome("cid");
            Assert.Contains("text labelLogout: TOPBAR.LOGOUT | CID", host.Printed.ToString());
            Assert.Contains("text txtHands: " + Math.Max(0, ConnectionHelper<UserHelper>.Instance.userInfo.DaysLeft), host.Printed.ToString());
            Do("call HomeLogic.PlayButton", "wait 0.5");
            Assert.Equal(FenroTor.Scenes.SceneSection.Play, ((HomeLogic)Start.Start.Script("HomeLogic")).CurrentSection);
            Do("call topbarLogic.BackBtnBehaviour", "wait 0.5");
            Assert.Equal(FenroTor.Scenes.SceneSection.Home, ((HomeLogic)Start.Start.Script("HomeLogic")).CurrentSection);
            Do("call topbarLogic.HandsBtnBehaviour");
            At("17_purchase");
            // A promotional code adds its hands; again, it was redeemed by this player; a one-use code another player
            // redeemed and an unknown code are refused; a subscription answers unpaid and adds nothing.
            ZentaRa.Client.User user = ConnectionHelper<UserHelper>.Instance.User;
            int hands = user.getUserInfoByIDAsync(user.getInfo().UserID).Hands;
            ServerJobsTests.player("cal").redeemCode("LAUNCH100");
            foreach (string[] code in new[] { new[] { "WELCOME30", "popup.Title.CodeSuccess: " }, new[] { "welcome30", "popup.Body.CodeUsedYou " + DateTime.Today.ToString("d") },
                new[] { "LAUNCH100", "popup.Body.CodeUsed" }, new[] { "SPRING", "popup.Body.CodeInvalid" } })
            {
                Do("set PurchaseLogic.promotionalCodeInput.text " + code[0], "call PurchaseLogic.RedeemButton");
                Until(() => Shown(code[1]));
                Do("call PopupLogic.closeBtn.onClick.Invoke", "wait 0.5");
            }
            Assert.Equal(hands + 30, ConnectionHelper<UserHelper>.Instance.userInfo.Hands);
            Do("call PurchaseLogic.BuyOneYearButton");
            Until(() => Shown("popup popup.Title.GenericError"));
            Do("call PopupLogic.closeBtn.onClick.Invoke", "wait 0.5");
            Assert.Equal(hands + 30, user.getUserInfoByIDAsync(user.getInfo().UserID).Hands);
            Do("call topbarLogic.BackBtnBehaviour");
            At("02_home");

            Do("call topbarLogic.LogoutBtnBehaviour");
            At("01_main");
            Assert.False(DataStorage.IsLoggedIn);
            Assert.False(DataStorage.appInit.AutoLogIn);
        }

        // The screens below home: notifications, profile (avatar and name saved), system settings (saved),
        // social and players (follow, listed when the screen opens again, unfollow), purchase, top bandits, credits and
        // Master's stats of a new player.
        [Fact]
        public void ScreensBelowHomeDoTheirJobs()
        {
            AtHome("dan");
            int dan = ConnectionHelper<UserHelper>.Instance.userInfo.UserID;

            // Another player mentions dan on a deal: the notice is listed, then read (deleted from the list).
            ZentaRa.Client.League eve = new ZentaRa.Client.League(ServerJobsTests.player("eve"));
            eve.addUserToLeague();
            eve.getNewDeal().publishComment("Well bid @dan");
            Do("call topbarLogic.NotificationsBtn button", "wait 2");
            Assert.Equal("12_notifications", Scene);
            Assert.True(Shown("text topbarTitle: NOTIFICATIONS.TOPBAR.TITLE"));
            Assert.True(Shown("text idText: 1"));
            Do("call NotificationRowLogic.DeleteNotification", "wait 2");
            Assert.Empty(ConnectionHelper<UserHelper>.Instance.User.getAllNotifications());
            Do("call topbarLogic.BackBtnBehaviour");
            At("02_home");

            Do("call topbarLogic.ProfileBtn");
            At("13_profile");
            Do("wait 1", "call ProfileLogic.btnNextBadge button", "wait 0.5", "call ProfileLogic.btnPreviousBadge button", "wait 0.5",
                "set ProfileLogic.inputs[1].text Jones", "call ProfileLogic.btnSaveProfile button");
            At("02_home");
            Assert.Equal("Jones", ConnectionHelper<UserHelper>.Instance.User.getUserInfoByIDAsync(dan).Surname);

            Do("call topbarLogic.SystemBtnBehaviour");
            At("14_systemSettings");
            Do("call SystemSettingsLogic.setSystem acol", "wait 0.5");
            var preferences = ZentaRa.Bidding.ExtendedModel.BidSystemPreferences.Instance;
            Assert.Equal(ZentaRa.Model.SystemsBidding.Acol, preferences.System);
            string jacoby = preferences.getPreference(ZentaRa.Model.Preferences.CJacoby).getOptionName();
            Do("call SystemSettingsLogic.btnChangeOption row CJacoby", "wait 0.5");
            Assert.NotEqual(jacoby, preferences.getPreference(ZentaRa.Model.Preferences.CJacoby).getOptionName());
            // Saved on leaving: the next log-in reads the system from the player's account.
            Do("call topbarLogic.BackBtnBehaviour", "wait 0.5", "call PopupLogic.acceptBtn.onClick.Invoke");
            At("02_home");
            preferences.System = ZentaRa.Model.SystemsBidding.BanditSystem;
            new ZentaRa.Client.User().LoginAsync("dan", "secret1", "test");
            Assert.Equal(ZentaRa.Model.SystemsBidding.Acol, preferences.System);

            Do("call topbarLogic.SocialBtnBehaviour");
            At("15_social");
            Do("call SocialLogic.gotoPlayers button");
            At("16_players");
            Do("wait 1", "call PlayersLogic.FindPlayers button", "wait 2", "call PlayersRowController.followBtn", "wait 2");
            Assert.Single(ConnectionHelper<UserHelper>.Instance.User.getListFollowing());
            // Opened again, the screen lists the player followed.
            Do("call topbarLogic.BackBtnBehaviour");
            At("15_social");
            Do("call SocialLogic.gotoPlayers button");
            At("16_players");
            Until(() => Shown("text nameText: "));
            Do("call PlayersRowController.followBtn", "wait 0.5", "call PopupLogic.acceptBtn.onClick.Invoke", "wait 2");
            Assert.Empty(ConnectionHelper<UserHelper>.Instance.User.getListFollowing());

            Do("call topbarLogic.HomeBtnBehaviour");
            At("02_home");
            Do("call HomeLogic.TopBanditsButton", "wait 3");
            Assert.Equal("04_topBandits", Scene);
            Assert.True(Shown("text nameText: "));
            Do("call topbarLogic.BackBtnBehaviour");
            At("02_home");
            Do("call HomeLogic.CreditsButton");
            At("03_credits");
            Do("call topbarLogic.BackBtnBehaviour");
            At("02_home");

            // Master's stats with no match played yet: the pie (its three slices, won, tied and lost, blank placeholders)
            // stays empty, with no error.
            Host.Exceptions.Clear();
            Do("call HomeLogic.MasterButton");
            At("08_masterResults");
            Func<UnityEngine.GameObject> blank = () => UnityEngine.Object.Instantiate(UnityEngine.Resources.Load<UnityEngine.GameObject>("slice"));
            ResultsMasterManagerRefs.statsLogic.statsPercentage.piechartSlices = Enumerable.Range(0, 3).Select(i => new PiechartController.PiechartSlice
            {
                sliceImage = blank().GetComponent<UnityEngine.UI.Image>(),
                sliceLabel = new PiechartController.PiechartLabel { labelHolder = blank().GetComponent<UnityEngine.RectTransform>(), labelText = blank().GetComponent<TMPro.TextMeshProUGUI>() }
            }).ToArray();
            Do("wait 1", "call ResultsMaster.SetSectionStats", "wait 2");
            Assert.False(Shown("failed: "));
            Assert.Empty(Host.Exceptions);
        }
    }
}
