// Stand-in for the iTween plug-in: only MoveTo with a Hash of "position", "time", "easetype"
// (linear, easeOutBounce) and "ignoretimescale". The move really happens over the engine's frames:
// a component on the moved object sets its position each Update and removes itself at the end.
// A new MoveTo on the same object replaces the move still running.
using System.Collections;
using UnityEngine;

public class iTween : MonoBehaviour
{
    public enum EaseType
    {
        linear,
        easeOutBounce
    }

    private Vector3 from;
    private Vector3 to;
    private float duration;
    private float elapsed;
    private EaseType ease;
    private bool ignoreTimeScale;

    public static Hashtable Hash(params object[] args)
    {
        Hashtable table = new Hashtable();
        for (int i = 0; i + 1 < args.Length; i += 2)
        {
            table[args[i]] = args[i + 1];
        }
        return table;
    }

    public static void MoveTo(GameObject target, Hashtable args)
    {
        foreach (iTween running in target.GetComponents<iTween>())
        {
            Destroy(running);
        }
        iTween tween = target.AddComponent<iTween>();
        tween.from = target.transform.position;
        tween.to = args.ContainsKey("position") ? (Vector3)args["position"] : tween.from;
        tween.duration = args.ContainsKey("time") ? System.Convert.ToSingle(args["time"]) : 1f;
        tween.ease = args.ContainsKey("easetype") ? (EaseType)args["easetype"] : EaseType.linear;
        tween.ignoreTimeScale = args.ContainsKey("ignoretimescale") && (bool)args["ignoretimescale"];
    }

    private void Update()
    {
        elapsed += ignoreTimeScale ? Time.unscaledDeltaTime : Time.deltaTime;
        float t = duration > 0f ? Mathf.Clamp01(elapsed / duration) : 1f;
        transform.position = Vector3.Lerp(from, to, Ease(ease, t));
        if (t >= 1f)
        {
            Destroy(this);
        }
    }

    private static float Ease(EaseType type, float t)
    {
        if (type != EaseType.easeOutBounce)
        {
            return t;
        }
        if (t < 1f / 2.75f)
        {
            return 7.5625f * t * t;
        }
        if (t < 2f / 2.75f)
        {
            t -= 1.5f / 2.75f;
            return 7.5625f * t * t + 0.75f;
        }
        if (t < 2.5f / 2.75f)
        {
            t -= 2.25f / 2.75f;
            return 7.5625f * t * t + 0.9375f;
        }
        t -= 2.625f / 2.75f;
        return 7.5625f * t * t + 0.984375f;
    }
}
