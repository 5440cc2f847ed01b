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
            { "07_miniResults", new[] { typeof(ResultsMini), typeof(ResultsMiniManagerRefs) } },
            { "08_masterResults", new[] { typeof(ResultsMaster), typeof(ResultsMasterManagerRefs), typeof(MasterResultsLanguageManager) } },
            { "09_masterLobby", new[] { typeof(MasterLobbyLogic), typeof(MasterLobbyLanguageManager) } },
            { "10_leagueResults", new[] { typeof(ResultsLeague), typeof(ResultsLeagueManagerRefs), typeof(LeagueResultsLanguageManager) } },
            { "11_blitzResults", new[] { typeof(BlitzResultsSceneLogic), typeof(BlitzResultsManagerRefs), typeof(BlitzResultsLanguageManager) } },
            { "12_notifications", new[] { typeof(NotificationsLogic), typeof(NotificationsManagerRefs), typeof(NotificationsLanguageManager) } },
            { "13_profile", new[] { typeof(ProfileLogic), typeof(ProfileLanguageManager), typeof(ProfileEditLanguageManager) } },
            { "14_systemSettings", new[] { typeof(SystemSettingsLogic), typeof(SystemLanguageManager), typeof(SettingsLanguageManager) } },
            { "15_social", new[] { typeof(SocialLogic), typeof(SocialLanguageManager) } },
            { "16_players", new[] { typeof(PlayersLogic), typeof(PlayersManagerRefs), typeof(PlayersLanguageManager) } },
            // The purchase screen has no Logic script: its texts and layout.
            { "17_purchase", new[] { typeof(PurchaseLanguageManager), typeof(PurchaseResolutionManager) } },
            { "bidding", new[] { typeof(BiddingLogic), typeof(BidManagerRefs), typeof(BiddingLanguageManager) } },
            { "cardPlay", new[] { typeof(PlayLogic), typeof(PlayManagerRefs), typeof(PlayLanguageManager) } },
        };

        /// <summary>Prefab (Resources path) → the scripts at its top, where no code asks for them before they must run.</summary>
        public static readonly Dictionary<string, Type[]> Prefabs = new Dictionary<string, Type[]>
        {
            { "Prefabs/Common/TopBar", new[] { typeof(topbarLogic) } },
        };

        /// <summary>"Script.field" → how many objects the scene links in that array, where the code indexes them.</summary>
        public static readonly Dictionary<string, int> ArrayLinks = new Dictionary<string, int>
        {
            { "RegisterLogic.inputs", 7 },
            { "ProfileLogic.inputs", 2 },
            { "SystemSettingsLogic.sectionsRT", 8 },
        };

        /// <summary>Scene objects the scripts find by name.</summary>
        public static readonly string[] FoundByName = { "Password", "PasswordConfirm" };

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
            new GameObject("SceneManager").AddComponent(scripts[0]);
            for (int i = 1; i < scripts.Length; i++) new GameObject(scripts[i].Name).AddComponent(scripts[i]);
        }
    }
}
