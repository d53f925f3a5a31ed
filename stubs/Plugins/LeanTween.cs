// Stand-in for LeanTween (LeanTween, LTDescr, LeanTweenType): moves, scales, rotates or counts a value over the engine's frames, then calls back.
using System;
using System.Collections.Generic;
using UnityEngine;

public enum LeanTweenType
{
    linear, easeInCubic, easeOutCubic, easeInOutCubic, easeInQuart, easeOutQuart, easeInOutQuart, easeInOutSine,
    easeOutExpo, easeInBack, easeOutBack, easeInOutBack, easeOutBounce, pingPong
}

// One running tween; its set... calls change it and return it, so they chain.
public class LTDescr
{
    internal enum Kind { MoveLocal, MoveLocalX, MoveLocalY, Scale, RotateAroundLocal, Value }

    internal Kind kind;
    internal GameObject target;
    internal Vector3 from, to, axis;
    internal Quaternion startRotation;
    internal float time, delay, passed;
    internal bool hasFrom, started, pingPong, forward = true;
    internal LeanTweenType ease = LeanTweenType.linear;
    internal Action onComplete;
    internal Action<float> onUpdateFloat;

    public LTDescr setFrom(Vector3 value) { from = value; hasFrom = true; return this; }
    public LTDescr setDelay(float value) { delay = value; return this; }
    public LTDescr setEase(LeanTweenType value) { ease = value; return this; }
    public LTDescr setLoopType(LeanTweenType value) { pingPong = value == LeanTweenType.pingPong; return this; }
    public LTDescr setLoopPingPong() { pingPong = true; return this; }
    public LTDescr setOnComplete(Action value) { onComplete = value; return this; }
    public LTDescr setOnUpdate(Action<float> value) { onUpdateFloat = value; return this; }

    // Rewinds the tween: the object goes back to the value it started from.
    public LTDescr reset()
    {
        // LeanTween's own reset clears every setting of the descriptor, target and callbacks
        // included, so that its slot can be reused; here the settings stay, only the progress and
        // the direction rewind, and a tween that had begun puts its object back to ratio 0.
        if (started && target != null && kind != Kind.Value) Apply(0f);
        passed = 0f;
        forward = true;
        return this;
    }

    // Stops this tween where it is, without its callback.
    public void cancel() { LeanTween.Stop(this); }

    static TweenEasing.Curve Curve(LeanTweenType type)
    {
        switch (type)
        {
            case LeanTweenType.easeInCubic: return TweenEasing.Curve.InCubic;
            case LeanTweenType.easeOutCubic: return TweenEasing.Curve.OutCubic;
            case LeanTweenType.easeInOutCubic: return TweenEasing.Curve.InOutCubic;
            case LeanTweenType.easeInQuart: return TweenEasing.Curve.InQuart;
            case LeanTweenType.easeOutQuart: return TweenEasing.Curve.OutQuart;
            case LeanTweenType.easeInOutQuart: return TweenEasing.Curve.InOutQuart;
            case LeanTweenType.easeInOutSine: return TweenEasing.Curve.InOutSine;
            case LeanTweenType.easeOutExpo: return TweenEasing.Curve.OutExpo;
            case LeanTweenType.easeInBack: return TweenEasing.Curve.InBack;
            case LeanTweenType.easeOutBack: return TweenEasing.Curve.OutBack;
            case LeanTweenType.easeInOutBack: return TweenEasing.Curve.InOutBack;
            case LeanTweenType.easeOutBounce: return TweenEasing.Curve.OutBounce;
            default: return TweenEasing.Curve.Linear;
        }
    }

    // The starting value, read when the delay is over unless setFrom gave one.
    void Begin()
    {
        started = true;
        var t = target != null ? target.transform : null;
        if (kind == Kind.RotateAroundLocal) startRotation = t.localRotation;
        if (hasFrom) return;
        if (kind == Kind.Scale) from = t.localScale;
        else if (kind == Kind.MoveLocal || kind == Kind.MoveLocalX) from = t.localPosition;
        else if (kind == Kind.MoveLocalY) from = new Vector3(t.localPosition.y, 0f, 0f); // as in LeanTween, a single-axis value is kept in x
    }

    void Apply(float ratio)
    {
        float eased = TweenEasing.Apply(Curve(ease), ratio);
        if (ratio >= 1f) eased = 1f;
        var t = target != null ? target.transform : null;
        switch (kind)
        {
            case Kind.MoveLocal: t.localPosition = from + (to - from) * eased; break;
            case Kind.MoveLocalX: { var p = t.localPosition; p.x = from.x + (to.x - from.x) * eased; t.localPosition = p; break; }
            case Kind.MoveLocalY: { var p = t.localPosition; p.y = from.x + (to.x - from.x) * eased; t.localPosition = p; break; }
            case Kind.Scale: t.localScale = from + (to - from) * eased; break;
            case Kind.RotateAroundLocal: t.localRotation = startRotation * Quaternion.AngleAxis(to.x * eased, axis); break;
            case Kind.Value: if (onUpdateFloat != null) onUpdateFloat(from.x + (to.x - from.x) * eased); break;
        }
    }

    // One frame; true when the tween has ended.
    internal bool Advance(float deltaTime)
    {
        if (delay > 0f) { delay -= deltaTime; if (delay > 0f) return false; deltaTime = -delay; delay = 0f; }
        if (!started) Begin();
        passed += forward ? deltaTime : -deltaTime;
        float ratio = time > 0f ? Mathf.Clamp01(passed / time) : (forward ? 1f : 0f);
        Apply(ratio);
        if (!pingPong) return ratio >= 1f;
        if (forward && ratio >= 1f) { forward = false; passed = time; }
        else if (!forward && ratio <= 0f) { forward = true; passed = 0f; }
        return false;
    }
}

public class LeanTween : MonoBehaviour
{
    static LeanTween driver;
    readonly List<LTDescr> tweens = new List<LTDescr>();

    // The object that runs the tweens, made on first use (and again after a scene reset destroyed it).
    static List<LTDescr> Running
    {
        get
        {
            if (driver == null)
            {
                var go = new GameObject("~LeanTween");
                DontDestroyOnLoad(go);
                driver = go.AddComponent<LeanTween>();
            }
            return driver.tweens;
        }
    }

    void Update()
    {
        foreach (var tween in tweens.ToArray())
        {
            if (!tweens.Contains(tween)) continue;
            if (tween.target == null) { tweens.Remove(tween); continue; }
            bool ended;
            try { ended = tween.Advance(Time.deltaTime); }
            catch (Exception exception) { tweens.Remove(tween); Debug.LogException(exception); continue; }
            if (!ended) continue;
            tweens.Remove(tween);
            if (tween.onComplete != null) tween.onComplete();
        }
    }

    static LTDescr Add(LTDescr.Kind kind, GameObject gameObject, Vector3 to, float time)
    {
        var tween = new LTDescr { kind = kind, target = gameObject, to = to, time = time };
        // LeanTween keeps its tweens in a fixed number of slots and logs an error when they run
        // out; this list takes any number of tweens.
        Running.Add(tween);
        return tween;
    }

    public static LTDescr moveLocal(GameObject gameObject, Vector3 to, float time) { return Add(LTDescr.Kind.MoveLocal, gameObject, to, time); }
    public static LTDescr moveLocalX(GameObject gameObject, float to, float time) { return Add(LTDescr.Kind.MoveLocalX, gameObject, new Vector3(to, 0f, 0f), time); }
    public static LTDescr moveLocalY(GameObject gameObject, float to, float time) { return Add(LTDescr.Kind.MoveLocalY, gameObject, new Vector3(to, 0f, 0f), time); }
    public static LTDescr scale(GameObject gameObject, Vector3 to, float time) { return Add(LTDescr.Kind.Scale, gameObject, to, time); }

    public static LTDescr rotateAroundLocal(GameObject gameObject, Vector3 axis, float add, float time)
    {
        var tween = Add(LTDescr.Kind.RotateAroundLocal, gameObject, new Vector3(add, 0f, 0f), time);
        tween.axis = axis;
        return tween;
    }

    public static LTDescr value(GameObject gameObject, float from, float to, float time)
    {
        var tween = Add(LTDescr.Kind.Value, gameObject, new Vector3(to, 0f, 0f), time);
        return tween.setFrom(new Vector3(from, 0f, 0f));
    }

    public static LTDescr value(GameObject gameObject, Action<float> callOnUpdate, float from, float to, float time)
    {
        return value(gameObject, from, to, time).setOnUpdate(callOnUpdate);
    }

    internal static void Stop(LTDescr tween)
    {
        if (driver != null) driver.tweens.Remove(tween);
    }

    public static bool isTweening(GameObject gameObject)
    {
        return Running.Exists(tween => tween.target == gameObject);
    }

    // Stops the object's tweens where they are, without their callbacks.
    public static void cancel(GameObject gameObject)
    {
        Running.RemoveAll(tween => tween.target == gameObject);
    }

    public static void cancelAll(bool callComplete)
    {
        var all = Running.ToArray();
        Running.Clear();
        if (!callComplete) return;
        foreach (var tween in all)
            if (tween.onComplete != null) tween.onComplete();
    }
}
