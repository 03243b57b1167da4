// Stand-in for iTween: a component that tweens scale, rotation or a value over time and calls back by message, as its callers ask.
using System.Collections;
using UnityEngine;

/// <summary>
/// Imitates the iTween calls the game makes. Each call adds an iTween component that stores start
/// and end vectors and waits out its delay. Each Update then eases the progress and applies it to
/// scale, rotation, or a float sent by message. On finishing it restores punched values, destroys
/// itself and sends oncomplete.
/// </summary>
public class iTween : MonoBehaviour
{
    public enum EaseType { linear, easeOutQuad, easeInOutSine, easeOutExpo, easeInOutExpo, easeOutBack, punch }

    private enum Kind { ScaleTo, ScaleFrom, ScaleBy, PunchScale, PunchRotation, ValueTo }

    private Kind kind;
    private Hashtable args;
    private float elapsed;
    private float duration;
    private float delay;
    private EaseType ease;
    private bool realTime;
    private Vector3 start;
    private Vector3 end;

    public string tweenName { get; private set; }

    public static Hashtable Hash(params object[] args)
    {
        Hashtable h = new Hashtable();
        for (int i = 0; i + 1 < args.Length; i += 2)
            h[args[i].ToString().ToLowerInvariant()] = args[i + 1];
        return h;
    }

    public static void Init(GameObject target) { }

    public static void ScaleTo(GameObject target, Hashtable args) { Launch(target, Kind.ScaleTo, args); }
    public static void ScaleFrom(GameObject target, Hashtable args) { Launch(target, Kind.ScaleFrom, args); }
    public static void ScaleBy(GameObject target, Hashtable args) { Launch(target, Kind.ScaleBy, args); }
    public static void PunchScale(GameObject target, Hashtable args) { Launch(target, Kind.PunchScale, args); }
    public static void PunchScale(GameObject target, Vector3 amount, float time) { Launch(target, Kind.PunchScale, Hash("amount", amount, "time", time)); }
    public static void PunchRotation(GameObject target, Hashtable args) { Launch(target, Kind.PunchRotation, args); }
    public static void ValueTo(GameObject target, Hashtable args) { Launch(target, Kind.ValueTo, args); }

    public static void Stop(GameObject target)
    {
        foreach (iTween t in target.GetComponents<iTween>())
            t.Finish(false);
    }

    public static void StopByName(GameObject target, string name)
    {
        foreach (iTween t in target.GetComponents<iTween>())
            if (t.tweenName == name)
                t.Finish(false);
    }

    private static void Launch(GameObject target, Kind kind, Hashtable args)
    {
        iTween t = target.AddComponent<iTween>();
        t.kind = kind;
        t.args = args;
        t.tweenName = args["name"] as string;
        t.duration = ToFloat(args["time"], 1f);
        t.delay = ToFloat(args["delay"], 0f);
        t.ease = args["easetype"] is EaseType e ? e : kind == Kind.PunchScale || kind == Kind.PunchRotation ? EaseType.punch : EaseType.easeOutExpo;
        t.realTime = args["ignoretimescale"] is bool b && b;
        Transform tr = target.transform;
        switch (kind)
        {
            case Kind.ScaleTo:
                t.start = tr.localScale;
                t.end = ToVector(args["scale"], tr.localScale);
                break;
            case Kind.ScaleFrom:
                t.end = tr.localScale;
                t.start = ToVector(args["scale"], tr.localScale);
                tr.localScale = t.start;
                break;
            case Kind.ScaleBy:
                t.start = tr.localScale;
                t.end = Vector3.Scale(tr.localScale, ToVector(args["amount"], Vector3.one));
                break;
            case Kind.PunchScale:
                t.start = tr.localScale;
                t.end = ToVector(args["amount"], Vector3.zero);
                break;
            case Kind.PunchRotation:
                t.start = tr.localEulerAngles;
                t.end = ToVector(args["amount"], new Vector3(ToFloat(args["x"], 0f), ToFloat(args["y"], 0f), ToFloat(args["z"], 0f)));
                break;
            case Kind.ValueTo:
                // Only float from and to values are read here. iTween's ValueTo also tweens
                // vectors, colours and rects, which Convert.ToSingle in this stub cannot convert.
                t.start = new Vector3(ToFloat(args["from"], 0f), 0f);
                t.end = new Vector3(ToFloat(args["to"], 0f), 0f);
                break;
        }
    }

    private static float ToFloat(object value, float fallback) { return value == null ? fallback : System.Convert.ToSingle(value); }

    private static Vector3 ToVector(object value, Vector3 fallback)
    {
        if (value is Vector3 v)
            return v;
        if (value is Vector2 v2)
            return v2;
        return value == null ? fallback : Vector3.one * ToFloat(value, 1f);
    }

    private float Eased(float t)
    {
        switch (this.ease)
        {
            case EaseType.linear:
                return t;
            case EaseType.easeOutQuad:
                return t * (2f - t);
            case EaseType.easeInOutSine:
                return -0.5f * (Mathf.Cos(Mathf.PI * t) - 1f);
            case EaseType.easeOutBack:
                float s = 1.70158f;
                t -= 1f;
                return t * t * ((s + 1f) * t + s) + 1f;
            case EaseType.punch:
                return Mathf.Sin(t * Mathf.PI * 3f) * (1f - t);
            default:
                return t >= 1f ? 1f : 1f - Mathf.Pow(2f, -10f * t);
        }
    }

    private void Update()
    {
        float dt = this.realTime ? Time.unscaledDeltaTime : Time.deltaTime;
        if (this.delay > 0f)
        {
            this.delay -= dt;
            return;
        }
        this.elapsed += dt;
        float p = this.duration <= 0f ? 1f : Mathf.Clamp01(this.elapsed / this.duration);
        this.Apply(this.Eased(p));
        if (p >= 1f)
            this.Finish(true);
    }

    private void Apply(float e)
    {
        Transform tr = this.transform;
        switch (this.kind)
        {
            case Kind.PunchScale:
                tr.localScale = this.start + this.end * e;
                break;
            case Kind.PunchRotation:
                tr.localEulerAngles = this.start + this.end * e;
                break;
            case Kind.ValueTo:
                float value = Mathf.LerpUnclamped(this.start.x, this.end.x, e);
                if (this.args["onupdate"] is string onUpdate)
                    Target("onupdatetarget").SendMessage(onUpdate, value);
                break;
            default:
                tr.localScale = Vector3.LerpUnclamped(this.start, this.end, e);
                break;
        }
    }

    private GameObject Target(string key) { return this.args[key] as GameObject ?? this.gameObject; }

    private void Finish(bool complete)
    {
        if (this.destroyed)
            return;
        if (this.kind == Kind.PunchScale)
            this.transform.localScale = this.start;
        else if (this.kind == Kind.PunchRotation)
            this.transform.localEulerAngles = this.start;
        this.enabled = false;
        DestroyImmediate(this);
        if (complete && this.args["oncomplete"] is string onComplete)
            Target("oncompletetarget").SendMessage(onComplete, this.args["oncompleteparams"]);
    }
}
