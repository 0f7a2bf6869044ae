// Stands in for NGUI 2.x tweens (UITweener, TweenAlpha, TweenScale, TweenPosition) and SpringPanel.
using System;
using UnityEngine;

public abstract class UITweener : MonoBehaviour
{
    /// <summary>
    /// This stub has no EaseIn method, unlike NGUI's UITweener, which offers it.
    /// </summary>
    public enum Method { Linear, EaseOut, EaseInOut, BounceIn, BounceOut }
    /// <summary>
    /// There is no Loop style here, unlike NGUI, whose tweens can also repeat from the start.
    /// </summary>
    public enum Style { Once, PingPong }
    public delegate void OnFinished(UITweener tween);

    public Method method = Method.Linear;
    public Style style = Style.Once;
    public float duration = 1f;
    public float delay;
    public bool ignoreTimeScale = true;
    /// <summary>
    /// Only this delegate hears of the end here, while NGUI's tweener can also send a message
    /// through eventReceiver and callWhenFinished.
    /// </summary>
    public OnFinished onFinished;

    bool started;
    float wait, factor, direction = 1f, lastRealTime;

    void OnEnable() { lastRealTime = Time.realtimeSinceStartup; }

    void Update()
    {
        float delta = ignoreTimeScale ? Time.realtimeSinceStartup - lastRealTime : Time.deltaTime;
        lastRealTime = Time.realtimeSinceStartup;
        if (!started)
        {
            started = true;
            wait = delay;
        }
        if (wait > 0f)
        {
            wait -= delta;
            if (wait > 0f) return;
            delta = -wait;
        }
        factor += duration > 0f ? direction * delta / duration : direction;
        if (style == Style.PingPong)
        {
            if (factor > 1f) { factor = 2f - factor; direction = -1f; }
            else if (factor < 0f) { factor = -factor; direction = 1f; }
            Sample(factor);
            return;
        }
        if (factor < 1f)
        {
            Sample(factor);
            return;
        }
        factor = 1f;
        Sample(1f);
        if (onFinished != null) onFinished(this);
        // A callback that restarted the tween (Reset) keeps it running.
        if (factor >= 1f) enabled = false;
    }

    // Rewinds to the start (waiting for the delay again) and applies the from value.
    public void Reset()
    {
        started = false;
        factor = 0f;
        direction = 1f;
        Sample(0f);
    }

    void Sample(float f) { OnUpdate(Ease(f)); }

    float Ease(float f)
    {
        switch (method)
        {
            case Method.EaseOut: return MathF.Sin(f * MathF.PI / 2f);
            case Method.EaseInOut: return (1f - MathF.Cos(f * MathF.PI)) / 2f;
            case Method.BounceIn: return 1f - Bounce(1f - f);
            case Method.BounceOut: return Bounce(f);
            default: return f;
        }
    }

    static float Bounce(float f)
    {
        if (f < 1f / 2.75f) return 7.5625f * f * f;
        if (f < 2f / 2.75f) { f -= 1.5f / 2.75f; return 7.5625f * f * f + 0.75f; }
        if (f < 2.5f / 2.75f) { f -= 2.25f / 2.75f; return 7.5625f * f * f + 0.9375f; }
        f -= 2.625f / 2.75f;
        return 7.5625f * f * f + 0.984375f;
    }

    protected abstract void OnUpdate(float f);
}

// Fades the widget on this object, else the panel on it.
public class TweenAlpha : UITweener
{
    public float from = 1f, to = 1f;

    protected override void OnUpdate(float f)
    {
        float a = from + (to - from) * f;
        UIWidget w = NGUITools.Own<UIWidget>(gameObject);
        if (w != null) { w.alpha = a; return; }
        UIPanel p = NGUITools.Own<UIPanel>(gameObject);
        if (p != null) p.alpha = a;
    }
}

public class TweenScale : UITweener
{
    public Vector3 from = Vector3.one, to = Vector3.one;

    protected override void OnUpdate(float f) { transform.localScale = from + (to - from) * f; }
}

public class TweenPosition : UITweener
{
    public Vector3 from, to;

    protected override void OnUpdate(float f) { transform.localPosition = from + (to - from) * f; }
}

// Springs a clipped panel to a local position, shifting its clip range back so the content stays in view.
public class SpringPanel : MonoBehaviour
{
    Vector3 target;
    float strength, lastRealTime;

    public static SpringPanel Begin(GameObject go, Vector3 pos, float strength)
    {
        SpringPanel sp = go.GetComponent<SpringPanel>();
        if (sp == null) sp = go.AddComponent<SpringPanel>();
        sp.target = pos;
        sp.strength = strength;
        sp.enabled = true;
        return sp;
    }

    void OnEnable() { lastRealTime = Time.realtimeSinceStartup; }

    void Update()
    {
        float delta = Time.realtimeSinceStartup - lastRealTime;
        lastRealTime = Time.realtimeSinceStartup;
        Vector3 before = transform.localPosition;
        Vector3 after = before + (target - before) * (1f - MathF.Exp(-strength * delta));
        if ((after - target).sqrMagnitude < 0.01f)
        {
            after = target;
            enabled = false;
        }
        transform.localPosition = after;
        UIPanel panel = NGUITools.Own<UIPanel>(gameObject);
        if (panel == null) return;
        Vector4 clip = panel.clipRange;
        clip.x -= after.x - before.x;
        clip.y -= after.y - before.y;
        panel.clipRange = clip;
    }
}
