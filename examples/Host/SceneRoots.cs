using System;
using System.Collections.Generic;
using UnityEngine;
using FenroTor.Localization;
using ZentaRa.ConnectionManager;

namespace ZentaRa.Start
{
    /// <summary>
    /// What the scene files would hold at their top: each scene's root objects with their scripts. In 00_splash the
    /// managers, one object each, then SplashLogic; in the others the object "SceneManager" with the scene's Logic
    /// script, then the scene's other scripts (*ManagerRefs, *LanguageManager, section scripts), one object each.
    /// Everything they link or find beyond that is a blank placeholder of the Unity stand-in.
    /// </summary>
    public static class SceneRoots
    {
        // LocalizationManager wakes first: DataStorage.Awake reads LocalizationManager.instance.
        public static readonly Type[] Managers = { typeof(LocalizationManager), typeof(DataStorage), typeof(ConnectionManagerServer),
            typeof(PopupManager), typeof(SoundManager), typeof(ResolutionManager), typeof(NavigationManager),
            typeof(NotificationsFullScreenManager), typeof(PushNotificator) };

        /// <summary>Scene name → its scripts; the first goes on "SceneManager".</summary>
        public static readonly Dictionary<string, Type[]> Scripts = new Dictionary<string, Type[]>
        {
            { "01_main", new[] { typeof(MainLogic), typeof(LoginLogic), typeof(RegisterLogic), typeof(PractiseLogic),
                typeof(MainHomeLanguageManager), typeof(MainLoginLanguageManager), typeof(MainRegisterLanguageManager), typeof(PractiseLanguageManager) } },
            { "02_home", new[] { typeof(HomeLogic), typeof(HomeLanguageManager) } },
            { "03_credits", new[] { typeof(creditsLogic), typeof(CreditsLanguageManager) } },
            { "04_topBandits", new[] { typeof(TopBanditsLogic), typeof(TopBanditsLanguageManager) } },
            { "05_lessons", new[] { typeof(LessonsLogic), typeof(LessonsManagerRefs), typeof(LessonsLanguageManager) } },
            { "06_learning", new[] { typeof(LearningLogic), typeof(LearningManagerRefs) } },
            { "07_miniResults", new[] { typeof(ResultsMini), typeof(ResultsMiniManagerRefs), typeof(resultsPlayBtn) } },
            { "08_masterResults", new[] { typeof(ResultsMaster), typeof(ResultsMasterManagerRefs), typeof(MasterResultsLanguageManager) } },
            { "09_masterLobby", new[] { typeof(MasterLobbyLogic), typeof(MasterLobbyLanguageManager) } },
            { "10_leagueResults", new[] { typeof(ResultsLeague), typeof(ResultsLeagueManagerRefs), typeof(LeagueResultsLanguageManager), typeof(resultsPlayBtn) } },
            { "11_blitzResults", new[] { typeof(BlitzResultsSceneLogic), typeof(BlitzResultsManagerRefs), typeof(BlitzResultsLanguageManager), typeof(resultsPlayBtn) } },
            { "12_notifications", new[] { typeof(NotificationsLogic), typeof(NotificationsManagerRefs), typeof(NotificationsLanguageManager) } },
            { "13_profile", new[] { typeof(ProfileLogic), typeof(ProfileLanguageManager), typeof(ProfileEditLanguageManager) } },
            { "14_systemSettings", new[] { typeof(SystemSettingsLogic), typeof(SystemLanguageManager), typeof(SettingsLanguageManager) } },
            { "15_social", new[] { typeof(SocialLogic), typeof(SocialLanguageManager) } },
            { "16_players", new[] { typeof(PlayersLogic), typeof(PlayersManagerRefs), typeof(PlayersLanguageManager) } },
            { "17_purchase", new[] { typeof(PurchaseLogic), typeof(PurchaseLanguageManager), typeof(PurchaseResolutionManager) } },
            { "bidding", new[] { typeof(BiddingLogic), typeof(BidManagerRefs), typeof(BiddingLanguageManager), typeof(reportBtnBehaviour) } },
            { "cardPlay", new[] { typeof(PlayLogic), typeof(PlayManagerRefs), typeof(PlayLanguageManager), typeof(reportBtnBehaviour) } },
        };

        /// <summary>Prefab (Resources path) → the scripts at its top, where no code asks for them before they must run.</summary>
        public static readonly Dictionary<string, Type[]> Prefabs = new Dictionary<string, Type[]>
        {
            { "Prefabs/Common/TopBar", new[] { typeof(topbarLogic), typeof(TopbarLanguageManager) } },
            { "Prefabs/Popup/PopupForgot", new[] { typeof(PopupForgotLogic) } },
            { "Prefabs/Popup/PopupErrorReport", new[] { typeof(PopupErrorReportLogic) } },
            { "Prefabs/Master/CanvasMasterNotifications", new[] { typeof(NotificationsMasterManager) } },
        };

        /// <summary>"Script.field" → how many objects the scene links in that array, where the code indexes them.</summary>
        public static readonly Dictionary<string, int> ArrayLinks = new Dictionary<string, int>
        {
            { "RegisterLogic.inputs", 7 },
            { "ProfileLogic.inputs", 2 },
            { "SystemSettingsLogic.sectionsRT", 8 },
            { "BidTableLogic.positionLabels", 4 },
            { "TurnMarkerLogic.turnMarkerPositions", 4 },
            // Card play: the four hands' layouts, the signal rows (S, W, N, E).
            { "PlayLogic.playersLayoutGo", 4 }, { "SignallingLogic.signalsHolder", 4 }, { "Table.positionLabels", 4 }, { "Table._tricksPositions", 4 },
            { "PopupSurrenderClaimLogic.claimButtons", 4 }, { "Score.maximumPositionLabels", 4 },
            // The lesson table's seats (labels, trick places, masks) and the four hands.
            { "LearningTable.bidPositionLabels", 4 }, { "LearningTable.playPositionLabels", 4 }, { "LearningTable.trickPositionsReferences", 4 },
            { "LearningTable.tableMaskHolder", 4 }, { "LearningBidAbstract.positionLabels", 4 }, { "LearningLogic.playersLayoutGo", 4 },
            // The filter switches' backgrounds: left, centre and right.
            { "FilterRank.followedBg", 3 }, { "FilterRank.allBg", 3 }, { "FilterResults.nameBg", 3 }, { "FilterResults.contractBg", 3 },
            { "FilterResults.wallBg", 3 }, { "MiniFilterRank.followedBg", 3 }, { "MiniFilterRank.allBg", 3 },
            { "MiniFilterResults.nameBg", 3 }, { "MiniFilterResults.contractBg", 3 }, { "MiniFilterResults.wallBg", 3 },
            { "MasterFilterRank.followedBg", 3 }, { "MasterFilterRank.allBg", 3 }, { "MasterFilterStats.last50Bg", 3 }, { "MasterFilterStats.allBg", 3 },
            { "FilterPlayers.followingBg", 3 }, { "FilterPlayers.followersBg", 3 },
            // The Master lobby's three hands a player, and their IMPs.
            { "MasterLobbyLogic.handsUser", 3 }, { "MasterLobbyLogic.handsOpponent", 3 }, { "MasterLobbyLogic.handsPoints", 3 },
            // The lobby's waiting game of distributions: a row a suit.
            { "DistributionGame.suitsHolder", 4 },
            // The league stats' categories, one a LeagueType.
            { "ResultsLeagueStats.categories", 6 },
            // The blitz results' rows, one a deal (the server stand-in deals four).
            { "BlitzResultsLogic.rowsResults", 4 },
            // The review: the four seats' layouts (a seat's ReviewPlayer reads it from the name's end: 0-3 parse as S, W, N, E)
            // and the auction's four seat labels.
            { "ReviewHandLogic.playersLayout", 4 }, { "ReviewBidding.positions", 4 },
        };

        /// <summary>Scene objects the scripts find by name.</summary>
        public static readonly string[] FoundByName = { "Password", "PasswordConfirm", "playerLayoutN", "playerLayoutE", "playerLayoutS", "playerLayoutW", "NHpText", "EHpText", "SHpText", "WHpText", "canvasCamera", "chatHolder", "ReviewHand" };

        /// <summary>Makes the scene's root objects; Host.SceneLoaded calls it.</summary>
        public static void Build(string scene)
        {
            if (scene == "00_splash")
            {
                // The managers sit under the splash's persistent object (NavigationManager and others don't keep themselves).
                foreach (Type t in Managers) UnityEngine.Object.DontDestroyOnLoad(new GameObject(t.Name).AddComponent(t));
                new GameObject("SplashLogic").AddComponent<SplashLogic>();
                return;
            }
            Type[] scripts;
            if (!Scripts.TryGetValue(scene, out scripts)) return;
            Component logic = new GameObject("SceneManager").AddComponent(scripts[0]);
            for (int i = 1; i < scripts.Length; i++) new GameObject(scripts[i].Name).AddComponent(scripts[i]);
            // Card play's hands, named by their seats ("playerLayout" plus the seat), which the code reads; the hand it
            // finds by that name has four suit rows of thirteen cells.
            if (logic is PlayLogic)
                for (int p = 0; p < 4; p++)
                {
                    ((PlayLogic)logic).playersLayoutGo[p].name = "playerLayout" + (ZentaRa.Model.Position)p;
                    for (int s = 0; s < 4; s++) GameObject.Find("playerLayout" + (ZentaRa.Model.Position)p).transform.Find("emptySuitsHolder").GetChild(s).GetChild(12);
                }
            // The log-in and registration fields, named as the scene's: the scripts pick their error messages by these names.
            if (logic is MainLogic)
            {
                string[] names = { "Nickname", "Name", "Surname", "Email", "EmailConfirm", "Password", "PasswordConfirm" };
                RegisterLogic register = GameObject.Find("RegisterLogic").GetComponent<RegisterLogic>();
                for (int i = 0; i < names.Length; i++) register.inputs[i].name = names[i];
                GameObject.Find("LoginLogic").GetComponent<LoginLogic>().inputUserId.name = "inputUserID";
            }
            // The lesson table: four hands of four suit rows of thirteen cells (in "emptySuitsHolder"), and the seats' labels,
            // corner masks and contract cards, whose names the code reads for their seats.
            if (logic is LearningLogic)
            {
                LearningTable table = LearningManagerRefs.tableManager;
                for (int p = 0; p < 4; p++)
                {
                    for (int s = 0; s < 4; s++) ((LearningLogic)logic).playersLayoutGo[p].transform.Find("emptySuitsHolder").GetChild(s).GetChild(12);
                    table.bidPositionLabels[p].name = table.playPositionLabels[p].name = "label" + (ZentaRa.Model.Position)p;
                    table.tableMaskHolder[p].name = new[] { "SW", "WN", "NE", "ES" }[p];
                    table.bidHolder.transform.Find("bid" + (ZentaRa.Model.Position)p);
                }
            }
        }
    }
}
