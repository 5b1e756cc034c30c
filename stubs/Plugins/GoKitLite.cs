// Stand-in for the GoKitLite tween plug-in: tweens of a transform's scale, local rotation and the
// colour of its SpriteRenderer or UI Image, each after a delay, over a duration, with an easing,
// driven by the engine's frames (scaled time). Nothing is drawn; the values really change.
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Prime31.GoKitLite
{
    // Maps the tween's progress (0 to 1) to how far the value has gone (may leave 0..1).
    public delegate float GoKitLiteEasingFunction(float t);

    public static class GoKitLiteEasing
    {
        public static class Linear
        {
            public static float EaseNone(float t)
            {
                return t;
            }
        }

        public static class Cubic
        {
            public static float EaseOut(float t)
            {
                t -= 1f;
                return t * t * t + 1f;
            }
        }

        public static class Back
        {
            private const float overshoot = 1.70158f;

            public static float EaseIn(float t)
            {
                return t * t * ((overshoot + 1f) * t - overshoot);
            }

            public static float EaseOut(float t)
            {
                t -= 1f;
                return t * t * ((overshoot + 1f) * t + overshoot) + 1f;
            }
        }

        public static class Elastic
        {
            // Out to the target and back again, swinging less each time; ends where it started.
            public static float Punch(float t)
            {
                if (t <= 0f || t >= 1f)
                {
                    return 0f;
                }
                return (float)System.Math.Sin(t * System.Math.PI * 6.0) * (1f - t);
            }
        }
    }

    public class GoKitLite : MonoBehaviour
    {
        internal enum Kind
        {
            Scale,
            LocalRotation,
            SpriteColor,
            ImageColor
        }

        public class Tween
        {
            internal int id;
            internal Transform transform;
            internal Kind kind;
            internal float delay;
            internal float duration;
            internal float elapsed;
            internal bool started;
            internal bool isFrom;
            internal bool isRelative;
            internal Vector3 from;
            internal Vector3 to;
            internal Color fromColor;
            internal Color toColor;
            internal GoKitLiteEasingFunction ease;
            internal System.Action<Transform> onComplete;

            public int getId()
            {
                return id;
            }

            public Tween setCompletionHandler(System.Action<Transform> handler)
            {
                onComplete = handler;
                return this;
            }
        }

        private static GoKitLite _instance;
        private readonly List<Tween> tweens = new List<Tween>();
        private int lastId;

        public static GoKitLite instance
        {
            get
            {
                if (!_instance)
                {
                    _instance = new GameObject("GoKitLite").AddComponent<GoKitLite>();
                }
                return _instance;
            }
        }

        public Tween scaleTo(Transform trans, float duration, Vector3 targetScale, float delay = 0f, GoKitLiteEasingFunction easeFunction = null, bool isRelativeTween = false)
        {
            return add(trans, Kind.Scale, duration, delay, easeFunction, targetScale, Color.white, false, isRelativeTween);
        }

        public Tween scaleFrom(Transform trans, float duration, Vector3 fromScale, float delay = 0f, GoKitLiteEasingFunction easeFunction = null)
        {
            return add(trans, Kind.Scale, duration, delay, easeFunction, fromScale, Color.white, true, false);
        }

        public Tween localRotationTo(Transform trans, float duration, Vector3 targetEulers, float delay = 0f, GoKitLiteEasingFunction easeFunction = null, bool isRelativeTween = false)
        {
            return add(trans, Kind.LocalRotation, duration, delay, easeFunction, targetEulers, Color.white, false, isRelativeTween);
        }

        public Tween colorToSprite(Transform trans, float duration, Color targetColor, float delay = 0f, GoKitLiteEasingFunction easeFunction = null)
        {
            return add(trans, Kind.SpriteColor, duration, delay, easeFunction, Vector3.zero, targetColor, false, false);
        }

        public Tween colorToImage(Transform trans, float duration, Color targetColor, float delay = 0f, GoKitLiteEasingFunction easeFunction = null)
        {
            return add(trans, Kind.ImageColor, duration, delay, easeFunction, Vector3.zero, targetColor, false, false);
        }

        public Tween colorFromImage(Transform trans, float duration, Color fromColor, float delay = 0f, GoKitLiteEasingFunction easeFunction = null)
        {
            return add(trans, Kind.ImageColor, duration, delay, easeFunction, Vector3.zero, fromColor, true, false);
        }

        // Stops the tween where it is, without its completion handler.
        public bool stopTween(int id)
        {
            return tweens.RemoveAll(t => t.id == id) > 0;
        }

        private Tween add(Transform trans, Kind kind, float duration, float delay, GoKitLiteEasingFunction ease, Vector3 value, Color color, bool isFrom, bool isRelative)
        {
            Tween tween = new Tween();
            tween.id = ++lastId;
            tween.transform = trans;
            tween.kind = kind;
            tween.duration = duration;
            tween.delay = delay;
            tween.ease = ease ?? GoKitLiteEasing.Linear.EaseNone;
            tween.isFrom = isFrom;
            tween.isRelative = isRelative;
            tween.to = value;
            tween.toColor = color;
            // A "from" tween shows its start value at once, also during its delay.
            if (isFrom)
            {
                begin(tween);
                apply(tween, 0f);
            }
            tweens.Add(tween);
            return tween;
        }

        // Takes the current value as the other end: a "to" tween starts from it, a "from" tween
        // ends at it.
        private void begin(Tween tween)
        {
            tween.started = true;
            Vector3 current = Vector3.zero;
            Color currentColor = Color.white;
            switch (tween.kind)
            {
                case Kind.Scale:
                    current = tween.transform.localScale;
                    break;
                case Kind.LocalRotation:
                    current = tween.transform.localEulerAngles;
                    break;
                case Kind.SpriteColor:
                    SpriteRenderer sprite = tween.transform.GetComponent<SpriteRenderer>();
                    currentColor = sprite != null ? sprite.color : Color.white;
                    break;
                case Kind.ImageColor:
                    Image image = tween.transform.GetComponent<Image>();
                    currentColor = image != null ? image.color : Color.white;
                    break;
            }
            if (tween.isFrom)
            {
                tween.from = tween.to;
                tween.to = current;
                tween.fromColor = tween.toColor;
                tween.toColor = currentColor;
                return;
            }
            tween.from = current;
            tween.fromColor = currentColor;
            if (tween.isRelative)
            {
                tween.to = current + tween.to;
            }
            if (tween.kind == Kind.LocalRotation)
            {
                // Turns the short way round to the target angle.
                for (int i = 0; i < 3; i++)
                {
                    float delta = (float)(((tween.to[i] - tween.from[i] + 180.0) % 360.0 + 360.0) % 360.0) - 180f;
                    Vector3 to = tween.to;
                    to[i] = tween.from[i] + delta;
                    tween.to = to;
                }
            }
        }

        private static void apply(Tween tween, float t)
        {
            float e = tween.ease(t);
            Vector3 value = tween.from + (tween.to - tween.from) * e;
            Color color = new Color(tween.fromColor.r + (tween.toColor.r - tween.fromColor.r) * e,
                                    tween.fromColor.g + (tween.toColor.g - tween.fromColor.g) * e,
                                    tween.fromColor.b + (tween.toColor.b - tween.fromColor.b) * e,
                                    tween.fromColor.a + (tween.toColor.a - tween.fromColor.a) * e);
            switch (tween.kind)
            {
                case Kind.Scale:
                    tween.transform.localScale = value;
                    break;
                case Kind.LocalRotation:
                    tween.transform.localRotation = Quaternion.Euler(value);
                    break;
                case Kind.SpriteColor:
                    SpriteRenderer sprite = tween.transform.GetComponent<SpriteRenderer>();
                    if (sprite != null)
                    {
                        sprite.color = color;
                    }
                    break;
                case Kind.ImageColor:
                    Image image = tween.transform.GetComponent<Image>();
                    if (image != null)
                    {
                        image.color = color;
                    }
                    break;
            }
        }

        void Update()
        {
            foreach (Tween tween in tweens.ToArray())
            {
                if (!tweens.Contains(tween))
                {
                    continue;
                }
                if (tween.transform == null)
                {
                    tweens.Remove(tween);
                    continue;
                }
                if (tween.delay > 0f)
                {
                    tween.delay -= Time.deltaTime;
                    if (tween.delay > 0f)
                    {
                        continue;
                    }
                }
                if (!tween.started)
                {
                    begin(tween);
                }
                tween.elapsed += Time.deltaTime;
                float t = tween.duration > 0f ? Mathf.Clamp01(tween.elapsed / tween.duration) : 1f;
                apply(tween, t);
                if (t >= 1f)
                {
                    tweens.Remove(tween);
                    if (tween.onComplete != null)
                    {
                        tween.onComplete(tween.transform);
                    }
                }
            }
        }
    }
}
