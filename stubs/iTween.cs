// Working replacement for the iTween tweening library: the calls the game makes (Hash, MoveTo, MoveBy, MoveAdd,
// ValueTo, Stop) and the six ease curves it names. Each tween is a component on its object that moves it (or
// runs a value) over the time with that curve, then calls the callbacks by SendMessage.
using System;
using System.Collections;
using System.Linq;
using UnityEngine;

/// <summary>
/// Each call puts an iTween component on the object that eases its position, or one value sent to
/// the onupdate target, from start to end over the time, then removes itself and sends oncomplete;
/// Stop removes the object's tweens at once.
/// </summary>
public class iTween : MonoBehaviour
{
    public enum EaseType { easeInOutCubic, easeOutQuint, easeOutBack, easeInQuint, easeInBack, easeOutCubic }

    bool moves, stopped;
    Vector3 from, to;
    float duration, elapsed;
    EaseType? ease;
    string onComplete, onUpdate;
    GameObject onCompleteTarget, onUpdateTarget;

    public static Hashtable Hash(params object[] args)
    {
        var table = new Hashtable();
        for (int i = 0; i + 1 < args.Length; i += 2) table[args[i]] = args[i + 1];
        return table;
    }

    public static void MoveTo(GameObject target, Hashtable args) =>
        Launch(target, args, true, target.transform.position, (Vector3)args["position"]);

    public static void MoveBy(GameObject target, Hashtable args)
    {
        Vector3 at = target.transform.position;
        Launch(target, args, true, at, at + new Vector3(Number(args, "x"), Number(args, "y"), Number(args, "z")));
    }

    public static void MoveAdd(GameObject target, Vector3 amount, float time)
    {
        Vector3 at = target.transform.position;
        Launch(target, Hash("time", time), true, at, at + amount);
    }

    public static void ValueTo(GameObject target, Hashtable args) =>
        Launch(target, args, false, new Vector3(Number(args, "from"), 0f), new Vector3(Number(args, "to"), 0f));

    public static void Stop(GameObject target)
    {
        foreach (iTween tween in target.components.OfType<iTween>().ToList())
        {
            tween.stopped = true;
            Destroy(tween);
        }
    }

    static float Number(Hashtable args, string key) => args.ContainsKey(key) ? Convert.ToSingle(args[key]) : 0f;

    static void Launch(GameObject target, Hashtable args, bool moves, Vector3 from, Vector3 to)
    {
        iTween tween = target.AddComponent<iTween>();
        tween.moves = moves;
        tween.from = from;
        tween.to = to;
        // A missing "time" gives 0 here, so Launch finishes the tween at once; iTween itself
        // defaults to one second.
        tween.duration = Number(args, "time");
        tween.ease = args["easeType"] as EaseType?;
        tween.onComplete = args["oncomplete"] as string;
        tween.onCompleteTarget = args["oncompletetarget"] as GameObject ?? target;
        tween.onUpdate = args["onupdate"] as string;
        tween.onUpdateTarget = args["onupdatetarget"] as GameObject ?? target;
        if (tween.duration <= 0f) tween.Advance();
    }

    void Update()
    {
        if (!stopped) Advance();
    }

    void Advance()
    {
        elapsed += Time.deltaTime;
        float t = duration <= 0f ? 1f : Math.Min(elapsed / duration, 1f);
        float k = Curve(t);
        Vector3 now = from + (to - from) * k;
        if (moves) transform.position = now;
        else if (onUpdate != null) onUpdateTarget.SendMessage(onUpdate, now.x);
        if (t < 1f) return;
        stopped = true;
        Destroy(this);
        if (onComplete != null) onCompleteTarget.SendMessage(onComplete);
    }

    /// <summary>The share of the way covered at t (0..1); without an ease type the tween runs evenly.</summary>
    float Curve(float t)
    {
        const float back = 1.70158f;
        switch (ease)
        {
            case EaseType.easeInOutCubic: return t < 0.5f ? 4f * t * t * t : 1f - (float)Math.Pow(2f - 2f * t, 3) / 2f;
            case EaseType.easeOutQuint: return 1f - (float)Math.Pow(1f - t, 5);
            case EaseType.easeInQuint: return (float)Math.Pow(t, 5);
            case EaseType.easeOutCubic: return 1f - (float)Math.Pow(1f - t, 3);
            case EaseType.easeOutBack: return 1f + (back + 1f) * (float)Math.Pow(t - 1f, 3) + back * (t - 1f) * (t - 1f);
            case EaseType.easeInBack: return (back + 1f) * t * t * t - back * t * t;
            default: return t;
        }
    }
}
