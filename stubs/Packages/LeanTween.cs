// Stand-in for LeanTween (Dented Pixel's tween library): value and move tweens, driven once per frame by the engine.
using System;
using System.Collections.Generic;
using UnityEngine;

public enum LeanTweenType { linear, easeOutElastic }

public class LTDescr
{
    internal GameObject target;
    internal Vector3 from, to;
    internal bool fromCurrentPosition, loop, ignoreTimeScale, started;
    internal Action<Vector3> apply;
    internal float time, passed, delay;
    internal LeanTweenType ease = LeanTweenType.linear;

    public LTDescr setDelay(float delay) { this.delay = delay; return this; }
    public LTDescr setLoopClamp() { loop = true; return this; }
    public LTDescr setEase(LeanTweenType easeType) { ease = easeType; return this; }
    public LTDescr setIgnoreTimeScale(bool useUnScaledTime) { ignoreTimeScale = useUnScaledTime; return this; }

    // Advances one frame; false once the tween is over or its object is gone.
    internal bool Step()
    {
        if (target == null) return false;
        float dt = ignoreTimeScale ? Time.unscaledDeltaTime : Time.deltaTime;
        if (delay > 0) { delay -= dt; if (delay > 0) return true; dt = -delay; }
        if (!started) { started = true; if (fromCurrentPosition) from = target.transform.position; }
        passed += dt;
        float t = time > 0 ? Math.Min(passed / time, 1f) : 1f;
        apply(Vector3.LerpUnclamped(from, to, Ease(t)));
        if (t < 1f) return true;
        passed = 0;
        return loop;
    }

    float Ease(float t)
    {
        if (ease != LeanTweenType.easeOutElastic || t >= 1f) return t;
        const float period = 0.3f;
        return Mathf.Pow(2f, -10f * t) * Mathf.Sin((t - period / 4f) * (2f * Mathf.PI) / period) + 1f;
    }
}

public static class LeanTween
{
    static readonly List<LTDescr> tweens = new List<LTDescr>();

    static LeanTween()
    {
        Engine.Updating += Update;
        Engine.Resetting += tweens.Clear;
    }

    static void Update()
    {
        foreach (LTDescr d in tweens.ToArray())
        {
            bool running = false;
            try { running = d.Step(); }
            catch (Exception e) { Engine.LogException(e); }
            if (!running) tweens.Remove(d);
        }
    }

    static LTDescr Add(LTDescr d) { tweens.Add(d); return d; }

    /// <summary>
    /// Empty here, while LeanTween's init sets up its pool of tweens; this list has no such limit
    /// and needs no setup.
    /// </summary>
    public static void init() { }

    public static LTDescr value(GameObject gameObject, Action<float> callOnUpdate, float from, float to, float time)
    {
        return Add(new LTDescr { target = gameObject, from = new Vector3(from, 0, 0), to = new Vector3(to, 0, 0), time = time, apply = v => callOnUpdate(v.x) });
    }

    public static LTDescr move(GameObject gameObject, Vector3 to, float time)
    {
        return Add(new LTDescr { target = gameObject, to = to, time = time, fromCurrentPosition = true, apply = v => gameObject.transform.position = v });
    }
}
