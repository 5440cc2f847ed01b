// Stand-in for the Unity engine API (headless), not Unity's code: objects, components, hierarchy, coroutines.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.Headless;

namespace UnityEngine
{
    public class Object
    {
        [NonSerialized] internal bool destroyed;
        [NonSerialized] string m_name;

        // A component shares its GameObject's name.
        public string name
        {
            get { Component c = this as Component; return c != null ? (c.gameObject != null ? c.gameObject.name : null) : m_name; }
            set { Component c = this as Component; if (c != null) { if (c.gameObject != null) c.gameObject.name = value; } else m_name = value; }
        }

        public override string ToString() { return name + " (" + GetType().FullName + ")"; }
        internal Object Copy() { return (Object)MemberwiseClone(); }

        // A destroyed object reads as null, as in the engine.
        internal static bool Dead(Object o) { return (object)o == null || o.destroyed; }
        public static bool operator ==(Object x, Object y) { bool a = Dead(x), b = Dead(y); return a || b ? a && b : ReferenceEquals(x, y); }
        public static bool operator !=(Object x, Object y) { return !(x == y); }
        public static implicit operator bool(Object exists) { return !Dead(exists); }

        public static Object Instantiate(Object original) { return Host.Clone(original, null, true, null, null); }
        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) { return Host.Clone(original, null, true, position, rotation); }
        public static T Instantiate<T>(T original) where T : Object { return (T)Host.Clone(original, null, true, null, null); }
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object { return (T)Host.Clone(original, null, true, position, rotation); }
        public static T Instantiate<T>(T original, Transform parent) where T : Object { return (T)Host.Clone(original, parent, false, null, null); }
        public static T Instantiate<T>(T original, Transform parent, bool worldPositionStays) where T : Object { return (T)Host.Clone(original, parent, worldPositionStays, null, null); }

        // Destruction happens at the end of the frame.
        public static void Destroy(Object obj) { if (!Dead(obj)) Host.destroyQueue.Add(obj); }
        public static void DestroyObject(Object obj) { Destroy(obj); }

        public static void DontDestroyOnLoad(Object target)
        {
            GameObject g = Host.GO(target);
            // Unity applies this only to a root object and warns otherwise; here a child marks its
            // whole top-level hierarchy to be kept.
            if (g != null) g.transform.Root.gameObject.keep = true;
        }

        public static T[] FindObjectsOfType<T>() where T : Object
        {
            IEnumerable<GameObject> live = Host.objects.Where(g => g.activeInHierarchy).ToList();
            return typeof(T) == typeof(GameObject) ? live.Cast<T>().ToArray() : live.SelectMany(g => g.comps).OfType<T>().ToArray();
        }
        public static T FindObjectOfType<T>() where T : Object { return FindObjectsOfType<T>().FirstOrDefault(); }
    }

    public class Component : Object
    {
        internal GameObject m_go;
        public GameObject gameObject { get { return m_go; } }
        public Transform transform { get { return m_go != null ? m_go.transform : null; } }
        public T GetComponent<T>() { return m_go != null ? m_go.GetComponent<T>() : default(T); }
        public T GetComponentInParent<T>() { return m_go.GetComponentInParent<T>(); }
        public T GetComponentInChildren<T>() { return m_go.GetComponentInChildren<T>(); }
        public T[] GetComponentsInChildren<T>(bool includeInactive) { return m_go.GetComponentsInChildren<T>(includeInactive); }
    }

    public class Behaviour : Component
    {
        bool m_enabled = true;
        public bool enabled
        {
            get { return m_enabled; }
            set { if (m_enabled == value) return; m_enabled = value; Host.EnabledChanged(this as MonoBehaviour); }
        }
    }

    public class MonoBehaviour : Behaviour
    {
        [NonSerialized] internal bool awoken, started;
        public MonoBehaviour() { }
        public Coroutine StartCoroutine(IEnumerator routine) { return Host.StartCoroutine(this, routine); }
        public Coroutine StartCoroutine(string methodName, object value) { return Host.StartCoroutine(this, (IEnumerator)Host.Call(this, methodName, value)); }
        public void StopCoroutine(Coroutine routine) { if (routine != null) routine.stopped = true; }
        public void Invoke(string methodName, float time) { Host.invokes.Add(new Host.Pending { owner = this, method = methodName, due = Time.time + time }); }
        public void CancelInvoke(string methodName) { Host.invokes.RemoveAll(p => p.owner == (object)this && p.method == methodName); }
    }

    public sealed class GameObject : Object
    {
        [NonSerialized] internal readonly List<Component> comps = new List<Component>();
        [NonSerialized] internal bool keep, hidden, asset, wasActive, blank, top, link, carrier, holder, many;
        // Placeholders made for this object's links: they go when it goes.
        [NonSerialized] internal readonly List<GameObject> owned = new List<GameObject>();
        bool m_active = true;

        public GameObject(string name)
        {
            this.name = name;
            // Every object gets a RectTransform here, where Unity gives a plain Transform to
            // objects made in code; comps[0] is always this transform.
            comps.Add(new RectTransform { m_go = this });
            wasActive = Host.building == 0;
            Host.objects.Add(this);
        }

        public Transform transform { get { return (Transform)comps[0]; } }
        public GameObject gameObject { get { return this; } }
        public bool activeSelf { get { return m_active; } }
        /// <summary>
        /// Internal here, unlike Unity's public property; an asset or destroyed object also counts
        /// as inactive.
        /// </summary>
        internal bool activeInHierarchy { get { return m_active && !asset && !destroyed && (transform.m_parent == null || transform.m_parent.gameObject.activeInHierarchy); } }

        public void SetActive(bool value)
        {
            if (m_active == value) return;
            m_active = value;
            Host.Refresh(this);
        }

        // A blank placeholder carries whatever component it is asked for. A link's placeholder (not one of an array's) asked for a
        // script gets the one the scene's own objects hold, or the placeholder carrying it for another script's link of its
        // type (the scene's one object); only a GameObject link's (a scene's holder) wakes it late.
        public T GetComponent<T>()
        {
            foreach (Component c in comps) if (c is T) return (T)(object)c;
            Component held = link && !many && typeof(T).Assembly != typeof(Object).Assembly ? Host.objects.Where(g => (!g.blank || g.carrier && !g.many) && !g.destroyed).SelectMany(g => g.comps).FirstOrDefault(c => c is T) : null;
            if (held != null) return (T)(object)held;
            return blank && typeof(Component).IsAssignableFrom(typeof(T)) && !typeof(T).IsAbstract ? (T)(object)Host.AddComponent(this, typeof(T), holder) : default(T);
        }
        public Component GetComponent(string type) { return comps.FirstOrDefault(c => c.GetType().Name == type); }
        public T AddComponent<T>() where T : Component { return (T)Host.AddComponent(this, typeof(T)); }
        public Component AddComponent(Type componentType) { return Host.AddComponent(this, componentType); }

        public T GetComponentInChildren<T>() { T found = GetComponentsInChildren<T>(false).FirstOrDefault(); return found != null ? found : blank ? GetComponent<T>() : found; }
        public T[] GetComponentsInChildren<T>() { return GetComponentsInChildren<T>(false); }
        public T[] GetComponentsInChildren<T>(bool includeInactive)
        {
            List<T> found = new List<T>();
            Collect(this, includeInactive, found);
            return found.ToArray();
        }
        static void Collect<T>(GameObject g, bool includeInactive, List<T> found)
        {
            if (!includeInactive && !g.activeInHierarchy) return;
            found.AddRange(g.comps.OfType<T>());
            foreach (Transform k in g.transform.kids.ToList()) Collect(k.gameObject, includeInactive, found);
        }
        public T GetComponentInParent<T>()
        {
            for (Transform t = transform; t != null; t = t.m_parent)
            {
                T c = t.gameObject.GetComponent<T>();
                if (c != null) return c;
            }
            return default(T);
        }

        // Active scene objects only; a name with '/' is a path from the top.
        public static GameObject Find(string name)
        {
            string[] path = name.Trim('/').Split('/');
            foreach (GameObject g in Host.objects.ToList())
            {
                if (!g.activeInHierarchy || g.transform.Root.gameObject.hidden || g.name != path[path.Length - 1]) continue;
                Transform t = g.transform;
                int i = path.Length - 1;
                while (i > 0 && t.m_parent != null && t.m_parent.name == path[i - 1]) { t = t.m_parent; i--; }
                if (i == 0 && (!name.StartsWith("/") || t.m_parent == null)) return g;
            }
            // Unity gives null where nothing matches; here a name listed in Host.FoundByName gives
            // a new blank placeholder instead.
            return Host.FoundByName.Contains(name) ? new GameObject(name) { blank = true } : null;
        }
    }

    public class Transform : Component, IEnumerable
    {
        [NonSerialized] internal Transform m_parent;
        [NonSerialized] internal readonly List<Transform> kids = new List<Transform>();
        Vector3 m_pos;
        Quaternion m_rot = Quaternion.identity;
        Vector3 m_scale = Vector3.one;

        internal virtual Vector3 LocalPos { get { return m_pos; } set { m_pos = value; } }
        public Vector3 localPosition { get { return LocalPos; } set { LocalPos = value; } }
        public Vector3 localScale { get { return m_scale; } set { m_scale = value; } }
        public Quaternion localRotation { get { return m_rot; } set { m_rot = value; } }
        /// <summary>
        /// Read-only here; Unity's can also be set.
        /// </summary>
        public Vector3 localEulerAngles { get { return m_rot.eulerAngles; } }
        public Vector3 lossyScale { get { return m_parent == null ? m_scale : Vector3.Scale(m_parent.lossyScale, m_scale); } }
        public Quaternion rotation
        {
            get { return m_parent == null ? m_rot : Quaternion.Mul(m_parent.rotation, m_rot); }
            set { m_rot = m_parent == null ? value : Quaternion.Mul(m_parent.rotation.Inverse(), value); }
        }
        public Vector3 position
        {
            get { return m_parent == null ? LocalPos : m_parent.TransformPoint(LocalPos); }
            set { LocalPos = m_parent == null ? value : m_parent.InverseTransformPoint(value); }
        }
        public Vector3 TransformPoint(Vector3 position) { return this.position + rotation.Rotate(Vector3.Scale(lossyScale, position)); }
        public Vector3 InverseTransformPoint(Vector3 position) { return Vector3.Divide(rotation.Inverse().Rotate(position - this.position), lossyScale); }
        public void Rotate(Vector3 eulers) { m_rot = Quaternion.Mul(m_rot, Quaternion.Euler(eulers)); }

        internal Transform Root { get { return m_parent == null ? this : m_parent.Root; } }
        // A blank placeholder at the top has a blank parent when asked for one.
        public Transform parent { get { return m_parent == null && gameObject.blank && !gameObject.asset && !gameObject.top ? Host.BlankParent(this) : m_parent; } set { SetParent(value); } }
        public int childCount { get { return kids.Count; } }
        // A blank placeholder has any child asked of it by index, blank too.
        public Transform GetChild(int index) { while (index >= kids.Count && gameObject.blank) Host.BlankChild(this, name + kids.Count); return kids[index]; }
        public bool IsChildOf(Transform parent) { return this == parent || (m_parent != null && m_parent.IsChildOf(parent)); }

        public void SetParent(Transform parent) { SetParent(parent, true); }
        public void SetParent(Transform parent, bool worldPositionStays)
        {
            Vector3 p = position, s = lossyScale;
            Quaternion r = rotation;
            Attach(parent);
            if (worldPositionStays)
            {
                position = p;
                rotation = r;
                m_scale = m_parent == null ? s : Vector3.Divide(s, m_parent.lossyScale);
            }
            Host.Refresh(gameObject);
        }
        internal void Attach(Transform parent)
        {
            if (m_parent != null) m_parent.kids.Remove(this);
            m_parent = parent;
            if (parent != null) parent.kids.Add(this);
        }
        public void DetachChildren() { foreach (Transform k in kids.ToList()) k.SetParent(null); }

        public int GetSiblingIndex() { return m_parent != null ? m_parent.kids.IndexOf(this) : Host.objects.Where(g => g.transform.m_parent == null).ToList().IndexOf(gameObject); }
        public void SetSiblingIndex(int index)
        {
            // Does nothing for a top-level object, where Unity reorders the roots of the scene.
            if (m_parent == null) return;
            m_parent.kids.Remove(this);
            m_parent.kids.Insert(Math.Max(0, Math.Min(index, m_parent.kids.Count)), this);
        }
        public void SetAsFirstSibling() { SetSiblingIndex(0); }
        public void SetAsLastSibling() { SetSiblingIndex(int.MaxValue); }

        // Children by name, including inactive ones; a name with '/' is a path.
        public Transform Find(string n)
        {
            Transform t = this;
            foreach (string part in n.Split('/'))
            {
                // A blank placeholder has every child asked for by name, blank too.
                t = t.kids.FirstOrDefault(k => k.name == part) ?? (t.gameObject.blank ? Host.BlankChild(t, part) : null);
                if (t == null) return null;
            }
            return t;
        }
        public Transform FindChild(string n) { return Find(n); }

        // Walks the live child list by index, as the engine's enumerator does.
        public IEnumerator GetEnumerator() { for (int i = 0; i < kids.Count; i++) yield return kids[i]; }
    }

    public sealed class RectTransform : Transform
    {
        Vector2 m_anchorMin = new Vector2(.5f, .5f), m_anchorMax = new Vector2(.5f, .5f), m_pivot = new Vector2(.5f, .5f);
        Vector2 m_anchored, m_size = new Vector2(100, 100);
        float m_z;

        public Vector2 anchorMin { get { return m_anchorMin; } set { m_anchorMin = value; } }
        public Vector2 anchorMax { get { return m_anchorMax; } set { m_anchorMax = value; } }
        public Vector2 pivot { get { return m_pivot; } set { m_pivot = value; } }
        public Vector2 sizeDelta { get { return m_size; } set { m_size = value; } }
        public Vector2 anchoredPosition { get { return m_anchored; } set { m_anchored = value; } }

        Rect ParentRect { get { RectTransform p = m_parent as RectTransform; return p != null ? p.rect : new Rect(); } }
        // The pivot's place in the parent: the anchors, lerped by the pivot, inside the parent's rect.
        Vector2 Reference
        {
            get
            {
                Rect r = ParentRect;
                return new Vector2(r.x + r.width * (m_anchorMin.x + (m_anchorMax.x - m_anchorMin.x) * m_pivot.x),
                    r.y + r.height * (m_anchorMin.y + (m_anchorMax.y - m_anchorMin.y) * m_pivot.y));
            }
        }
        internal override Vector3 LocalPos
        {
            get { Vector2 r = Reference; return new Vector3(r.x + m_anchored.x, r.y + m_anchored.y, m_z); }
            set { Vector2 r = Reference; m_anchored = new Vector2(value.x - r.x, value.y - r.y); m_z = value.z; }
        }
        public Rect rect
        {
            get
            {
                Rect p = ParentRect;
                float w = p.width * (m_anchorMax.x - m_anchorMin.x) + m_size.x, h = p.height * (m_anchorMax.y - m_anchorMin.y) + m_size.y;
                return new Rect(-m_pivot.x * w, -m_pivot.y * h, w, h);
            }
        }
        public Vector2 offsetMin
        {
            get { return new Vector2(m_anchored.x - m_size.x * m_pivot.x, m_anchored.y - m_size.y * m_pivot.y); }
            set
            {
                Vector2 d = value - offsetMin;
                m_size = m_size - d;
                m_anchored = m_anchored + new Vector2(d.x * (1 - m_pivot.x), d.y * (1 - m_pivot.y));
            }
        }
        public Vector2 offsetMax
        {
            get { return new Vector2(m_anchored.x + m_size.x * (1 - m_pivot.x), m_anchored.y + m_size.y * (1 - m_pivot.y)); }
            set
            {
                Vector2 d = value - offsetMax;
                m_size = m_size + d;
                m_anchored = m_anchored + new Vector2(d.x * m_pivot.x, d.y * m_pivot.y);
            }
        }
        public void GetWorldCorners(Vector3[] fourCornersArray)
        {
            Rect r = rect;
            fourCornersArray[0] = TransformPoint(new Vector3(r.xMin, r.yMin));
            fourCornersArray[1] = TransformPoint(new Vector3(r.xMin, r.yMax));
            fourCornersArray[2] = TransformPoint(new Vector3(r.xMax, r.yMax));
            fourCornersArray[3] = TransformPoint(new Vector3(r.xMax, r.yMin));
        }
    }

    public class YieldInstruction
    {
        internal virtual bool Waiting { get { return false; } }
    }

    public sealed class Coroutine : YieldInstruction
    {
        [NonSerialized] internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal MonoBehaviour owner;
        internal bool done, stopped, atEndOfFrame;
        internal object wait;
        internal float until;
        internal int frame;
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction { }
    public sealed class WaitForFixedUpdate : YieldInstruction { }

    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }
        object IEnumerator.Current { get { return null; } }
        bool IEnumerator.MoveNext() { return keepWaiting; }
        void IEnumerator.Reset() { }
    }

    public static class Time
    {
        public static float deltaTime { get; internal set; }
        public static float time { get; internal set; }
    }

    public static class Debug
    {
        /// <summary>
        /// Messages go to standard output, and warnings, errors and exceptions to standard error,
        /// with a prefix on warnings and errors, not to Unity's console and log.
        /// </summary>
        public static void Log(object message) { Console.WriteLine(message); }
        public static void LogWarning(object message) { Console.Error.WriteLine("Warning: " + message); }
        public static void LogError(object message) { Console.Error.WriteLine("Error: " + message); }
        public static void LogException(Exception exception) { Console.Error.WriteLine(exception); }
    }

    public class UnityException : Exception { }
}
