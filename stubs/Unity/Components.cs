// Stand-in for the Unity engine API (headless), not Unity's code: engine components, assets, attributes, statics.
using System;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;
using UnityEngine.Headless;
using UnityEngine.SocialPlatforms;

namespace UnityEngine
{
    public class Renderer : Component
    {
        public bool enabled { get; set; } = true;
        public int sortingOrder { get; set; }
        /// <summary>
        /// Unlike Unity's world-space box, this one ignores rotation: it is centred on the
        /// position, sized by Size times lossyScale, and zero for a plain Renderer.
        /// </summary>
        public Bounds bounds { get { return new Bounds(transform.position, Vector3.Scale(Size, transform.lossyScale)); } }
        internal virtual Vector3 Size { get { return Vector3.zero; } }
    }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite { get; set; }
        public Color color { get; set; } = Color.white;
        // A placeholder's renderer shows a placeholder sprite.
        internal override Vector3 Size { get { return sprite != null || gameObject.blank ? new Vector3(1, 1, 0) : Vector3.zero; } }
    }

    public class Collider : Component
    {
        public bool enabled { get; set; } = true;
    }

    public class BoxCollider : Collider
    {
        public Vector3 size { get; set; } = Vector3.one;
        public Vector3 center { get; set; }
    }

    public class Collider2D : Behaviour { }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size { get; set; } = new Vector2(1, 1);
    }

    public class Camera : Behaviour
    {
        public float depth { get; set; }
        public bool orthographic { get; set; }
        public float orthographicSize { get; set; } = 5;
        // The first enabled camera of the scene; a placeholder where the scene has none.
        public static Camera main
        {
            // Unity's own picks only a camera tagged MainCamera and gives null where none is
            // found.
            get { return FindObjectsOfType<Camera>().FirstOrDefault(c => c.enabled) ?? (Camera)Host.Asset("Main Camera", typeof(Camera)); }
        }
        /// <summary>
        /// Unity projects through the camera; here the ray starts at the screen point itself and
        /// runs along +z, whatever the camera's place or projection, and WorldToScreenPoint returns
        /// its input unchanged.
        /// </summary>
        public Ray ScreenPointToRay(Vector3 pos) { return new Ray { origin = pos, direction = new Vector3(0, 0, 1) }; }
        public Vector3 WorldToScreenPoint(Vector3 position) { return position; }
    }

    public class Canvas : Behaviour
    {
        public static void ForceUpdateCanvases() { }
    }

    public class CanvasGroup : Behaviour
    {
        public float alpha { get; set; } = 1;
        public bool interactable { get; set; } = true;
        public bool blocksRaycasts { get; set; } = true;
    }

    public class Animation : Behaviour { }

    public class AudioSource : Behaviour
    {
        float started = float.NegativeInfinity;
        public AudioClip clip { get; set; }
        public bool loop { get; set; }
        public float volume { get; set; } = 1;
        public float time { get; set; }
        // Playing lasts the clip's length, as time passes in frames.
        public bool isPlaying { get { return clip != null && (Time.time - started < clip.length || (loop && !float.IsNegativeInfinity(started))); } }
        public void Play() { started = Time.time - time; }
        public void Stop() { started = float.NegativeInfinity; time = 0; }
        /// <summary>
        /// Plays nothing here and leaves isPlaying as it was.
        /// </summary>
        public void PlayOneShot(AudioClip clip, float volumeScale) { }
    }

    public class AudioClip : Object
    {
        /// <summary>
        /// Every clip lasts one second here, whatever Unity would report for its audio.
        /// </summary>
        public float length { get { return 1; } }
        public AudioDataLoadState loadState { get { return AudioDataLoadState.Loaded; } }
        public bool UnloadAudioData() { return true; }
    }

    public class Texture2D : Object
    {
        /// <summary>
        /// Always white here; Unity reads the texture's own pixel.
        /// </summary>
        public Color GetPixel(int x, int y) { return Color.white; }
    }

    // A placeholder sprite: 100 by 100 pixels at 100 pixels per unit.
    public class Sprite : Object
    {
        public Rect textureRect { get { return new Rect(0, 0, 100, 100); } }
        public Texture2D texture { get { return new Texture2D { name = name }; } }
        public Vector4 border { get { return new Vector4(); } }
        public Bounds bounds { get { return new Bounds(Vector3.zero, new Vector3(1, 1, 0)); } }
    }

    public interface ICanvasRaycastFilter
    {
        bool IsRaycastLocationValid(Vector2 sp, Camera eventCamera);
    }

    [AttributeUsage(AttributeTargets.Class)] public sealed class AddComponentMenu : Attribute
    {
        public AddComponentMenu(string menuName) { }
        public AddComponentMenu(string menuName, int order) { }
    }
    [AttributeUsage(AttributeTargets.Class)] public sealed class DisallowMultipleComponent : Attribute { }
    [AttributeUsage(AttributeTargets.Class)] public sealed class ExecuteInEditMode : Attribute { }
    [AttributeUsage(AttributeTargets.Class)] public sealed class SelectionBaseAttribute : Attribute { }
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)] public sealed class RequireComponent : Attribute
    {
        public RequireComponent(Type requiredComponent) { }
        public RequireComponent(Type requiredComponent, Type requiredComponent2) { }
    }
    [AttributeUsage(AttributeTargets.Field)] public sealed class HeaderAttribute : Attribute { public HeaderAttribute(string header) { } }
    [AttributeUsage(AttributeTargets.Field)] public sealed class HideInInspector : Attribute { }
    [AttributeUsage(AttributeTargets.Field)] public sealed class SerializeField : Attribute { }

    public static class Application
    {
        /// <summary>
        /// Fixed answers here, whatever the device: always playing, a Linux player, reachable on a
        /// local network.
        /// </summary>
        public static bool isPlaying { get { return true; } }
        public static RuntimePlatform platform { get { return RuntimePlatform.LinuxPlayer; } }
        public static int targetFrameRate { get; set; }
        public static NetworkReachability internetReachability { get { return NetworkReachability.ReachableViaLocalAreaNetwork; } }
        public static string streamingAssetsPath { get { return Host.StreamingAssetsPath; } }
        public static string persistentDataPath { get { return Host.PersistentDataPath; } }
        public static string loadedLevelName { get { return Host.sceneName; } }
        public static void LoadLevel(string name) { Host.LoadScene(name); }
        /// <summary>
        /// Logs the address instead of opening it, and Quit below leaves the process running.
        /// </summary>
        public static void OpenURL(string url) { Debug.Log("OpenURL: " + url); }
        public static void Quit() { }
    }

    public static class Screen
    {
        /// <summary>
        /// A fixed portrait screen of 1080 by 1920 at 420 dpi, unlike Unity, which reports the
        /// device's own.
        /// </summary>
        public static int width { get { return 1080; } }
        public static int height { get { return 1920; } }
        public static float dpi { get { return 420; } }
        public static int sleepTimeout { get; set; }
    }

    public static class SleepTimeout
    {
        public const int NeverSleep = -1;
    }

    public static class Input
    {
        /// <summary>
        /// No input reaches this stub: no key or button is ever down and there are no touches.
        /// </summary>
        public static bool GetKeyDown(KeyCode key) { return false; }
        public static bool GetMouseButtonDown(int button) { return false; }
        public static int touchCount { get { return 0; } }
        public static Touch GetTouch(int index) { return new Touch(); }
    }

    public static class Handheld
    {
        public static void Vibrate() { }
    }

    public static class SystemInfo
    {
        public static string deviceModel { get { return "Headless"; } }
        public static string operatingSystem { get { return Environment.OSVersion.ToString(); } }
    }

    public static class TouchScreenKeyboard
    {
        public static bool visible { get { return false; } }
    }

    public static class Physics
    {
        /// <summary>
        /// Never hits anything here, and the 2D intersection below gives an empty hit.
        /// </summary>
        public static bool Raycast(Ray ray, out RaycastHit hitInfo) { hitInfo = new RaycastHit(); return false; }
    }

    public static class Physics2D
    {
        public static RaycastHit2D GetRayIntersection(Ray ray) { return new RaycastHit2D(); }
    }

    public static class RectTransformUtility
    {
        public static bool ScreenPointToLocalPointInRectangle(RectTransform rect, Vector2 screenPoint, Camera cam, out Vector2 localPoint)
        {
            // Unity casts the point through the camera onto the rect's plane; here the camera is
            // ignored, the point is taken as a world point, and the answer is always true.
            localPoint = rect.InverseTransformPoint(screenPoint);
            return true;
        }
    }

    public static class Social
    {
        public static ILocalUser localUser { get; } = new LocalUser();
        // No platform sign-in here: authentication answers false.
        class LocalUser : ILocalUser
        {
            public void Authenticate(Action<bool> callback) { Host.mainQueue.Enqueue(() => callback(false)); }
        }
    }

    // Resources are not in the repository: each path hands a blank placeholder (a sheet of 32 for LoadAll).
    public static class Resources
    {
        public static Object Load(string path)
        {
            // The type comes from the path, so 'Audio/' gives an AudioClip, 'Sprites/' a Sprite
            // and any other path a GameObject.
            return Host.Asset(path, path.Contains("Audio/") ? typeof(AudioClip) : path.Contains("Sprites/") ? typeof(Sprite) : typeof(GameObject));
        }
        public static T Load<T>(string path) where T : Object { return (T)Host.Asset(path, typeof(T)); }
        public static T[] LoadAll<T>(string path) where T : Object
        {
            return Enumerable.Range(0, 32).Select(i => (T)Host.Asset(path + "_" + i, typeof(T))).ToArray();
        }
    }

    // Reads a file (a path or file:// URL) or fetches over HTTP.
    public class WWW : CustomYieldInstruction
    {
        static readonly HttpClient http = new HttpClient();
        volatile bool done;
        string result = "";

        public WWW(string url)
        {
            // Unlike Unity, only HTTP runs in the background: a file is read before the
            // constructor returns, and failures are logged, leaving text empty, with no error
            // property.
            if (url.StartsWith("http://") || url.StartsWith("https://"))
                Task.Run(async () =>
                {
                    try { result = await http.GetStringAsync(url); }
                    catch (Exception e) { Debug.LogError("WWW " + url + ": " + e.Message); }
                    done = true;
                });
            else
            {
                string path = url.StartsWith("file://") ? new Uri(url).LocalPath : url;
                if (File.Exists(path)) result = File.ReadAllText(path);
                else Debug.LogError("WWW: no file " + path);
                done = true;
            }
        }

        public bool isDone { get { return done; } }
        public string text { get { return done ? result : ""; } }
        public override bool keepWaiting { get { return !done; } }
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name { get; internal set; }
        public int buildIndex { get; internal set; }
    }

    // A load takes effect at the start of the next frame, when the host builds the scene (Host.SceneLoaded).
    public static class SceneManager
    {
        public static Scene GetActiveScene() { return new Scene { name = Host.sceneName, buildIndex = Host.sceneIndex }; }
        public static void LoadScene(string sceneName) { Host.LoadScene(sceneName); }
        public static void LoadScene(int sceneBuildIndex) { Host.LoadScene(Host.BuildScenes[sceneBuildIndex]); }
    }
}

namespace UnityEngine.SocialPlatforms
{
    public interface ILocalUser
    {
        void Authenticate(Action<bool> callback);
    }
}

namespace UnityEngine.Analytics
{
    public enum AnalyticsResult { Ok }

    public static class Analytics
    {
        /// <summary>
        /// Sends nothing and always answers Ok.
        /// </summary>
        public static AnalyticsResult CustomEvent(string customEventName, System.Collections.Generic.IDictionary<string, object> eventData) { return AnalyticsResult.Ok; }
    }
}

namespace UnityEngine.Networking
{
    public enum NetworkError : byte { Ok, WrongHost, WrongConnection, Timeout }
    public enum NetworkEventType { DataEvent, ConnectEvent, DisconnectEvent, Nothing }
    public enum QosType { ReliableFragmented }

    public class ConnectionConfig
    {
        public byte AddChannel(QosType value) { return 0; }
    }

    public class HostTopology
    {
        public HostTopology(ConnectionConfig defaultConfig, int maxDefaultConnections) { }
    }

    // Not Unity's UDP protocol: each connection is a TCP socket and each message one frame, its length
    // (4 bytes, little-endian) then its bytes. Connect opens the socket on a worker thread; the
    // connection, each message received and a lost connection (error Timeout) wait as events for
    // Receive. Init starts afresh: connections left from before are closed and their events dropped.
    public static class NetworkTransport
    {
        class Connection
        {
            public System.Net.Sockets.TcpClient Tcp = new System.Net.Sockets.TcpClient();
            public Stream Stream;
            public bool Closed;
        }

        class Event
        {
            public NetworkEventType Type;
            public int ConnectionId;
            public byte[] Data;
            public NetworkError Error;
        }

        static readonly System.Collections.Generic.Dictionary<int, Connection> connections = new System.Collections.Generic.Dictionary<int, Connection>();
        static readonly System.Collections.Generic.Queue<Event> events = new System.Collections.Generic.Queue<Event>();
        static int lastConnectionId;

        public static void Init()
        {
            lock (events)
            {
                foreach (Connection c in connections.Values)
                {
                    c.Closed = true;
                    c.Tcp.Close();
                }
                connections.Clear();
                events.Clear();
            }
        }

        public static int AddHost(HostTopology topology) { return 0; }

        public static int Connect(int hostId, string address, int port, int exceptionConnectionId, out byte error)
        {
            Connection c = new Connection();
            int connectionId;
            lock (events)
            {
                connectionId = ++lastConnectionId;
                connections[connectionId] = c;
            }
            new System.Threading.Thread(() => run(c, connectionId, address, port)) { IsBackground = true }.Start();
            error = (byte)NetworkError.Ok;
            return connectionId;
        }

        static void run(Connection c, int connectionId, string address, int port)
        {
            try
            {
                c.Tcp.Connect(address, port);
                c.Stream = c.Tcp.GetStream();
                queue(c, NetworkEventType.ConnectEvent, connectionId, null, NetworkError.Ok);
                BinaryReader reader = new BinaryReader(c.Stream);
                while (true)
                {
                    int size = reader.ReadInt32();
                    byte[] data = reader.ReadBytes(size);
                    if (data.Length < size) break;
                    queue(c, NetworkEventType.DataEvent, connectionId, data, NetworkError.Ok);
                }
            }
            catch (Exception) { }
            queue(c, NetworkEventType.DisconnectEvent, connectionId, null, NetworkError.Timeout);
        }

        static void queue(Connection c, NetworkEventType type, int connectionId, byte[] data, NetworkError error)
        {
            lock (events)
                if (!c.Closed)
                {
                    events.Enqueue(new Event { Type = type, ConnectionId = connectionId, Data = data, Error = error });
                    c.Closed = type == NetworkEventType.DisconnectEvent;
                }
        }

        public static bool Disconnect(int hostId, int connectionId, out byte error)
        {
            Connection c;
            lock (events)
            {
                if (connections.TryGetValue(connectionId, out c))
                {
                    connections.Remove(connectionId);
                    c.Closed = true;
                }
            }
            error = (byte)(c == null ? NetworkError.WrongConnection : NetworkError.Ok);
            if (c == null)
                return false;
            c.Tcp.Close();
            return true;
        }

        public static NetworkEventType Receive(out int hostId, out int connectionId, out int channelId, byte[] buffer, int bufferSize, out int receivedSize, out byte error)
        {
            hostId = connectionId = channelId = receivedSize = 0;
            error = (byte)NetworkError.Ok;
            Event e;
            lock (events)
            {
                if (events.Count == 0)
                    return NetworkEventType.Nothing;
                e = events.Dequeue();
            }
            connectionId = e.ConnectionId;
            error = (byte)e.Error;
            if (e.Data != null)
            {
                receivedSize = Math.Min(e.Data.Length, bufferSize);
                Array.Copy(e.Data, buffer, receivedSize);
            }
            return e.Type;
        }

        public static bool Send(int hostId, int connectionId, int channelId, byte[] buffer, int size, out byte error)
        {
            Connection c;
            lock (events)
                connections.TryGetValue(connectionId, out c);
            error = (byte)NetworkError.WrongConnection;
            if (c == null || c.Stream == null)
                return false;
            try
            {
                lock (c)
                {
                    c.Stream.Write(BitConverter.GetBytes(size), 0, 4);
                    c.Stream.Write(buffer, 0, size);
                }
            }
            catch (Exception)
            {
                return false;
            }
            error = (byte)NetworkError.Ok;
            return true;
        }
    }
}
