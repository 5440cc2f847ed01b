using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.Headless;
using UnityEngine.SceneManagement;

namespace ZentaRa.Start
{
    /// <summary>
    /// Unity's part of a run: loads 00_splash, builds each scene's roots as it loads, drives frames on this thread
    /// and takes the player's touches and typing as commands, one a line:
    ///   call Script[.member].Method [args]   the public method a button calls on the live script (or on a member)
    ///   set Script[.member].field text       what the player types into a field (member[n]: the n-th of an array, list or
    ///                                        children; a component's class name: that component of the member's object)
    ///   wait seconds                         frames for that long (wall clock)
    ///   quit
    /// It prints scene loads, popups and the texts the scripts set as they happen.
    /// </summary>
    public class Start
    {
        readonly TextWriter output;
        readonly Dictionary<UnityEngine.Object, string> texts = new Dictionary<UnityEngine.Object, string>();
        readonly HashSet<MonoBehaviour> popups = new HashSet<MonoBehaviour>();
        // Per text object, the texts set in the last frame that set it and in the one before: a text redrawn each frame
        // in steps (the Master clock) prints when it changes, not each step.
        readonly Dictionary<UnityEngine.Object, Redraw> redraws = new Dictionary<UnityEngine.Object, Redraw>();
        class Redraw { public float Time = -1; public HashSet<string> Now = new HashSet<string>(), Before = new HashSet<string>(); }

        public Start(TextWriter output)
        {
            this.output = output;
        }

        /// <summary>Opens the build's first scene, 00_splash.</summary>
        public void Begin()
        {
            Host.SceneLoaded = scene => { output.WriteLine("scene " + scene); SceneRoots.Build(scene); };
            Host.TextSet = (o, text) =>
            {
                string last;
                Redraw r;
                if (!redraws.TryGetValue(o, out r)) redraws[o] = r = new Redraw();
                if (r.Time != Time.time) { r.Before = r.Now; r.Now = new HashSet<string>(); r.Time = Time.time; }
                r.Now.Add(text ?? "");
                if (texts.TryGetValue(o, out last) && last == text || r.Before.Contains(text ?? "")) return;
                texts[o] = text;
                output.WriteLine("text " + o.name + ": " + (text ?? "").Replace("\n", " / "));
            };
            foreach (KeyValuePair<string, Type[]> prefab in SceneRoots.Prefabs)
                foreach (Type t in prefab.Value) Resources.Load<GameObject>(prefab.Key).AddComponent(t);
            // The top bar's two scripts link its one log-out label: the label's text, then the player's nickname after it.
            GameObject topBar = Resources.Load<GameObject>("Prefabs/Common/TopBar");
            topBar.GetComponent<TopbarLanguageManager>().labelLogout = topBar.GetComponent<topbarLogic>().labelLogout = topBar.transform.Find("labelLogout").GetComponent<TMPro.TextMeshProUGUI>();
            Host.FoundByName.UnionWith(SceneRoots.FoundByName);
            foreach (KeyValuePair<string, int> link in SceneRoots.ArrayLinks) Host.ArrayLengths[link.Key] = link.Value;
            SceneManager.LoadScene(Host.BuildScenes[0]);
        }

        /// <summary>Runs the commands up to the end or "quit".</summary>
        public void Run(TextReader commands)
        {
            string line;
            while ((line = commands.ReadLine()) != null && Execute(line)) { }
        }

        /// <summary>Runs one command; false for "quit".</summary>
        public bool Execute(string line)
        {
            string[] words = line.Trim().Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
            if (words.Length == 0 || words[0].StartsWith("#")) return true;
            try
            {
                switch (words[0])
                {
                    case "call": Call(words[1], words.Skip(2).ToArray()); break;
                    case "set": Set(words[1], string.Join(" ", words.Skip(2))); break;
                    case "wait": Wait(float.Parse(words[1], CultureInfo.InvariantCulture)); break;
                    case "quit": return false;
                    default: output.WriteLine("unknown command: " + line); break;
                }
            }
            catch (Exception e)
            {
                output.WriteLine("failed: " + line + ": " + (e is TargetInvocationException ? e.InnerException : e).Message);
            }
            return true;
        }

        /// <summary>Frames paced by the wall clock, printing the popups that come up.</summary>
        public void Wait(float seconds)
        {
            Host.RunUntil(() => { ShowPopups(); return false; }, seconds);
            ShowPopups();
        }

        /// <summary>The live script of that class: one of the scene's (or a prefab's) before a link's placeholder.</summary>
        public static MonoBehaviour Script(string name)
        {
            MonoBehaviour[] found = UnityEngine.Object.FindObjectsOfType<MonoBehaviour>().Where(b => b.GetType().Name == name).ToArray();
            MonoBehaviour script = found.FirstOrDefault(b => !Host.IsLink(b)) ?? found.FirstOrDefault();
            if (script == null) throw new ArgumentException("no live " + name);
            return script;
        }

        void Call(string target, string[] args)
        {
            int dot = target.LastIndexOf('.');
            object o = Member(target.Substring(0, dot));
            string name = target.Substring(dot + 1);
            MethodInfo method = o.GetType().GetMethods(BindingFlags.Public | BindingFlags.Instance)
                .First(m => m.Name == name && m.GetParameters().Count(p => !p.IsOptional) <= args.Length && args.Length <= m.GetParameters().Length);
            ParameterInfo[] ps = method.GetParameters();
            object[] values = ps.Select((p, i) => i < args.Length ? Convert(args[i], p.ParameterType) : p.DefaultValue).ToArray();
            method.Invoke(o, values);
        }

        void Set(string target, string value)
        {
            int dot = target.LastIndexOf('.');
            object o = Member(target.Substring(0, dot));
            string name = target.Substring(dot + 1);
            const BindingFlags any = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance;
            FieldInfo f = o.GetType().GetField(name, any);
            if (f != null) f.SetValue(o, Convert(value, f.FieldType));
            else o.GetType().GetProperty(name, any).SetValue(o, Convert(value, o.GetType().GetProperty(name, any).PropertyType));
        }

        // Script.member.member...: the live script, then its fields or properties; name[n] is the n-th of an array.
        static object Member(string path)
        {
            string[] names = path.Split('.');
            object o = Script(names[0]);
            foreach (string name in names.Skip(1))
            {
                string[] part = name.Split('[', ']');
                const BindingFlags any = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance;
                FieldInfo f = o.GetType().GetField(part[0], any);
                PropertyInfo p = f == null ? o.GetType().GetProperty(part[0], any) : null;
                // Script.member.Button: the component of that class on the member's object (a button added in code).
                Component c = f == null && p == null && o is Component ? ((Component)o).gameObject.GetComponent(part[0]) : null;
                if (f == null && p == null && c == null) throw new ArgumentException(o.GetType().Name + " has no " + part[0]);
                o = c ?? (f != null ? f.GetValue(o) : p.GetValue(o));
                // name[n]: the n-th of an array or list, or a transform's n-th child; name[key]: a dictionary's entry.
                if (part.Length > 1) o = o is System.Collections.IDictionary ? ((System.Collections.IDictionary)o)[Convert(part[1], o.GetType().GetGenericArguments()[0])] : ((System.Collections.IEnumerable)o).Cast<object>().ElementAt(int.Parse(part[1]));
            }
            return o;
        }

        // An argument of an object type (a button passes itself or its RectTransform) is a blank object of that name.
        static object Convert(string text, Type type)
        {
            if (type.IsEnum) return Enum.Parse(type, text, true);
            if (type == typeof(GameObject) || typeof(Component).IsAssignableFrom(type))
            {
                GameObject g = UnityEngine.Object.Instantiate(Resources.Load<GameObject>(text));
                return type == typeof(GameObject) ? g : type.IsInstanceOfType(g.transform) ? g.transform : (object)g.AddComponent(type);
            }
            return System.Convert.ChangeType(text, type, CultureInfo.InvariantCulture);
        }

        public void ShowPopups()
        {
            foreach (PopupLogic p in UnityEngine.Object.FindObjectsOfType<PopupLogic>())
                if (popups.Add(p)) output.WriteLine("popup " + p.titleTxt.text + ": " + p.bodyTxt.text);
            foreach (PopupNormalLogic p in UnityEngine.Object.FindObjectsOfType<PopupNormalLogic>())
                if (popups.Add(p)) output.WriteLine("popup " + p.titleTxt.text + ": " + p.bodyTxt.text);
        }
    }
}
