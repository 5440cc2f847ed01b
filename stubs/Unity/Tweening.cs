// Stand-in for the DOTween and HOTween APIs (headless), not their code. A tween finishes in the next frame's tween
// step: it calls OnStart, sets its end value (a yoyo with an even loop count ends where it began), calls OnUpdate and
// OnComplete. A tween on a destroyed target is dropped, as safe mode does.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using TMPro;
using UnityEngine;
using UnityEngine.Headless;
using UnityEngine.UI;

namespace UnityEngine.Headless
{
    public abstract class TweenCore
    {
        internal Action onStart, onUpdate, onComplete;
        internal int loops = 1;
        internal bool yoyo, started, complete, killed, paused, nested;
        internal object target;

        internal TweenCore(object target) { this.target = target; Queue(); }
        internal void Queue() { Host.tickers.Add(() => { if (!nested) Finish(); return true; }); }
        internal abstract void Apply();

        internal void Finish()
        {
            if (complete || killed) return;
            Object o = target as Object;
            if (target == null || (o != null && o == null)) { killed = true; return; }
            if (!started) { started = true; if (onStart != null) onStart(); }
            if (paused) return;
            if (!(yoyo && loops % 2 == 0)) Apply();
            if (onUpdate != null) onUpdate();
            complete = true;
            if (onComplete != null) onComplete();
        }
    }
}

namespace DG.Tweening
{
    public delegate void TweenCallback();
    public delegate T DOGetter<out T>();
    public delegate void DOSetter<in T>(T pNewValue);
    public enum Ease { OutSine, OutBounce, OutBack, InSine, InExpo, OutCirc, InOutQuart, InQuad, OutQuad, OutExpo }
    public enum LoopType { Yoyo }
    public enum RotateMode { Fast }

    public abstract class Tween : TweenCore
    {
        internal Tween(object target) : base(target) { }
    }

    public sealed class Tweener : Tween
    {
        internal Action apply;
        internal Func<Action> from;
        internal Tweener(object target) : base(target) { }
        internal override void Apply() { apply(); }

        internal static Tweener Make<T>(object target, Func<T> get, Action<T> set, T end)
        {
            // From() sets the end value now and tweens back to the current one.
            return new Tweener(target) { apply = () => set(end), from = () => { T now = get(); set(end); return () => set(now); } };
        }
    }

    public sealed class Sequence : Tween
    {
        internal readonly List<Tween> members = new List<Tween>();
        internal Sequence() : base(new object()) { }
        internal override void Apply() { foreach (Tween t in members) t.Finish(); }
    }

    public static class DOTween
    {
        public static Sequence Sequence() { return new Sequence(); }
        public static Tweener To(DOGetter<float> getter, DOSetter<float> setter, float endValue, float duration) { return Tweener.Make(getter, () => getter(), v => setter(v), endValue); }
        public static Tweener To(DOGetter<Vector2> getter, DOSetter<Vector2> setter, Vector2 endValue, float duration) { return Tweener.Make(getter, () => getter(), v => setter(v), endValue); }
        public static Tweener To(DOGetter<RectOffset> getter, DOSetter<RectOffset> setter, RectOffset endValue, float duration) { return Tweener.Make(getter, () => getter(), v => setter(v), endValue); }
    }

    public static class ShortcutExtensions
    {
        static Tweener Position(Transform t, Func<Vector3, Vector3> end, bool local)
        {
            return Tweener.Make(t, () => local ? t.localPosition : t.position, v => { if (local) t.localPosition = v; else t.position = v; }, end(local ? t.localPosition : t.position));
        }
        public static Tweener DOMove(this Transform target, Vector3 endValue, float duration, bool snapping = false) { return Position(target, p => endValue, false); }
        public static Tweener DOMoveX(this Transform target, float endValue, float duration, bool snapping = false) { return Position(target, p => new Vector3(endValue, p.y, p.z), false); }
        public static Tweener DOMoveY(this Transform target, float endValue, float duration, bool snapping = false) { return Position(target, p => new Vector3(p.x, endValue, p.z), false); }
        public static Tweener DOMoveZ(this Transform target, float endValue, float duration, bool snapping = false) { return Position(target, p => new Vector3(p.x, p.y, endValue), false); }
        public static Tweener DOLocalMove(this Transform target, Vector3 endValue, float duration, bool snapping = false) { return Position(target, p => endValue, true); }
        public static Tweener DOLocalMoveX(this Transform target, float endValue, float duration, bool snapping = false) { return Position(target, p => new Vector3(endValue, p.y, p.z), true); }
        public static Tweener DOLocalMoveY(this Transform target, float endValue, float duration, bool snapping = false) { return Position(target, p => new Vector3(p.x, endValue, p.z), true); }
        public static Tweener DOScale(this Transform target, Vector3 endValue, float duration) { return Tweener.Make(target, () => target.localScale, v => target.localScale = v, endValue); }
        public static Tweener DOScale(this Transform target, float endValue, float duration) { return target.DOScale(new Vector3(endValue, endValue, endValue), duration); }
        public static Tweener DOScaleX(this Transform target, float endValue, float duration) { Vector3 s = target.localScale; return target.DOScale(new Vector3(endValue, s.y, s.z), duration); }
        public static Tweener DOScaleY(this Transform target, float endValue, float duration) { Vector3 s = target.localScale; return target.DOScale(new Vector3(s.x, endValue, s.z), duration); }
        public static Tweener DOLocalRotate(this Transform target, Vector3 endValue, float duration, RotateMode mode = RotateMode.Fast) { return Tweener.Make(target, () => target.localRotation, v => target.localRotation = v, Quaternion.Euler(endValue)); }
        // A shake or a punch ends where it began.
        public static Tweener DOShakePosition(this Transform target, float duration, Vector3 strength, int vibrato = 10, float randomness = 90, bool snapping = false, bool fadeOut = true) { return Position(target, p => p, false); }
        public static Tweener DOPunchScale(this Transform target, Vector3 punch, float duration, int vibrato = 10, float elasticity = 1) { return target.DOScale(target.localScale, duration); }
        public static Tweener DOFade(this AudioSource target, float endValue, float duration) { return Tweener.Make(target, () => target.volume, v => target.volume = v, endValue); }
    }

    public static class DOTweenModuleUI
    {
        static Color Alpha(Color c, float a) { c.a = a; return c; }
        public static Tweener DOAnchorPos(this RectTransform target, Vector2 endValue, float duration, bool snapping = false) { return Tweener.Make(target, () => target.anchoredPosition, v => target.anchoredPosition = v, endValue); }
        public static Tweener DOFade(this CanvasGroup target, float endValue, float duration) { return Tweener.Make(target, () => target.alpha, v => target.alpha = v, endValue); }
        public static Tweener DOFade(this Image target, float endValue, float duration) { return target.DOColor(Alpha(target.color, endValue), duration); }
        public static Tweener DOFade(this SpriteRenderer target, float endValue, float duration) { return target.DOColor(Alpha(target.color, endValue), duration); }
        public static Tweener DOColor(this Image target, Color endValue, float duration) { return Tweener.Make(target, () => target.color, v => target.color = v, endValue); }
        public static Tweener DOColor(this SpriteRenderer target, Color endValue, float duration) { return Tweener.Make(target, () => target.color, v => target.color = v, endValue); }
        public static Tweener DOFillAmount(this Image target, float endValue, float duration) { return Tweener.Make(target, () => target.fillAmount, v => target.fillAmount = v, endValue); }
        public static Tweener DOPreferredSize(this LayoutElement target, Vector2 endValue, float duration, bool snapping = false)
        {
            return Tweener.Make(target, () => new Vector2(target.preferredWidth, target.preferredHeight), v => { target.preferredWidth = v.x; target.preferredHeight = v.y; }, endValue);
        }
    }

    public static class ShortcutExtensionsTMPText
    {
        public static Tweener DOFade(this TMP_Text target, float endValue, float duration) { return Tweener.Make(target, () => target.alpha, v => target.alpha = v, endValue); }
        public static Tweener DOColor(this TMP_Text target, Color endValue, float duration) { return Tweener.Make(target, () => target.color, v => target.color = v, endValue); }
        public static Tweener DOScale(this TMP_Text target, float endValue, float duration) { return target.transform.DOScale(endValue, duration); }
    }

    public static class TweenExtensions
    {
        public static YieldInstruction WaitForCompletion(this Tween t) { return new Host.Until { done = () => t.complete || t.killed }; }
        public static bool IsPlaying(this Tween t) { return !t.complete && !t.killed && !t.paused; }
        public static bool IsComplete(this Tween t) { return t.complete; }
        /// <summary>
        /// A completed tween stays active here, as nothing kills it on completion, whereas DOTween
        /// kills a tween when it completes unless auto-kill is turned off.
        /// </summary>
        public static bool IsActive(this Tween t) { return !t.killed; }
        public static void Complete(this Tween t) { t.paused = false; t.Finish(); }
        public static void Kill(this Tween t, bool complete = false) { if (complete) t.Complete(); t.killed = true; }
        public static T Play<T>(this T t) where T : Tween { if (t.paused) { t.paused = false; t.Queue(); } return t; }
        // Goto without play leaves the tween paused, as the library does.
        public static void Goto(this Tween t, float to, bool andPlay = false) { t.paused = !andPlay; if (andPlay) t.Queue(); }
        public static void Restart(this Tween t, bool includeDelay = true, float changeDelayTo = -1)
        {
            t.complete = t.started = t.paused = t.killed = false;
            t.Queue();
        }
    }

    public static class TweenSettingsExtensions
    {
        /// <summary>
        /// Ease, delay, speed basis and auto-kill are ignored here, so a delayed tween still
        /// finishes in the next tween step, whereas DOTween waits out the delay first.
        /// </summary>
        public static T SetEase<T>(this T t, Ease ease) where T : Tween { return t; }
        public static T SetDelay<T>(this T t, float delay) where T : Tween { return t; }
        public static T SetSpeedBased<T>(this T t, bool isSpeedBased) where T : Tween { return t; }
        public static T SetAutoKill<T>(this T t, bool autoKillOnCompletion) where T : Tween { return t; }
        public static T SetLoops<T>(this T t, int loops) where T : Tween { t.loops = loops; return t; }
        public static T SetLoops<T>(this T t, int loops, LoopType loopType) where T : Tween { t.loops = loops; t.yoyo = true; return t; }
        // As DOTween, a null tween (a move of no duration) takes no callback.
        public static T OnStart<T>(this T t, TweenCallback action) where T : Tween { if (t != null) t.onStart = new Action(action); return t; }
        /// <summary>
        /// Unlike OnStart, this and OnComplete have no null check and throw on a null tween,
        /// whereas DOTween returns the null tween unchanged.
        /// </summary>
        public static T OnUpdate<T>(this T t, TweenCallback action) where T : Tween { t.onUpdate = new Action(action); return t; }
        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween { t.onComplete = new Action(action); return t; }
        public static Tweener From(this Tweener t) { t.apply = t.from(); return t; }
        public static Sequence Append(this Sequence s, Tween t) { t.nested = true; s.members.Add(t); return s; }
        /// <summary>
        /// The position is ignored and the tween is simply appended. Intervals add no wait either,
        /// as every member finishes within the sequence's own step.
        /// </summary>
        public static Sequence Insert(this Sequence s, float atPosition, Tween t) { return s.Append(t); }
        public static Sequence AppendInterval(this Sequence s, float interval) { return s; }
        public static Sequence PrependInterval(this Sequence s, float interval) { return s; }
    }
}

namespace Holoville.HOTween.Core
{
    public class TweenDelegate
    {
        public delegate void TweenCallback();
    }
}

namespace Holoville.HOTween
{
    using Holoville.HOTween.Core;

    public enum EaseType { EaseOutSine, EaseOutBounce, EaseInOutSine, EaseInSine, EaseInCubic, EaseOutBack }
    public enum LoopType { Yoyo }

    public interface IHOTweenComponent { }

    public abstract class ABSTweenComponent : TweenCore, IHOTweenComponent
    {
        internal ABSTweenComponent(object target) : base(target) { }
        public void Kill() { killed = true; }
        public void Play() { if (paused) { paused = false; Queue(); } }
    }

    // Sets the named properties or fields of the target.
    public class Tweener : ABSTweenComponent
    {
        internal readonly List<KeyValuePair<string, object>> props;
        internal Tweener(object target, TweenParms p) : base(target)
        {
            props = p.props.ToList();
            onUpdate = p.onUpdate;
            onComplete = p.onComplete;
            loops = p.loops;
            yoyo = p.yoyo;
        }
        internal override void Apply() { Set(props); }
        internal void Set(IEnumerable<KeyValuePair<string, object>> values)
        {
            foreach (KeyValuePair<string, object> v in values)
            {
                PropertyInfo p = target.GetType().GetProperty(v.Key);
                FieldInfo f = target.GetType().GetField(v.Key);
                if (p != null) p.SetValue(target, Fit(v.Value, p.PropertyType));
                else if (f != null) f.SetValue(target, Fit(v.Value, f.FieldType));
            }
        }
        // The value as the member's type: a Vector3 as a rotation's euler angles, or by an implicit conversion.
        static object Fit(object v, Type t)
        {
            if (v == null || t.IsInstanceOfType(v)) return v;
            if (t == typeof(Quaternion) && v is Vector3) return Quaternion.Euler((Vector3)v);
            MethodInfo op = t.GetMethods().Concat(v.GetType().GetMethods()).FirstOrDefault(m => m.Name == "op_Implicit" && m.ReturnType == t && m.GetParameters()[0].ParameterType == v.GetType());
            return op != null ? op.Invoke(null, new[] { v }) : Convert.ChangeType(v, t);
        }
        internal List<KeyValuePair<string, object>> Get()
        {
            return props.Select(v => new KeyValuePair<string, object>(v.Key, target.GetType().GetProperty(v.Key) != null
                ? target.GetType().GetProperty(v.Key).GetValue(target) : target.GetType().GetField(v.Key)?.GetValue(target))).ToList();
        }
    }

    // A sequence waits for Play.
    public class Sequence : ABSTweenComponent
    {
        readonly List<TweenCore> members = new List<TweenCore>();
        public Sequence(SequenceParms p_parms) : base(new object())
        {
            loops = p_parms.loops;
            yoyo = p_parms.yoyo;
            paused = true;
        }
        public float Append(IHOTweenComponent p_twMember)
        {
            TweenCore t = (TweenCore)p_twMember;
            t.nested = true;
            members.Add(t);
            // Returns 0 in this stub, whereas HOTween returns the sequence's new total duration.
            return 0;
        }
        internal override void Apply() { foreach (TweenCore t in members) t.Finish(); }
    }

    public class TweenParms
    {
        internal readonly List<KeyValuePair<string, object>> props = new List<KeyValuePair<string, object>>();
        internal Action onUpdate, onComplete;
        internal int loops = 1;
        internal bool yoyo;
        public TweenParms Prop(string p_propName, object p_endVal) { props.Add(new KeyValuePair<string, object>(p_propName, p_endVal)); return this; }
        /// <summary>
        /// Ease and delay are ignored here, so a delayed HOTween tween still finishes in the next
        /// tween step.
        /// </summary>
        public TweenParms Ease(EaseType p_easeType) { return this; }
        public TweenParms Delay(float p_delay) { return this; }
        public TweenParms Loops(int p_loops, LoopType p_loopType) { loops = p_loops; yoyo = true; return this; }
        public TweenParms OnUpdate(TweenDelegate.TweenCallback p_function) { onUpdate = new Action(p_function); return this; }
        public TweenParms OnComplete(TweenDelegate.TweenCallback p_function) { onComplete = new Action(p_function); return this; }
    }

    public class SequenceParms
    {
        internal int loops = 1;
        internal bool yoyo;
        public SequenceParms Loops(int p_loops, LoopType p_loopType) { loops = p_loops; yoyo = true; return this; }
    }

    public static class HOTween
    {
        public static Tweener To(object p_target, float p_duration, TweenParms p_parms) { return new Tweener(p_target, p_parms); }
        // From sets the given values now and tweens back to the current ones.
        public static Tweener From(object p_target, float p_duration, TweenParms p_parms)
        {
            Tweener t = new Tweener(p_target, p_parms);
            if (p_target == null) return t;
            List<KeyValuePair<string, object>> now = t.Get();
            t.Set(t.props);
            t.props.Clear();
            t.props.AddRange(now);
            return t;
        }
    }
}
