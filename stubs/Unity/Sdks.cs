// Stand-ins for the Unity SDKs the scripts call (headless), not their code: localization, pooling, touch gestures,
// threading, and plain shells for analytics, push, social sign-in and sharing (these answer "not available").
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using UnityEngine;
using UnityEngine.Headless;

namespace SmartLocalization
{
    public delegate void ChangeLanguageEventHandler(LanguageManager thisLanguageManager);

    // The language resources are not in the repository: a key's text is the key itself.
    public class LanguageManager
    {
        static LanguageManager instance;
        public static LanguageManager Instance { get { return instance ?? (instance = new LanguageManager()); } }
        public ChangeLanguageEventHandler OnChangeLanguage;
        public string LoadedLanguage { get; private set; } = "en";
        public string GetTextValue(string key) { return key; }
        /// <summary>
        /// Any non-empty code counts as supported in this stub, whereas SmartLocalization checks it
        /// against the languages its resources provide.
        /// </summary>
        public bool IsLanguageSupported(string languageCode) { return !string.IsNullOrEmpty(languageCode); }
        public void ChangeLanguage(string languageCode)
        {
            LoadedLanguage = languageCode;
            if (OnChangeLanguage != null) OnChangeLanguage(this);
        }
    }
}

namespace PathologicalGames
{
    public static class PoolManager
    {
        public static readonly SpawnPoolsDict Pools = new SpawnPoolsDict();
    }

    // A pool the scene would hold is made when first asked for, and outlives scene loads.
    public class SpawnPoolsDict
    {
        readonly Dictionary<string, SpawnPool> pools = new Dictionary<string, SpawnPool>();
        public SpawnPool this[string key]
        {
            get
            {
                SpawnPool p;
                if (!pools.TryGetValue(key, out p) || p == null)
                {
                    GameObject g = new GameObject(key);
                    UnityEngine.Object.DontDestroyOnLoad(g);
                    pools[key] = p = g.AddComponent<SpawnPool>();
                }
                return p;
            }
        }
        internal void Clear() { pools.Clear(); }
    }

    // Spawns copies of the prefab placeholder with the given name (the same one Resources.Load hands for that name),
    // reusing despawned ones, and sends OnSpawned / OnDespawned to their scripts.
    public class SpawnPool : MonoBehaviour
    {
        readonly List<Transform> spawned = new List<Transform>(), despawned = new List<Transform>();

        public Transform Spawn(string prefabName)
        {
            despawned.RemoveAll(t => t == null);
            Transform inst = despawned.FirstOrDefault(t => t.name == prefabName);
            if (inst != null) despawned.Remove(inst);
            else
            {
                inst = Instantiate(Resources.Load<GameObject>(prefabName), transform).transform;
                inst.name = prefabName;
            }
            spawned.Add(inst);
            inst.gameObject.SetActive(true);
            Broadcast(inst, "OnSpawned");
            return inst;
        }

        public void Despawn(Transform instance)
        {
            if (!spawned.Remove(instance)) return;
            despawned.Add(instance);
            Broadcast(instance, "OnDespawned");
            instance.gameObject.SetActive(false);
            instance.SetParent(transform, false);
        }
        public void Despawn(Transform instance, float seconds) { Host.After(seconds, () => Despawn(instance)); }
        public void DespawnAll() { foreach (Transform t in spawned.ToList()) Despawn(t); }
        public bool IsSpawned(Transform instance) { return spawned.Contains(instance); }

        void Broadcast(Transform t, string message)
        {
            foreach (MonoBehaviour b in t.GetComponentsInChildren<MonoBehaviour>(true)) Host.Call(b, message, this);
        }
    }
}

namespace TouchScript.Gestures
{
    public class GestureStateChangeEventArgs : EventArgs
    {
        public Gesture.GestureState State { get; }
    }

    /// <summary>
    /// Nothing in this stub raises StateChanged, Tapped or LongPressed, so attached handlers never
    /// run, and the state and pan delta keep their defaults; TouchScript raises these events from
    /// touch input.
    /// </summary>
    public class Gesture : MonoBehaviour
    {
        public enum GestureState { Began, Changed, Ended }
        public event EventHandler<GestureStateChangeEventArgs> StateChanged;
    }

    public class TapGesture : Gesture
    {
        public event EventHandler<EventArgs> Tapped;
    }

    public class LongPressGesture : Gesture
    {
        public event EventHandler<EventArgs> LongPressed;
    }
}

namespace TouchScript.Gestures.Simple
{
    public class SimplePanGesture : Gesture
    {
        public Vector3 LocalDeltaPosition { get; }
    }
}

namespace GameAnalyticsSDK
{
    public class GA_Error
    {
        public enum GAErrorSeverity { GAErrorSeverityError }
    }

    public class GA_Progression
    {
        public enum GAProgressionStatus { GAProgressionStatusStart, GAProgressionStatusComplete }
    }

    // Events go nowhere.
    public static class GameAnalytics
    {
        public static void NewProgressionEvent(GA_Progression.GAProgressionStatus progressionStatus, string progression01, string progression02) { }
        public static void NewProgressionEvent(GA_Progression.GAProgressionStatus progressionStatus, string progression01, int score) { }
        public static void NewDesignEvent(string eventName) { }
        public static void NewDesignEvent(string eventName, float eventValue) { }
        public static void NewErrorEvent(GA_Error.GAErrorSeverity severity, string message) { }
    }
}

namespace Facebook.Unity
{
    public delegate void FacebookDelegate<T>(T result) where T : IResult;
    public enum HttpMethod { POST }

    public interface IResult
    {
        string Error { get; }
        bool Cancelled { get; }
        string RawResult { get; }
    }
    public interface ILoginResult : IResult { }
    public interface IGraphResult : IResult { }
    public interface IShareResult : IResult { }
    public interface IAppInviteResult : IResult { }

    public interface IMobileFacebook
    {
        void AppInvite(Uri appLinkUrl, Uri previewImageUrl, FacebookDelegate<IAppInviteResult> callback);
    }

    public class AccessToken
    {
        public static AccessToken CurrentAccessToken { get; }
        public string TokenString { get; }
    }

    // There is no Facebook here: nobody is logged in, and every call answers with an error in the next frame.
    public static class FB
    {
        class Result : ILoginResult, IGraphResult, IShareResult, IAppInviteResult, IMobileFacebook
        {
            public string Error { get { return "Facebook is not available"; } }
            public bool Cancelled { get { return false; } }
            public string RawResult { get { return ""; } }
            public void AppInvite(Uri appLinkUrl, Uri previewImageUrl, FacebookDelegate<IAppInviteResult> callback) { Answer(callback); }
        }
        static void Answer<T>(FacebookDelegate<T> callback) where T : IResult
        {
            if (callback != null) Host.mainQueue.Enqueue(() => callback((T)(IResult)new Result()));
        }

        public static bool IsLoggedIn { get { return false; } }
        public static IMobileFacebook Mobile { get { return new Result(); } }
        public static void API(string query, HttpMethod method, FacebookDelegate<IGraphResult> callback = null, IDictionary<string, string> formData = null) { Answer(callback); }
        public static void LogInWithReadPermissions(IEnumerable<string> permissions = null, FacebookDelegate<ILoginResult> callback = null) { Answer(callback); }
        public static void ShareLink(Uri contentURL = null, string contentTitle = "", string contentDescription = "", Uri photoURL = null, FacebookDelegate<IShareResult> callback = null) { Answer(callback); }
    }
}

namespace Facebook.MiniJSON
{
    // Objects as Dictionary<string, object>, arrays as List<object>, numbers as long or double.
    public static class Json
    {
        /// <summary>
        /// A null string throws here, since StringReader takes no null, whereas MiniJSON returns
        /// null for it.
        /// </summary>
        public static object Deserialize(string json)
        {
            using (JsonTextReader reader = new JsonTextReader(new StringReader(json)) { DateParseHandling = DateParseHandling.None })
                return Plain(JToken.ReadFrom(reader));
        }
        static object Plain(JToken t)
        {
            if (t is JObject) return ((JObject)t).Properties().ToDictionary(p => p.Name, p => Plain(p.Value));
            if (t is JArray) return ((JArray)t).Select(Plain).ToList();
            return ((JValue)t).Value;
        }
    }
}

namespace GooglePlayGames.BasicApi
{
    public enum CommonStatusCodes { SignInRequired = 4 }
}

namespace GooglePlayGames.OurUtils
{
    public static class PlayGamesHelperObject
    {
        public static void RunOnGameThread(Action action) { Host.mainQueue.Enqueue(action); }
    }
}

namespace GooglePlayGames
{
    using GooglePlayGames.BasicApi;

    // There is no Play Games sign-in here: no server auth code.
    public class PlayGamesPlatform
    {
        public static PlayGamesPlatform Instance { get; } = new PlayGamesPlatform();
        public void GetServerAuthCode(Action<CommonStatusCodes, string> callback) { Host.mainQueue.Enqueue(() => callback(CommonStatusCodes.SignInRequired, null)); }
    }
}

namespace AssetBundles
{
    public static class Utility
    {
        /// <summary>
        /// Always Android in this stub, whatever the platform, whereas the AssetBundles utility
        /// names the platform the game runs on.
        /// </summary>
        public static string GetPlatformName() { return "Android"; }
    }
}

namespace UnityThreading
{
    public class Task
    {
        readonly System.Threading.ManualResetEventSlim finished = new System.Threading.ManualResetEventSlim();
        internal object result;
        internal void Run(Func<object> work)
        {
            try { result = work(); }
            catch (Exception e) { Host.Report(e); }
            finished.Set();
        }
        public void Wait() { finished.Wait(); }
        public T Wait<T>() { Wait(); return (T)result; }
    }

    public class Task<T> : Task { }

    // Runs work on the main thread: at once when called there, otherwise in the next frame.
    public class Dispatcher
    {
        public Task Dispatch(Action action) { return Post(new Task(), () => { action(); return null; }); }
        public Task<T> Dispatch<T>(Func<T> function) { return Post(new Task<T>(), () => function()); }
        static TTask Post<TTask>(TTask task, Func<object> work) where TTask : Task { Host.OnMainThread(() => task.Run(work)); return task; }
    }

    // Runs work on a worker thread.
    public class TaskDistributor
    {
        public Task Dispatch(Action action)
        {
            Task task = new Task();
            System.Threading.Tasks.Task.Run(() => task.Run(() => { action(); return null; }));
            return task;
        }
    }
}

public static class UnityThreadHelper
{
    public static UnityThreading.Dispatcher Dispatcher { get; } = new UnityThreading.Dispatcher();
    public static UnityThreading.TaskDistributor TaskDistributor { get; } = new UnityThreading.TaskDistributor();
}

// Analytics go nowhere.
public class GoogleAnalyticsV3
{
    public static GoogleAnalyticsV3 instance = new GoogleAnalyticsV3();
    public void StartSession() { }
    public void LogScreen(string title) { }
    public void DispatchHits() { }
}

// There is no push service here: registration fails in the next frame.
public class Pushwoosh
{
    public delegate void RegistrationSuccessHandler(string token);
    public delegate void RegistrationErrorHandler(string error);
    public delegate void NotificationHandler(string payload);
    public static string ApplicationCode { get; set; }
    public static string GcmProjectNumber { get; set; }
    public static Pushwoosh Instance { get; } = new Pushwoosh();
    public event RegistrationSuccessHandler OnRegisteredForPushNotifications;
    public event RegistrationErrorHandler OnFailedToRegisteredForPushNotifications;
    public event NotificationHandler OnPushNotificationsReceived;
    public void RegisterForPushNotifications()
    {
        Host.mainQueue.Enqueue(() => { if (OnFailedToRegisteredForPushNotifications != null) OnFailedToRegisteredForPushNotifications("Push notifications are not available"); });
    }
}

public class tk2dBaseSprite : MonoBehaviour
{
    public Color color { get; set; } = Color.white;
    /// <summary>
    /// Empty in this stub, so the sprite shown never changes, whereas 2D Toolkit switches to the
    /// named sprite.
    /// </summary>
    public void SetSprite(string spriteName) { }
}

public class tk2dSprite : tk2dBaseSprite { }
