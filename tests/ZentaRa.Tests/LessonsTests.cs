using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.Serialization.Formatters.Binary;
using UnityEngine;
using UnityEngine.Headless;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using TMPro;
using Xunit;
using ZentaRa.Client;
using ZentaRa.ConnectionManager;
using ZentaRa.Model;
using ZentaRa.Server;
using ZentaRa.Start;
using FenroTor.Localization;

namespace ZentaRa.Tests
{
    /// <summary>
    /// A lesson as the game takes it: its bundle downloaded from the stand-in game server by
    /// AssetBundleLoadManager, then read by LearningLogic.LoadLesson and run by LearnStateMachine in
    /// the Unity stand-in's frames.
    /// </summary>
    [Collection("Game server")]
    public class LessonsTests : IDisposable
    {
        readonly string output = Directory.CreateTempSubdirectory("zentara").FullName;
        readonly GameServer server;

        public LessonsTests()
        {
            server = ClientHelpersTests.StartClient(output);
            Assert.Equal(200, User.createUser("les@example.com", "secret1", "les", "Name", "Surname").Code);
            bool done = false;
            ConnectionHelper<UserHelper>.Instance.LogIn("les", "secret1", false, () => done = true, e => done = true);
            Assert.True(Host.RunUntil(() => done) && DataStorage.IsLoggedIn);
        }

        public void Dispose()
        {
            ConnectionHelper<UserHelper>.Instance.LogOut();
            server.Stop();
            Host.Reset();
            Host.SceneLoaded = null;
            Directory.Delete(output, true);
        }

        static void download(string bundleId)
        {
            AssetBundleLoadManager.Instance.StartCoroutine(AssetBundleLoadManager.Instance.DownloadAssetBundle(bundleId, 1));
            Assert.True(Host.RunUntil(() => AssetBundleLoadManager.ExistsLocalAssetBundle(bundleId)));
        }

        // 02_home opens 05_lessons, built as the host builds its scenes: the rows show the free lesson bought
        // and the paid lesson's store price; a touch on the paid one answers unpaid from the store, so the
        // server registers nothing and the row keeps its price.
        [Fact]
        public void CatalogueShowsPricesAndAPaidLessonAnswersUnpaid()
        {
            LessonsLogic lessons = catalogue();
            // The catalogue comes in Spanish: the first teacher's free lesson, the second's paid one.
            Assert.Equal(LocalizationManager.GetText("lessons.Purchased").ToUpper(), lessonRow(lessons, 1, 10).lessonPrice.text);
            LessonRowController paid = lessonRow(lessons, 2, 20);
            Assert.Equal("0.99 USD", paid.lessonPrice.text);

            paid.rowHolder.GetComponent<Button>().onClick.Invoke();
            Host.Run(2);
            Assert.Equal("0.99 USD", paid.lessonPrice.text);
            Assert.False(ConnectionHelper<UserHelper>.Instance.User.getProfessorsLessons(Lang.es, Store.android)
                .SelectMany(p => p.Lessons).Single(l => l.IdLesson == 20).Buyed);

            // The teachers fetched are cached on disk with their lessons.
            using (FileStream cache = File.OpenRead(AssetBundleLoadManager.RootLocalURL + "teachless.bb"))
                Assert.Equal(new[] { 1, 2 }, ((List<ProfessorLocal>)new BinaryFormatter().Deserialize(cache)).Select(p => p.IdProfessor));
        }

        // The free lesson's bundle comes from the server with its version, and is deleted.
        [Fact]
        public void FreeLessonIsDownloadedAndDeleted()
        {
            download("1001");
            Assert.Equal(File.ReadAllText(Path.Combine(Repository.StreamingAssets, "lessons", "lesson10.txt")),
                File.ReadAllText(AssetBundleLoadManager.RootLocalURL + "1001"));
            Assert.Equal(1, AssetBundleLoadManager.Instance.BundleVersionManager.GetBundleVersion("1001"));

            AssetBundleLoadManager.DeleteLocalAssetBundle("1001");
            Assert.False(AssetBundleLoadManager.ExistsLocalAssetBundle("1001"));
        }

        // A downloaded copy older than the server's bundle shows the update on its row, whose download brings
        // the server's version.
        [Fact]
        public void OlderLessonCopyIsUpdatedFromItsRow()
        {
            AssetBundleLoadManager.Instance.StartCoroutine(AssetBundleLoadManager.Instance.DownloadAssetBundle("1001", 0));
            Assert.True(Host.RunUntil(() => AssetBundleLoadManager.ExistsLocalAssetBundle("1001")));
            LessonRowController free = lessonRow(catalogue(), 1, 10);
            Assert.True(Host.RunUntil(() => free.lessonPrice.text.StartsWith(LocalizationManager.GetText("popup.Body.UpdateButton").ToUpper())));
            free.DownloadLesson();
            Assert.True(Host.RunUntil(() => AssetBundleLoadManager.Instance.BundleVersionManager.GetBundleVersion("1001") == 1));
        }

        // The shipped lesson runs through its sections to the conclusion, which shows the lesson's summary and
        // conclusions; its quiz refuses a wrong answer and goes on after the right one.
        [Fact]
        public void ShippedLessonRunsToItsConclusion()
        {
            LearningLogic logic = shippedLesson();
            Assert.Equal("Leading from a sequence", logic.lessonTitleText.text);

            logic.StartLessonWrapper(logic.mainCanvas);
            for (int section = 0; section < 2; section++)
            {
                Host.Run(30f);
                Assert.Equal(LearnState.Pending, logic.SectionState);
                logic.NextLessonSection();
            }
            Assert.Equal(1, logic.StateMachine.numTricksNS);

            Host.Run(5f);
            Button wrong = quizButton("Singleton"), right = quizButton("Top of a sequence");
            wrong.onClick.Invoke();
            Host.Run(5f);
            Assert.Equal(LearnState.Executing, logic.TaskState);
            Assert.Equal(1f, LearningManagerRefs.quizManager.quizHolder.GetComponent<CanvasGroup>().alpha);

            right.onClick.Invoke();
            Host.Run(15f);
            Assert.True(LearningManagerRefs.conclusionManager.gameObject.activeSelf);
            // The file's summary, then its two conclusions.
            Assert.Matches("^Against 3NT .*\n.*From a sequence .*\n.*The lead gives ",
                LearningManagerRefs.conclusionManager.lessonConclusionText.text);
            Assert.Empty(Host.Exceptions);
        }

        // Forward while the lead's trick is being gathered: the trick ends once, won by North, and the lesson goes
        // on from the next trick.
        [Fact]
        public void ForwardDuringTheEndOfTrickEndsItOnce()
        {
            LearningLogic logic = shippedLesson();
            logic.StartLessonWrapper(logic.mainCanvas);
            Host.Run(30f);
            logic.NextLessonSection();
            Assert.True(Host.RunUntil(() => logic.StateMachine.ActualTask() is LearnEndTrick));

            logic.ForwardLessonSection();
            Host.Run(5f);
            Assert.Empty(Host.Exceptions);
            Assert.Equal(1, logic.StateMachine.actualTrick);
            Assert.Equal(1, logic.StateMachine.numTricksNS);
            // The trick's cards gathered at once, as a forward from before the trick leaves them.
            Assert.All(LearningManagerRefs.tableManager.trickHolder.Cast<Transform>(), card => Assert.Equal(Vector3.zero, card.localScale));
        }

        // The conclusion's "play the hand", in 06_learning as the host builds it: the lesson's deal goes to the data
        // session as a game of the learning mode, and the bidding scene opens.
        [Fact]
        public void ConclusionPlaysTheLessonsHand()
        {
            download("1001");
            DataStorage.gameDataSession.LessonBundleId = "1001";
            hostScenes();
            // Only the bidding scene's load is looked at: it opens empty.
            Host.SceneLoaded = scene => { if (scene == "06_learning") SceneRoots.Build(scene); };
            SceneManager.LoadScene("06_learning");
            Assert.True(Host.RunUntil(() => SceneManager.GetActiveScene().name == "06_learning" && LearningManagerRefs.learningManager.Players != null));
            ZentaRa.Client.Deal deal = LearningManagerRefs.learningManager.DealPlayed;

            LearningManagerRefs.conclusionManager.PlayLessonHand(blank("button").GetComponent<RectTransform>());
            Assert.True(Host.RunUntil(() => SceneManager.GetActiveScene().name == "bidding"));
            Assert.Equal(FenroTor.Definitions.gamesMode.learning, DataStorage.gameDataSession.getGameMode());
            Assert.Same(deal, DataStorage.gameDataSession.DealToPlay);
            Assert.StartsWith("N:KQ2.KJ3.A32.KJ32", deal.getPBN());
        }

        /// <summary>
        /// The managers of 00_splash, kept across scenes as the splash keeps them, and the scenes built as the host
        /// builds them.
        /// </summary>
        static void hostScenes()
        {
            foreach (Type t in SceneRoots.Managers.Skip(3)) new GameObject(t.Name).AddComponent(t);
            foreach (MonoBehaviour m in UnityEngine.Object.FindObjectsOfType<MonoBehaviour>()) UnityEngine.Object.DontDestroyOnLoad(m);
            UnityEngine.Resources.Load<GameObject>("Prefabs/Common/TopBar").AddComponent<topbarLogic>();
            foreach (var link in SceneRoots.ArrayLinks) Host.ArrayLengths[link.Key] = link.Value;
            Host.SceneLoaded = SceneRoots.Build;
        }

        /// <summary>02_home's lessons button: 05_lessons with both teachers listed.</summary>
        static LessonsLogic catalogue()
        {
            hostScenes();
            SceneManager.LoadScene("02_home");
            Host.Run(1);
            ((HomeLogic)ZentaRa.Start.Start.Script("HomeLogic")).LessonButton();
            Assert.True(Host.RunUntil(() => SceneManager.GetActiveScene().name == "05_lessons"));
            LessonsLogic lessons = LessonsManagerRefs.lessonsLogic;
            Assert.True(Host.RunUntil(() => row(lessons.teachersVerticalList, "TeacherRow_2") != null));
            return lessons;
        }

        /// <summary>The teacher's row touched: the row of that lesson.</summary>
        static LessonRowController lessonRow(LessonsLogic lessons, int teacher, int lesson)
        {
            row(lessons.teachersVerticalList, "TeacherRow_" + teacher).GetComponent<TeacherRowController>().LoadTeacherLessons();
            Assert.True(Host.RunUntil(() => row(lessons.lessonsVerticalList, "LessonRow_" + lesson) != null));
            return row(lessons.lessonsVerticalList, "LessonRow_" + lesson).GetComponent<LessonRowController>();
        }

        // A row the list holds (Find on a placeholder list would make one).
        static Transform row(Transform list, string name)
        {
            return list.Cast<Transform>().FirstOrDefault(t => t.name == name);
        }

        static GameObject blank(string name, Transform parent = null)
        {
            return UnityEngine.Object.Instantiate(UnityEngine.Resources.Load<GameObject>(name), parent);
        }

        /// <summary>The shipped lesson downloaded and loaded in the lesson screen, its hands dealt.</summary>
        static LearningLogic shippedLesson()
        {
            download("1001");
            DataStorage.gameDataSession.LessonId = 10;
            DataStorage.gameDataSession.LessonBundleId = "1001";
            LearningLogic logic = learningScene();
            Assert.True(Host.RunUntil(() => logic.Players != null));
            return logic;
        }

        /// <summary>
        /// The lesson screen: its managers on the scene's placeholders, the app's singletons, and
        /// the four hands, each four suit rows of thirteen cells.
        /// </summary>
        static LearningLogic learningScene()
        {
            new GameObject("PopupManager").AddComponent<PopupManager>();
            new GameObject("SoundManager").AddComponent<SoundManager>();
            new GameObject("ResolutionManager").AddComponent<ResolutionManager>();
            // The reference card is measured by its background, which a sized card needs.
            PlayCardReal card = UnityEngine.Resources.Load<GameObject>(FenroTor.Paths.prefabsFolder + "Play/PlayCard").GetComponent<PlayCardReal>();
            card.cardBg = card.transform.Find("cardBg").GetComponent<SpriteRenderer>();
            card.cardBg.sprite = UnityEngine.Resources.Load<Sprite>("Sprites/cardBg");
            new GameObject("LearningManagerRefs").AddComponent<LearningManagerRefs>();
            // The table's seat labels, masks, trick places and contract cards, by seat.
            LearningTable table = LearningManagerRefs.tableManager;
            table.bidPositionLabels = seats<TextMeshProUGUI>(table.bidTableHolder.transform, "label");
            table.playPositionLabels = seats<TextMeshProUGUI>(table.playTableHolder.transform, "label");
            table.trickPositionsReferences = seats<Transform>(table.transform, "trick").Select(t => t.gameObject).ToArray();
            table.tableMaskHolder = new[] { "WN", "NE", "ES", "SW" }.Select(n => (RectTransform)table.playTableHolder.transform.Find("mask/" + n)).ToArray();
            seats<Transform>(table.bidHolder.transform, "bid");
            LearningManagerRefs.bidAbstractManager.positionLabels = seats<TextMeshProUGUI>(LearningManagerRefs.bidAbstractManager.transform, "label");
            LearningQuiz quiz = LearningManagerRefs.quizManager;
            quiz.textBtnReference.transform.SetParent(quiz.textBtnsHolder.transform);
            LearningLogic logic = LearningManagerRefs.learningManager;
            logic.playersLayoutGo = Enumerable.Range(0, 4).Select(p =>
            {
                GameObject player = blank("player");
                for (int s = 0; s < 4; s++)
                {
                    GameObject suit = blank("suit", player.transform.Find("emptySuitsHolder"));
                    for (int c = 0; c < 13; c++) blank("cell", suit.transform);
                }
                return player;
            }).ToArray();
            // The table's Awake read its labels before they were given: the engine would have
            // loaded them with the scene.
            Host.Exceptions.Clear();
            return logic;
        }

        static T[] seats<T>(Transform holder, string prefix)
        {
            return Enum.GetValues(typeof(Position)).Cast<Position>().Select(p => holder.Find(prefix + p).GetComponent<T>()).ToArray();
        }

        static Button quizButton(string option)
        {
            return LearningManagerRefs.quizManager.textBtnsHolder.transform.Find(option + "Btn").GetComponent<Button>();
        }
    }
}
