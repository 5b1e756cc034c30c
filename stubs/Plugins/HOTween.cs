// Stand-in for the HOTween tweening plug-in: HOTween.To/From tween a named property or field of
// any object (float, Vector2, Vector3, Color, or a Vector3 along a path) over game time with an
// easing curve; tweeners can be paused, scrubbed, completed, killed and waited for; sequences
// play tweens and intervals one after another. The tweens run from one kept "HOTween" object's
// Update, as the plug-in does.
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

namespace Holoville.HOTween.Core
{
    public static class TweenDelegate
    {
        public delegate void TweenCallback();
    }
}

namespace Holoville.HOTween.Plugins.Core
{
    public abstract class ABSTweenPlugin
    {
    }
}

namespace Holoville.HOTween.Plugins
{
    // A Vector3 tween along a path through the given points (straight or curved).
    public class PlugVector3Path : Holoville.HOTween.Plugins.Core.ABSTweenPlugin
    {
        internal readonly Vector3[] path;
        internal readonly bool curved;

        /// <summary>
        /// This stub ignores easeType and isRelative and only reads pathType; in HOTween a relative
        /// path's points are offsets from the property's starting value.
        /// </summary>
        public PlugVector3Path(Vector3[] path, Holoville.HOTween.EaseType easeType, bool isRelative, Holoville.HOTween.PathType pathType)
        {
            this.path = path;
            curved = pathType == Holoville.HOTween.PathType.Curved;
        }

        internal Vector3 At(float t)
        {
            if (path == null || path.Length == 0)
            {
                return Vector3.zero;
            }
            if (path.Length == 1)
            {
                return path[0];
            }
            int n = path.Length - 1;
            float x = Mathf.Clamp01(t) * n;
            int i = Mathf.Min((int)x, n - 1);
            float u = x - i;
            if (!curved)
            {
                return path[i] + (path[i + 1] - path[i]) * u;
            }
            Vector3 p0 = path[Mathf.Max(i - 1, 0)], p1 = path[i], p2 = path[i + 1], p3 = path[Mathf.Min(i + 2, n)];
            return 0.5f * (2f * p1 + (p2 - p0) * u + (2f * p0 - 5f * p1 + 4f * p2 - p3) * u * u + (3f * p1 - p0 - 3f * p2 + p3) * u * u * u);
        }
    }
}

namespace Holoville.HOTween
{
    using Holoville.HOTween.Core;
    using Holoville.HOTween.Plugins;

    public enum LoopType
    {
        Restart,
        Yoyo
    }

    public enum PathType
    {
        Linear,
        Curved
    }

    public class SequenceParms
    {
        internal bool autoKill = true;
        internal TweenDelegate.TweenCallback onComplete;

        /// <summary>
        /// This stub ignores the id; in HOTween the id names the sequence so it can later be found,
        /// paused or killed by that id.
        /// </summary>
        public SequenceParms Id(string id)
        {
            return this;
        }

        /// <summary>
        /// This stub ignores both arguments and plays the sequence once; in HOTween the sequence
        /// repeats the given number of times, restarting or going back and forth by loopType.
        /// </summary>
        public SequenceParms Loops(int loops, LoopType loopType)
        {
            return this;
        }

        public SequenceParms AutoKill(bool active)
        {
            autoKill = active;
            return this;
        }

        public SequenceParms OnComplete(TweenDelegate.TweenCallback callback)
        {
            onComplete = callback;
            return this;
        }
    }

    // What HOTween drives each frame: a tweener or a sequence.
    public abstract class ABSTween
    {
        protected float elapsed;
        protected bool killed;
        protected bool autoKill = true;

        public float duration { get; protected set; }
        public bool isComplete { get; protected set; }
        public bool enabled = true;

        public virtual void Kill()
        {
            killed = true;
            HOTween.tweens.Remove(this);
        }

        public IEnumerator WaitForCompletion()
        {
            while (!isComplete && !killed)
            {
                yield return null;
            }
        }

        public void Play()
        {
            enabled = true;
            if (!killed && !isComplete && !HOTween.tweens.Contains(this))
            {
                HOTween.Add(this);
            }
        }

        // Puts the tween at that time; a paused one stays there.
        public void GoTo(float time, bool andPlay = false)
        {
            elapsed = Mathf.Clamp(time, 0f, duration);
            Apply(elapsed);
        }

        internal abstract void Apply(float time);

        protected virtual void Finish()
        {
            isComplete = true;
            HOTween.tweens.Remove(this);
        }

        // Advances the tween; false once it is done.
        internal bool Step(float dt)
        {
            if (killed || isComplete)
            {
                return false;
            }
            if (!enabled || Dead())
            {
                return !Dead();
            }
            elapsed += dt;
            if (elapsed >= duration)
            {
                elapsed = duration;
                Apply(duration);
                if (autoKill)
                {
                    Finish();
                    return false;
                }
                isComplete = true;
                return false;
            }
            Apply(elapsed);
            return true;
        }

        internal virtual bool Dead()
        {
            return false;
        }
    }

    public class Sequence : ABSTween
    {
        private readonly List<KeyValuePair<float, Tweener>> items = new List<KeyValuePair<float, Tweener>>();
        private readonly TweenDelegate.TweenCallback onComplete;

        public Sequence(SequenceParms parms)
        {
            autoKill = parms.autoKill;
            onComplete = parms.onComplete;
        }

        protected override void Finish()
        {
            base.Finish();
            if (onComplete != null)
            {
                onComplete();
            }
        }

        public void Append(Tweener tweener)
        {
            HOTween.tweens.Remove(tweener);
            items.Add(new KeyValuePair<float, Tweener>(duration, tweener));
            duration += tweener.duration;
        }

        public void AppendInterval(float interval)
        {
            duration += interval;
        }

        internal override void Apply(float time)
        {
            foreach (KeyValuePair<float, Tweener> item in items)
            {
                if (time >= item.Key)
                {
                    item.Value.GoTo(time - item.Key);
                }
            }
        }
    }

    public enum EaseType
    {
        Linear,
        EaseInQuad, EaseOutQuad, EaseInOutQuad,
        EaseInCubic, EaseOutCubic, EaseInOutCubic,
        EaseInQuint, EaseOutQuint,
        EaseInOutSine,
        EaseOutCirc,
        EaseInBack, EaseOutBack,
        EaseOutBounce
    }

    public class TweenParms
    {
        internal readonly List<KeyValuePair<string, object>> props = new List<KeyValuePair<string, object>>();
        internal readonly List<bool> relative = new List<bool>();
        internal EaseType ease = EaseType.EaseOutQuad;
        internal TweenDelegate.TweenCallback onComplete;
        internal bool paused;
        internal bool autoKill = true;

        public TweenParms Prop(string propertyName, object endValue)
        {
            return Prop(propertyName, endValue, false);
        }

        public TweenParms Prop(string propertyName, object endValue, bool isRelative)
        {
            props.Add(new KeyValuePair<string, object>(propertyName, endValue));
            relative.Add(isRelative);
            return this;
        }

        public TweenParms Ease(EaseType easeType)
        {
            ease = easeType;
            return this;
        }

        public TweenParms Pause()
        {
            paused = true;
            return this;
        }

        public TweenParms AutoKill(bool active)
        {
            autoKill = active;
            return this;
        }

        public TweenParms OnComplete(TweenDelegate.TweenCallback callback)
        {
            onComplete = callback;
            return this;
        }
    }

    public class Tweener : ABSTween
    {
        private sealed class Channel
        {
            public MemberInfo member;
            public object from;
            public object to;
        }

        private readonly object target;
        private readonly List<Channel> channels = new List<Channel>();
        private readonly EaseType ease;
        private readonly TweenDelegate.TweenCallback onComplete;

        internal Tweener(object target, float duration, TweenParms parms, bool from)
        {
            this.target = target;
            this.duration = duration;
            ease = parms.ease;
            onComplete = parms.onComplete;
            autoKill = parms.autoKill;
            enabled = !parms.paused;
            for (int i = 0; i < parms.props.Count; i++)
            {
                MemberInfo member = Member(target, parms.props[i].Key);
                if (member == null)
                {
                    Debug.LogWarning("HOTween: " + target.GetType().Name + " has no property " + parms.props[i].Key);
                    continue;
                }
                object current = Get(member);
                object value = parms.relative[i] ? Add(current, parms.props[i].Value) : parms.props[i].Value;
                channels.Add(from ? new Channel { member = member, from = value, to = current } : new Channel { member = member, from = current, to = value });
            }
            if (from)
            {
                Apply(0f);
            }
        }

        public void Complete()
        {
            if (killed || isComplete)
            {
                return;
            }
            elapsed = duration;
            Apply(duration);
            Finish();
        }

        internal override bool Dead()
        {
            Object unityTarget = target as Object;
            return (object)unityTarget != null && unityTarget == null;
        }

        protected override void Finish()
        {
            base.Finish();
            if (onComplete != null)
            {
                onComplete();
            }
        }

        internal override void Apply(float time)
        {
            float t = duration > 0f ? Evaluate(ease, Mathf.Clamp01(time / duration)) : 1f;
            foreach (Channel c in channels)
            {
                PlugVector3Path plug = c.to as PlugVector3Path;
                Set(c.member, plug != null ? plug.At(t) : Lerp(c.from, c.to, t));
            }
        }

        private static MemberInfo Member(object target, string name)
        {
            const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
            System.Type type = target.GetType();
            PropertyInfo p = type.GetProperty(name, flags);
            if (p != null && p.CanRead && p.CanWrite)
            {
                return p;
            }
            return type.GetField(name, flags);
        }

        private object Get(MemberInfo m)
        {
            PropertyInfo p = m as PropertyInfo;
            return p != null ? p.GetValue(target) : ((FieldInfo)m).GetValue(target);
        }

        private void Set(MemberInfo m, object value)
        {
            PropertyInfo p = m as PropertyInfo;
            if (p != null)
            {
                p.SetValue(target, value);
            }
            else
            {
                ((FieldInfo)m).SetValue(target, value);
            }
        }

        private static object Add(object a, object b)
        {
            if (a is Vector3)
            {
                return (Vector3)a + (Vector3)b;
            }
            if (a is Vector2)
            {
                return (Vector2)a + (Vector2)b;
            }
            if (a is Color)
            {
                Color ca = (Color)a, cb = (Color)b;
                return new Color(ca.r + cb.r, ca.g + cb.g, ca.b + cb.b, ca.a + cb.a);
            }
            return System.Convert.ToSingle(a) + System.Convert.ToSingle(b);
        }

        private static object Lerp(object a, object b, float t)
        {
            if (a is Vector3)
            {
                return (Vector3)a + ((Vector3)b - (Vector3)a) * t;
            }
            if (a is Vector2)
            {
                Vector2 va = (Vector2)a;
                return va + ((Vector2)b - va) * t;
            }
            if (a is Color)
            {
                return Color.Lerp((Color)a, (Color)b, t);
            }
            float fa = System.Convert.ToSingle(a);
            return fa + (System.Convert.ToSingle(b) - fa) * t;
        }

        private static float Pow(float x, float p)
        {
            return (float)System.Math.Pow(x, p);
        }

        internal static float Evaluate(EaseType e, float t)
        {
            const float s = 1.70158f;
            switch (e)
            {
                case EaseType.Linear: return t;
                case EaseType.EaseInQuad: return t * t;
                case EaseType.EaseOutQuad: return t * (2f - t);
                case EaseType.EaseInOutQuad: return t < 0.5f ? 2f * t * t : 1f - 2f * (1f - t) * (1f - t);
                case EaseType.EaseInCubic: return t * t * t;
                case EaseType.EaseOutCubic: return 1f - Pow(1f - t, 3f);
                case EaseType.EaseInOutCubic: return t < 0.5f ? 4f * t * t * t : 1f - Pow(-2f * t + 2f, 3f) / 2f;
                case EaseType.EaseInQuint: return Pow(t, 5f);
                case EaseType.EaseOutQuint: return 1f - Pow(1f - t, 5f);
                case EaseType.EaseInOutSine: return -((float)System.Math.Cos(System.Math.PI * t) - 1f) / 2f;
                case EaseType.EaseOutCirc: return Mathf.Sqrt(1f - (t - 1f) * (t - 1f));
                case EaseType.EaseInBack: return t * t * ((s + 1f) * t - s);
                case EaseType.EaseOutBack: return 1f + (s + 1f) * Pow(t - 1f, 3f) + s * Pow(t - 1f, 2f);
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

    public class HOTween : MonoBehaviour
    {
        internal static readonly List<ABSTween> tweens = new List<ABSTween>();
        private static HOTween driver;

        /// <summary>
        /// This stub never reads the flag; in HOTween it makes tween paths show as gizmos in the
        /// editor's Scene view.
        /// </summary>
        public static bool showPathGizmos;

        // Later tweens of a property win over earlier ones by running after them.
        public static void EnableOverwriteManager()
        {
        }

        public static Tweener To(object target, float duration, TweenParms parms)
        {
            return Add(new Tweener(target, duration, parms, false));
        }

        public static Tweener From(object target, float duration, string propName, object fromValue, bool isRelative)
        {
            return Add(new Tweener(target, duration, new TweenParms().Prop(propName, fromValue, isRelative), true));
        }

        internal static T Add<T>(T t) where T : ABSTween
        {
            if (driver == null)
            {
                tweens.Clear();
                GameObject go = new GameObject("HOTween");
                DontDestroyOnLoad(go);
                driver = go.AddComponent<HOTween>();
            }
            tweens.Add(t);
            return t;
        }

        void Update()
        {
            foreach (ABSTween t in tweens.ToArray())
            {
                if (!t.Step(Time.deltaTime))
                {
                    tweens.Remove(t);
                }
            }
        }
    }
}
