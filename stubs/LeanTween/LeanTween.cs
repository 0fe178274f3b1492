// Stand-in for LeanTween: tweens that move positions, rotations, scales, alphas and plain values over the frame loop's time
// (Time.deltaTime, stepped from a hidden object's Update) and call their completion callbacks.
using System;
using System.Collections.Generic;
using UnityEngine;

public class LeanTween : MonoBehaviour
{
    static readonly List<LTDescr> tweens = new List<LTDescr>();
    static GameObject host;

    public static int tweensRunning { get { return tweens.Count; } }

    public static void init()
    {
        if (host == null)
        {
            host = new GameObject("~LeanTween");
            host.AddComponent<LeanTween>();
            DontDestroyOnLoad(host);
        }
    }

    public static void reset()
    {
        tweens.Clear();
    }

    public static LTDescr value(GameObject gameObject, Action<float> callOnUpdate, float from, float to, float time)
    {
        return Add(gameObject, time, () => r => callOnUpdate(Mathf.LerpUnclamped(from, to, r)));
    }

    public static LTDescr move(GameObject gameObject, Vector3 to, float time)
    {
        var t = gameObject.transform;
        return Add(gameObject, time, () => { var from = t.position; return r => t.position = Vector3.LerpUnclamped(from, to, r); });
    }

    public static LTDescr move(GameObject gameObject, Vector3[] to, float time)
    {
        var t = gameObject.transform;
        return Add(gameObject, time, () => r => t.position = Bezier(to, r));
    }

    public static LTDescr moveLocal(GameObject gameObject, Vector3 to, float time)
    {
        var t = gameObject.transform;
        return Add(gameObject, time, () => { var from = t.localPosition; return r => t.localPosition = Vector3.LerpUnclamped(from, to, r); });
    }

    public static LTDescr moveLocal(GameObject gameObject, Vector3[] to, float time)
    {
        var t = gameObject.transform;
        return Add(gameObject, time, () => r => t.localPosition = Bezier(to, r));
    }

    public static LTDescr moveSplineLocal(GameObject gameObject, Vector3[] to, float time)
    {
        var t = gameObject.transform;
        return Add(gameObject, time, () => r => t.localPosition = Spline(to, r));
    }

    public static LTDescr rotate(GameObject gameObject, Vector3 to, float time)
    {
        var t = gameObject.transform;
        return Add(gameObject, time, () => { var from = t.eulerAngles; return r => t.eulerAngles = Vector3.LerpUnclamped(from, to, r); });
    }

    public static LTDescr scale(GameObject gameObject, Vector3 to, float time)
    {
        var t = gameObject.transform;
        return Add(gameObject, time, () => { var from = t.localScale; return r => t.localScale = Vector3.LerpUnclamped(from, to, r); });
    }

    // The alpha of the object's sprite or UI graphic.
    public static LTDescr alpha(GameObject gameObject, float to, float time)
    {
        var sprite = gameObject.GetComponent<SpriteRenderer>();
        var graphic = gameObject.GetComponent<UnityEngine.UI.Graphic>();
        return Add(gameObject, time, () =>
        {
            var from = sprite != null ? sprite.color.a : graphic != null ? graphic.color.a : 1f;
            return r =>
            {
                var a = Mathf.LerpUnclamped(from, to, r);
                if (sprite != null) { var c = sprite.color; c.a = a; sprite.color = c; }
                if (graphic != null) { var c = graphic.color; c.a = a; graphic.color = c; }
            };
        });
    }

    public static void resume(GameObject gameObject)
    {
        foreach (var tween in tweens)
        {
            if (tween.target == gameObject)
            {
                tween.paused = false;
            }
        }
    }

    public static void cancel(GameObject gameObject)
    {
        tweens.RemoveAll(tween => tween.target == gameObject);
    }

    static LTDescr Add(GameObject target, float time, Func<Action<float>> start)
    {
        init();
        var tween = new LTDescr(target, time, start);
        tweens.Add(tween);
        return tween;
    }

    void Update()
    {
        foreach (var tween in tweens.ToArray())
        {
            if (tween.target == null || tween.Step(Time.deltaTime))
            {
                tweens.Remove(tween);
            }
        }
    }

    // Cubic bezier curves in groups of four points: start, end control, start control, end.
    static Vector3 Bezier(Vector3[] pts, float r)
    {
        var curves = pts.Length / 4;
        var x = Mathf.Clamp(r, 0f, 1f) * curves;
        var i = Mathf.Min((int)x, curves - 1);
        var u = x - i;
        Vector3 p0 = pts[i * 4], c1 = pts[i * 4 + 2], c2 = pts[i * 4 + 1], p1 = pts[i * 4 + 3];
        var v = 1f - u;
        return p0 * (v * v * v) + c1 * (3f * v * v * u) + c2 * (3f * v * u * u) + p1 * (u * u * u);
    }

    // A Catmull-Rom spline through the points, the first and last being control points only.
    static Vector3 Spline(Vector3[] pts, float r)
    {
        var segments = pts.Length - 3;
        var x = Mathf.Clamp(r, 0f, 1f) * segments;
        var i = Mathf.Min((int)x, segments - 1);
        var u = x - i;
        Vector3 a = pts[i], b = pts[i + 1], c = pts[i + 2], d = pts[i + 3];
        return 0.5f * (2f * b + (c - a) * u + (2f * a - 5f * b + 4f * c - d) * (u * u) + (3f * b - a - 3f * c + d) * (u * u * u));
    }
}

public class LTDescr
{
    internal readonly GameObject target;
    internal bool paused;
    readonly float time;
    readonly Func<Action<float>> start;
    Action<float> apply;
    Func<float, float> ease = r => r;
    Action onComplete;
    float passed;

    internal LTDescr(GameObject target, float time, Func<Action<float>> start)
    {
        this.target = target;
        this.time = time;
        this.start = start;
    }

    // Eases by the curve's name (linear, clamp, easeInQuad, easeOutCubic, easeInOutQuad, ...).
    public LTDescr setEase<TEase>(TEase easeType) where TEase : struct, Enum
    {
        ease = Ease(easeType.ToString());
        return this;
    }

    public LTDescr setOnComplete(Action onComplete)
    {
        this.onComplete = onComplete;
        return this;
    }

    // Moves the tween on by dt seconds; true when it has ended.
    internal bool Step(float dt)
    {
        if (paused)
        {
            return false;
        }
        if (apply == null)
        {
            apply = start();
        }
        passed += dt;
        var r = time <= 0f ? 1f : Mathf.Clamp01(passed / time);
        apply(ease(r));
        if (r < 1f)
        {
            return false;
        }
        if (onComplete != null)
        {
            onComplete();
        }
        return true;
    }

    static Func<float, float> Ease(string name)
    {
        Func<float, float> inCurve;
        var power = name.EndsWith("Quad") ? 2 : name.EndsWith("Cubic") ? 3 : name.EndsWith("Quart") ? 4 : name.EndsWith("Quint") ? 5 : 0;
        if (power > 0)
        {
            inCurve = r => Mathf.Pow(r, power);
        }
        else if (name.EndsWith("Sine"))
        {
            inCurve = r => 1f - Mathf.Cos(r * Mathf.PI / 2f);
        }
        else
        {
            return name == "clamp" ? (Func<float, float>)(r => Mathf.Clamp01(r)) : r => r;
        }
        if (name.StartsWith("easeInOut"))
        {
            return r => r < 0.5f ? inCurve(r * 2f) / 2f : 1f - inCurve((1f - r) * 2f) / 2f;
        }
        if (name.StartsWith("easeOut"))
        {
            return r => 1f - inCurve(1f - r);
        }
        return inCurve;
    }
}
