// Stand-in for the LeanTween tweening library (global namespace): tweens of values, positions, rotations,
// scales and alphas over the frames, with easing, delays, loops, callbacks, delayed calls and sequences.
// Everything is ticked by a hidden MonoBehaviour on a "~LeanTween" GameObject made on first use.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// LeanTween's own LeanTweenType has many more curves, such as sine, bounce, back and punch ones.
/// Only these are declared here, and Ease gives linear progress for any value it has no case for.
/// </summary>
public enum LeanTweenType
{
    linear,
    easeInQuad,
    easeOutQuad,
    easeInCubic,
    easeOutCubic,
    easeInOutCubic,
    easeOutElastic,
    easeInOutElastic,
    easeShake
}

/// <summary>
/// One tween (or delayed call). It moves a Vector3 from its start to its target; tweens of a single
/// number use x only.
/// </summary>
public class LTDescr
{
    private const float Epsilon = 0.0001f;

    internal readonly GameObject target;
    internal readonly bool hasTarget;
    internal int seqId;
    internal bool dead;
    internal float delay;
    internal readonly float time;

    private readonly Func<Vector3> m_getFrom;
    private readonly Action<Vector3> m_apply;
    private Vector3 m_from;
    private readonly Vector3 m_to;
    private float m_passed;
    private bool m_started;
    private bool m_backward;
    private bool m_pingPong;
    private int m_legs = 1;
    private bool m_ignoreTimeScale;
    private bool m_destroyOnComplete;
    private LeanTweenType m_ease = LeanTweenType.linear;
    private Action m_onComplete;
    private Action<object> m_onCompleteObject;
    private object m_onCompleteParam;
    private Action<float> m_onUpdate;

    public int id { get; } = LeanTween.NextId();

    /// <param name="getFrom">Reads the start value when the tween starts (after its delay); null keeps the given from.</param>
    internal LTDescr(GameObject target, float time, Vector3 from, Vector3 to, Func<Vector3> getFrom, Action<Vector3> apply)
    {
        this.target = target;
        hasTarget = (object)target != null;
        this.time = time;
        m_from = from;
        m_to = to;
        m_getFrom = getFrom;
        m_apply = apply;
    }

    /// <summary>How long it runs after its delay (one pass for an endless loop).</summary>
    internal float Length => m_legs > 0 ? time * m_legs : time;

    public LTDescr setDelay(float delay)
    {
        this.delay = delay;
        return this;
    }

    public LTDescr setEase(LeanTweenType ease)
    {
        m_ease = ease;
        return this;
    }

    /// <summary>Forever there and back.</summary>
    public LTDescr setLoopPingPong()
    {
        return setLoopPingPong(0);
    }

    /// <summary>loops round trips (there and back), or forever when 0.</summary>
    public LTDescr setLoopPingPong(int loops)
    {
        m_pingPong = true;
        m_legs = loops > 0 ? loops * 2 : -1;
        return this;
    }

    /// <summary>Plays count times from the start, or forever when 0 or less.</summary>
    public LTDescr setLoopCount(int count)
    {
        m_pingPong = false;
        m_legs = count > 0 ? count : -1;
        return this;
    }

    public LTDescr setIgnoreTimeScale(bool ignore)
    {
        m_ignoreTimeScale = ignore;
        return this;
    }

    public LTDescr setDestroyOnComplete(bool destroy)
    {
        m_destroyOnComplete = destroy;
        return this;
    }

    public LTDescr setOnUpdate(Action<float> onUpdate)
    {
        m_onUpdate = onUpdate;
        return this;
    }

    public LTDescr setOnComplete(Action onComplete)
    {
        m_onComplete = onComplete;
        return this;
    }

    public LTDescr setOnComplete(Action<object> onComplete)
    {
        m_onCompleteObject = onComplete;
        return this;
    }

    public LTDescr setOnCompleteParam(object param)
    {
        m_onCompleteParam = param;
        return this;
    }

    /// <summary>Advances one frame; true when the last loop has ended.</summary>
    internal bool Tick()
    {
        float dt = m_ignoreTimeScale ? Time.unscaledDeltaTime : Time.deltaTime;
        if (delay > 0f)
        {
            delay -= dt;
            if (delay > Epsilon)
            {
                return false;
            }
            dt = Math.Max(-delay, 0f);
            delay = 0f;
        }
        if (!m_started)
        {
            m_started = true;
            if (m_getFrom != null)
            {
                m_from = m_getFrom();
            }
        }

        m_passed += dt;
        bool legDone = m_passed >= time - Epsilon;
        float ratio = legDone ? 1f : m_passed / time;
        float eased = Ease(m_ease, ratio);
        Vector3 value = m_backward ? m_to + (m_from - m_to) * eased : m_from + (m_to - m_from) * eased;
        m_apply?.Invoke(value);
        m_onUpdate?.Invoke(value.x);

        if (!legDone)
        {
            return false;
        }
        if (m_legs > 0 && --m_legs == 0)
        {
            return true;
        }
        m_passed = Math.Max(m_passed - time, 0f);
        if (m_pingPong)
        {
            m_backward = !m_backward;
        }
        return false;
    }

    internal void Complete()
    {
        if (m_destroyOnComplete && target != null)
        {
            UnityEngine.Object.Destroy(target);
        }
        m_onComplete?.Invoke();
        m_onCompleteObject?.Invoke(m_onCompleteParam);
    }

    /// <summary>Maps the time ratio t (0..1) to the progress of the value.</summary>
    private static float Ease(LeanTweenType ease, float t)
    {
        const float Pi = MathF.PI;
        switch (ease)
        {
            case LeanTweenType.easeInQuad:
                return t * t;
            case LeanTweenType.easeOutQuad:
                return 1f - (1f - t) * (1f - t);
            case LeanTweenType.easeInCubic:
                return t * t * t;
            case LeanTweenType.easeOutCubic:
                return 1f - (1f - t) * (1f - t) * (1f - t);
            case LeanTweenType.easeInOutCubic:
                return t < 0.5f ? 4f * t * t * t : 1f - MathF.Pow(2f - 2f * t, 3f) / 2f;
            case LeanTweenType.easeOutElastic:
                if (t <= 0f || t >= 1f)
                {
                    return t <= 0f ? 0f : 1f;
                }
                return MathF.Pow(2f, -10f * t) * MathF.Sin((10f * t - 0.75f) * 2f * Pi / 3f) + 1f;
            case LeanTweenType.easeInOutElastic:
                if (t <= 0f || t >= 1f)
                {
                    return t <= 0f ? 0f : 1f;
                }
                float wave = MathF.Sin((20f * t - 11.125f) * 2f * Pi / 4.5f);
                return t < 0.5f ? -MathF.Pow(2f, 20f * t - 10f) * wave / 2f : MathF.Pow(2f, -20f * t + 10f) * wave / 2f + 1f;
            case LeanTweenType.easeShake:
                // Out to the target, past the start the other way, and back to the start.
                return MathF.Sin(2f * Pi * t);
            default:
                return t;
        }
    }
}

/// <summary>
/// Steps that run one after another: each appended tween, wait or call starts when the ones before
/// it have ended. The steps are scheduled at once with the delays that put them in order.
/// </summary>
public class LTSeq
{
    private readonly GameObject m_owner;
    private float m_length;

    public int id { get; } = LeanTween.NextId();

    internal LTSeq(GameObject owner)
    {
        m_owner = owner;
    }

    public LTSeq append(float delay)
    {
        m_length += delay;
        return this;
    }

    public LTSeq append(Action callback)
    {
        var call = new LTDescr(m_owner, 0f, Vector3.zero, Vector3.zero, null, null).setOnComplete(callback);
        return append(LeanTween.Add(call));
    }

    public LTSeq append(LTDescr tween)
    {
        tween.seqId = id;
        tween.delay += m_length;
        m_length = tween.delay + tween.Length;
        return this;
    }
}

public static class LeanTween
{
    private static int s_lastId;
    private static LeanTweenRunner s_runner;

    internal static int NextId()
    {
        return ++s_lastId;
    }

    /// <summary>The live tweens; they belong to the runner, so they end with it.</summary>
    private static List<LTDescr> Tweens
    {
        get
        {
            if (s_runner == null)
            {
                var host = new GameObject("~LeanTween");
                UnityEngine.Object.DontDestroyOnLoad(host);
                s_runner = host.AddComponent<LeanTweenRunner>();
            }
            return s_runner.tweens;
        }
    }

    internal static LTDescr Add(LTDescr tween)
    {
        Tweens.Add(tween);
        return tween;
    }

    // ---- values and delayed calls ----

    public static LTDescr value(float from, float to, float time)
    {
        return value(null, from, to, time);
    }

    public static LTDescr value(GameObject gameObject, float from, float to, float time)
    {
        return Add(new LTDescr(gameObject, time, new Vector3(from, 0f, 0f), new Vector3(to, 0f, 0f), null, null));
    }

    public static LTDescr value(GameObject gameObject, Action<float> callOnUpdate, float from, float to, float time)
    {
        return value(gameObject, from, to, time).setOnUpdate(callOnUpdate);
    }

    public static LTDescr delayedCall(float delayTime, Action callback)
    {
        return delayedCall(null, delayTime, callback);
    }

    public static LTDescr delayedCall(GameObject gameObject, float delayTime, Action callback)
    {
        return Add(new LTDescr(gameObject, delayTime, Vector3.zero, Vector3.zero, null, null)).setOnComplete(callback);
    }

    public static LTSeq sequence(bool initSequence = true)
    {
        return new LTSeq(null);
    }

    /// <summary>A sequence whose waits and calls are tied to gameObject, so cancel(gameObject) stops it.</summary>
    public static LTSeq sequence(GameObject gameObject)
    {
        return new LTSeq(gameObject);
    }

    // ---- transforms ----

    private static LTDescr Vector(GameObject gameObject, Vector3 to, float time, Func<Vector3> get, Action<Vector3> set)
    {
        return Add(new LTDescr(gameObject, time, Vector3.zero, to, get, set));
    }

    /// <summary>Tweens one axis (0 x, 1 y, 2 z) of a vector, leaving the others free.</summary>
    private static LTDescr Axis(GameObject gameObject, int axis, float to, float time, Func<Vector3> get, Action<Vector3> set)
    {
        return Add(new LTDescr(gameObject, time, Vector3.zero, new Vector3(to, 0f, 0f),
            () => new Vector3(axis == 0 ? get().x : axis == 1 ? get().y : get().z, 0f, 0f),
            v =>
            {
                Vector3 current = get();
                if (axis == 0)
                {
                    current.x = v.x;
                }
                else if (axis == 1)
                {
                    current.y = v.x;
                }
                else
                {
                    current.z = v.x;
                }
                set(current);
            }));
    }

    public static LTDescr move(GameObject gameObject, Vector3 to, float time)
    {
        Transform t = gameObject.transform;
        return Vector(gameObject, to, time, () => t.position, v => t.position = v);
    }

    public static LTDescr moveY(GameObject gameObject, float to, float time)
    {
        Transform t = gameObject.transform;
        return Axis(gameObject, 1, to, time, () => t.position, v => t.position = v);
    }

    /// <summary>Moves the anchored position's y.</summary>
    public static LTDescr moveY(RectTransform rectTransform, float to, float time)
    {
        return Axis(rectTransform.gameObject, 1, to, time, () => rectTransform.anchoredPosition,
            v => rectTransform.anchoredPosition = new Vector2(v.x, v.y));
    }

    public static LTDescr moveZ(GameObject gameObject, float to, float time)
    {
        Transform t = gameObject.transform;
        return Axis(gameObject, 2, to, time, () => t.position, v => t.position = v);
    }

    public static LTDescr moveLocal(GameObject gameObject, Vector3 to, float time)
    {
        Transform t = gameObject.transform;
        return Vector(gameObject, to, time, () => t.localPosition, v => t.localPosition = v);
    }

    public static LTDescr moveLocalX(GameObject gameObject, float to, float time)
    {
        Transform t = gameObject.transform;
        return Axis(gameObject, 0, to, time, () => t.localPosition, v => t.localPosition = v);
    }

    public static LTDescr moveLocalY(GameObject gameObject, float to, float time)
    {
        Transform t = gameObject.transform;
        return Axis(gameObject, 1, to, time, () => t.localPosition, v => t.localPosition = v);
    }

    public static LTDescr moveLocalZ(GameObject gameObject, float to, float time)
    {
        Transform t = gameObject.transform;
        return Axis(gameObject, 2, to, time, () => t.localPosition, v => t.localPosition = v);
    }

    /// <summary>Tweens the Euler angles to the given ones.</summary>
    public static LTDescr rotate(GameObject gameObject, Vector3 to, float time)
    {
        Transform t = gameObject.transform;
        return Vector(gameObject, to, time, () => t.eulerAngles, v => t.eulerAngles = v);
    }

    public static LTDescr rotateY(GameObject gameObject, float to, float time)
    {
        Transform t = gameObject.transform;
        return Axis(gameObject, 1, to, time, () => t.eulerAngles, v => t.eulerAngles = v);
    }

    public static LTDescr rotateZ(GameObject gameObject, float to, float time)
    {
        Transform t = gameObject.transform;
        return Axis(gameObject, 2, to, time, () => t.eulerAngles, v => t.eulerAngles = v);
    }

    public static LTDescr scale(GameObject gameObject, Vector3 to, float time)
    {
        Transform t = gameObject.transform;
        return Vector(gameObject, to, time, () => t.localScale, v => t.localScale = v);
    }

    public static LTDescr scale(RectTransform rectTransform, Vector3 to, float time)
    {
        return scale(rectTransform.gameObject, to, time);
    }

    public static LTDescr scaleX(GameObject gameObject, float to, float time)
    {
        Transform t = gameObject.transform;
        return Axis(gameObject, 0, to, time, () => t.localScale, v => t.localScale = v);
    }

    public static LTDescr scaleY(GameObject gameObject, float to, float time)
    {
        Transform t = gameObject.transform;
        return Axis(gameObject, 1, to, time, () => t.localScale, v => t.localScale = v);
    }

    // ---- alphas ----

    private static LTDescr Alpha(GameObject gameObject, float to, float time, Func<float> get, Action<float> set)
    {
        return Add(new LTDescr(gameObject, time, Vector3.zero, new Vector3(to, 0f, 0f),
            () => new Vector3(get(), 0f, 0f), v => set(v.x)));
    }

    /// <summary>Fades the renderers of gameObject and its children (sprite colour or material colour).</summary>
    public static LTDescr alpha(GameObject gameObject, float to, float time)
    {
        return Alpha(gameObject, to, time,
            () =>
            {
                Renderer[] renderers = gameObject.GetComponentsInChildren<Renderer>();
                return renderers.Length == 0 ? 1f : GetAlpha(renderers[0]);
            },
            a =>
            {
                foreach (Renderer renderer in gameObject.GetComponentsInChildren<Renderer>())
                {
                    SetAlpha(renderer, a);
                }
            });
    }

    /// <summary>Fades the UI graphics on the RectTransform's object.</summary>
    public static LTDescr alpha(RectTransform rectTransform, float to, float time)
    {
        GameObject gameObject = rectTransform.gameObject;
        return Alpha(gameObject, to, time,
            () =>
            {
                Graphic graphic = gameObject.GetComponent<Graphic>();
                return graphic != null ? graphic.color.a : 1f;
            },
            a =>
            {
                foreach (Graphic graphic in gameObject.GetComponents<Graphic>())
                {
                    graphic.color = WithAlpha(graphic.color, a);
                }
            });
    }

    public static LTDescr alphaText(RectTransform rectTransform, float to, float time)
    {
        Text text = rectTransform.GetComponent<Text>();
        return Alpha(rectTransform.gameObject, to, time,
            () => text.color.a,
            a => text.color = WithAlpha(text.color, a));
    }

    public static LTDescr alphaCanvas(CanvasGroup canvasGroup, float to, float time)
    {
        return Alpha(canvasGroup.gameObject, to, time, () => canvasGroup.alpha, a => canvasGroup.alpha = a);
    }

    private static float GetAlpha(Renderer renderer)
    {
        return renderer is SpriteRenderer sprite ? sprite.color.a : renderer.material.color.a;
    }

    private static void SetAlpha(Renderer renderer, float a)
    {
        if (renderer is SpriteRenderer sprite)
        {
            sprite.color = WithAlpha(sprite.color, a);
        }
        else
        {
            renderer.material.color = WithAlpha(renderer.material.color, a);
        }
    }

    private static Color WithAlpha(Color color, float a)
    {
        color.a = a;
        return color;
    }

    // ---- cancelling ----

    private static void Cancel(Predicate<LTDescr> match, bool callOnComplete)
    {
        if (s_runner == null)
        {
            return;
        }
        foreach (LTDescr tween in s_runner.tweens.ToArray())
        {
            if (!tween.dead && match(tween))
            {
                tween.dead = true;
                if (callOnComplete)
                {
                    tween.Complete();
                }
            }
        }
        s_runner.tweens.RemoveAll(t => t.dead);
    }

    /// <summary>Stops the tweens and delayed calls tied to gameObject.</summary>
    public static void cancel(GameObject gameObject)
    {
        cancel(gameObject, false);
    }

    public static void cancel(GameObject gameObject, bool callOnComplete)
    {
        Cancel(t => t.hasTarget && ReferenceEquals(t.target, gameObject), callOnComplete);
    }

    public static void cancel(RectTransform rectTransform)
    {
        cancel(rectTransform.gameObject);
    }

    /// <summary>Stops the tween with this id, or every step of the sequence with this id.</summary>
    public static void cancel(int id)
    {
        Cancel(t => t.id == id || t.seqId == id, false);
    }

    /// <summary>Stops every tween and pending delayed call.</summary>
    public static void cancelAll()
    {
        Cancel(t => true, false);
    }

    /// <summary>Drops every tween, like cancelAll.</summary>
    public static void reset()
    {
        cancelAll();
    }

    /// <summary>True while a tween or delayed call tied to gameObject is pending.</summary>
    public static bool isTweening(GameObject gameObject)
    {
        return s_runner != null && s_runner.tweens.Exists(t => !t.dead && t.hasTarget && ReferenceEquals(t.target, gameObject));
    }
}

/// <summary>Ticks the tweens once a frame, in the order they were made.</summary>
internal sealed class LeanTweenRunner : MonoBehaviour
{
    internal readonly List<LTDescr> tweens = new List<LTDescr>();

    private void Update()
    {
        foreach (LTDescr tween in tweens.ToArray())
        {
            if (tween.dead)
            {
                continue;
            }
            if (tween.hasTarget && tween.target == null)
            {
                // Its object was destroyed: it stops without its callbacks.
                tween.dead = true;
                continue;
            }
            try
            {
                if (tween.Tick())
                {
                    tween.dead = true;
                    tween.Complete();
                }
            }
            catch (Exception e)
            {
                tween.dead = true;
                EngineHost.ReportException(e, this);
            }
        }
        tweens.RemoveAll(t => t.dead);
    }
}
