// Stand-in for the LeanTween tween library (global namespace, a third-party package; a host that is
// not rebuilt). Tweens advance by Time.deltaTime once per frame in update(), which the frame loop calls
// (a second call in the same frame does nothing). As in LeanTween, a tween takes its start value on its
// first step, calls onUpdate each step and onComplete at the end, and is dropped without completing
// when its object is destroyed; delayedCall is a tween of the delay's length that only completes.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public static class LeanTween
{
    private static readonly List<LTDescr> tweens = new List<LTDescr>();
    private static int updatedInFrame = -1;

    internal static int tweensRunning => tweens.Count;

    public static void update()
    {
        if (updatedInFrame == Time.frameCount) return;
        updatedInFrame = Time.frameCount;
        foreach (LTDescr tween in tweens.ToList())
        {
            if (tween.step(Time.deltaTime))
            {
                tweens.Remove(tween);
                if (!tween.targetGone) tween.complete();
            }
        }
    }

    /// <summary>True while a tween runs on the object.</summary>
    public static bool isTweening(GameObject gameObject) => gameObject != null && tweens.Any(t => t.target == gameObject);

    public static LTDescr value(GameObject gameObject, Vector3 from, Vector3 to, float time)
    {
        return add(new LTDescr(gameObject, time, () => from, to, null));
    }

    public static LTDescr value(GameObject gameObject, Action<float> callOnUpdate, float from, float to, float time)
    {
        LTDescr tween = add(new LTDescr(gameObject, time, () => new Vector3(from, 0, 0), new Vector3(to, 0, 0), null));
        tween.onUpdateFloat = callOnUpdate;
        return tween;
    }

    public static LTDescr scale(GameObject gameObject, Vector3 to, float time)
    {
        return add(new LTDescr(gameObject, time, () => gameObject.transform.localScale, to, v => gameObject.transform.localScale = v));
    }

    public static LTDescr moveLocal(GameObject gameObject, Vector3 to, float time)
    {
        return add(new LTDescr(gameObject, time, () => gameObject.transform.localPosition, to, v => gameObject.transform.localPosition = v));
    }

    public static LTDescr delayedCall(float delayTime, Action callback)
    {
        return delayedCall(null, delayTime, callback);
    }

    public static LTDescr delayedCall(GameObject gameObject, float delayTime, Action callback)
    {
        return add(new LTDescr(gameObject, delayTime, () => Vector3.zero, Vector3.zero, null)).setOnComplete(callback);
    }

    private static LTDescr add(LTDescr tween)
    {
        tweens.Add(tween);
        return tween;
    }
}

/// <summary>One tween: the handle the setters configure.</summary>
public class LTDescr
{
    private enum Ease { Linear, InSine, OutSine, InOutSine }

    /// <summary>The object it runs on; null for a delayed call made without one.</summary>
    internal readonly GameObject target;
    private readonly bool attached;
    private readonly float time;
    private readonly Func<Vector3> startValue;
    private readonly Vector3 to;
    private readonly Action<Vector3> apply;
    private Vector3 from;
    private bool started;
    private float passed;
    private Ease ease = Ease.Linear;
    private Action<Vector3> onUpdateVector3;
    internal Action<float> onUpdateFloat;
    private Action onComplete;

    internal LTDescr(GameObject target, float time, Func<Vector3> startValue, Vector3 to, Action<Vector3> apply)
    {
        this.target = target;
        attached = !(target is null);
        this.time = time <= 0 ? float.Epsilon : time;
        this.startValue = startValue;
        this.to = to;
        this.apply = apply;
    }

    public LTDescr setEaseInSine()
    {
        ease = Ease.InSine;
        return this;
    }

    public LTDescr setEaseOutSine()
    {
        ease = Ease.OutSine;
        return this;
    }

    public LTDescr setEaseInOutSine()
    {
        ease = Ease.InOutSine;
        return this;
    }

    public LTDescr setOnUpdate(Action<Vector3> onUpdate)
    {
        onUpdateVector3 = onUpdate;
        return this;
    }

    public LTDescr setOnComplete(Action onComplete)
    {
        this.onComplete = onComplete;
        return this;
    }

    /// <summary>True when its object has been destroyed.</summary>
    internal bool targetGone => attached && target == null;

    /// <summary>Advances by dt and applies the value; true once finished (or when its object is gone).</summary>
    internal bool step(float dt)
    {
        if (targetGone) return true;
        if (!started)
        {
            started = true;
            from = startValue();
        }
        passed = Mathf.Clamp(passed + dt, 0, time);
        float t = eased(passed / time);
        Vector3 value = from + (to - from) * t;
        try
        {
            apply?.Invoke(value);
            onUpdateVector3?.Invoke(value);
            onUpdateFloat?.Invoke(value.x);
        }
        catch (Exception e)
        {
            Debug.LogException(e);
        }
        return passed >= time;
    }

    internal void complete()
    {
        try
        {
            onComplete?.Invoke();
        }
        catch (Exception e)
        {
            Debug.LogException(e);
        }
    }

    private float eased(float t)
    {
        switch (ease)
        {
            case Ease.InSine: return 1 - Mathf.Cos(t * Mathf.PI / 2);
            case Ease.OutSine: return Mathf.Sin(t * Mathf.PI / 2);
            case Ease.InOutSine: return -(Mathf.Cos(Mathf.PI * t) - 1) / 2;
            default: return t;
        }
    }
}
