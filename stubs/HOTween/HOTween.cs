// Replacement for HOTween, the tween engine: a tween moves a property or field of its target (float, Vector3 or
// Color) from its value when it starts to the given one, eased, over the time, then calls OnComplete. The tweens
// run on a kept GameObject of their own.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;

namespace Holoville.HOTween
{
    public enum EaseType { Linear, EaseInCubic, EaseOutCubic, EaseOutBounce }

    public enum UpdateType { TimeScaleIndependentUpdate }

    public class TweenParms
    {
        internal readonly List<KeyValuePair<string, object>> props = new List<KeyValuePair<string, object>>();
        internal EaseType ease;
        internal float delay;
        internal Action onComplete;

        public TweenParms Prop(string name, object endValue)
        {
            props.Add(new KeyValuePair<string, object>(name, endValue));
            return this;
        }

        public TweenParms Ease(EaseType easeType) { ease = easeType; return this; }
        public TweenParms Delay(float seconds) { delay = seconds; return this; }
        public TweenParms OnComplete(Action callback) { onComplete = callback; return this; }
    }

    public abstract class Tween
    {
        internal bool done;
        internal abstract void Step(float deltaTime);
        internal abstract bool Moves(object target);
    }

    public class Tweener : Tween
    {
        readonly object target;
        readonly float duration;
        readonly TweenParms parms;
        MemberInfo[] members;
        object[] from;
        float elapsed;

        internal Tweener(object target, float duration, TweenParms parms)
        {
            this.target = target;
            this.duration = duration;
            this.parms = parms;
        }

        internal override bool Moves(object target) => ReferenceEquals(this.target, target);

        internal override void Step(float deltaTime)
        {
            if (target is UnityEngine.Object o && !o)
            {
                done = true; // its target was destroyed
                return;
            }
            elapsed += deltaTime;
            if (elapsed < parms.delay) return;
            if (members == null)
            {
                var type = target.GetType();
                const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
                members = parms.props.Select(p => (MemberInfo)type.GetProperty(p.Key, flags) ?? type.GetField(p.Key, flags)).ToArray();
                from = members.Select(Get).ToArray();
            }
            float t = duration > 0f ? Math.Min(1f, (elapsed - parms.delay) / duration) : 1f;
            float eased = Ease(parms.ease, t);
            for (int i = 0; i < members.Length; i++) Set(members[i], Between(from[i], parms.props[i].Value, eased));
            if (t < 1f) return;
            done = true;
            parms.onComplete?.Invoke();
        }

        object Get(MemberInfo member) =>
            member is PropertyInfo p ? p.GetValue(target) : ((FieldInfo)member).GetValue(target);

        void Set(MemberInfo member, object value)
        {
            if (member is PropertyInfo p) p.SetValue(target, value);
            else ((FieldInfo)member).SetValue(target, value);
        }

        static object Between(object a, object b, float t)
        {
            if (a is Vector3 v && b is Vector3 w)
                return new Vector3(v.x + (w.x - v.x) * t, v.y + (w.y - v.y) * t, v.z + (w.z - v.z) * t);
            if (a is Color c && b is Color d)
                return new Color(c.r + (d.r - c.r) * t, c.g + (d.g - c.g) * t, c.b + (d.b - c.b) * t, c.a + (d.a - c.a) * t);
            float from = (float)a, to = Convert.ToSingle(b);
            return from + (to - from) * t;
        }

        static float Ease(EaseType ease, float t)
        {
            switch (ease)
            {
                case EaseType.EaseInCubic: return t * t * t;
                case EaseType.EaseOutCubic: return 1f - (1f - t) * (1f - t) * (1f - t);
                case EaseType.EaseOutBounce:
                    if (t < 1f / 2.75f) return 7.5625f * t * t;
                    if (t < 2f / 2.75f) { t -= 1.5f / 2.75f; return 7.5625f * t * t + 0.75f; }
                    if (t < 2.5f / 2.75f) { t -= 2.25f / 2.75f; return 7.5625f * t * t + 0.9375f; }
                    t -= 2.625f / 2.75f;
                    return 7.5625f * t * t + 0.984375f;
                default: return t;
            }
        }
    }

    public class SequenceParms { }

    // Plays its tweens one after another.
    public class Sequence : Tween
    {
        readonly List<Tweener> tweens = new List<Tweener>();

        public Sequence(SequenceParms parms) { }

        public void Append(Tweener tweener)
        {
            HOTween.running.Remove(tweener);
            tweens.Add(tweener);
        }

        public void Play() => HOTween.Run(this);

        internal override bool Moves(object target) => tweens.Any(t => t.Moves(target));

        internal override void Step(float deltaTime)
        {
            var current = tweens.FirstOrDefault(t => !t.done);
            current?.Step(deltaTime);
            done = tweens.All(t => t.done);
        }
    }

    public static class HOTween
    {
        class Runner : MonoBehaviour
        {
            void Update()
            {
                foreach (var tween in running.ToArray()) if (!tween.done) tween.Step(Time.deltaTime);
                running.RemoveAll(t => t.done);
            }
        }

        internal static readonly List<Tween> running = new List<Tween>();
        static Runner runner;

        /// <summary>
        /// This field is never read: every tween steps by Time.deltaTime in Runner.Update, unlike
        /// HOTween, where TimeScaleIndependentUpdate makes tweens ignore Time.timeScale.
        /// </summary>
        public static UpdateType defUpdateType;

        public static void Init(bool permanentInstance, bool renameInstance, bool allowDebugging) => Run(null);

        public static Tweener To(object target, float duration, TweenParms parms)
        {
            var tweener = new Tweener(target, duration, parms);
            Run(tweener);
            return tweener;
        }

        public static void Kill(object target) => running.RemoveAll(t => t.Moves(target));

        internal static void Run(Tween tween)
        {
            if (runner == null)
            {
                var obj = new GameObject("HOTween");
                UnityEngine.Object.DontDestroyOnLoad(obj);
                runner = obj.AddComponent<Runner>();
            }
            if (tween != null) running.Add(tween);
        }
    }
}
