// Stand-in for NGUI (the Unity UI plug-in): UITweener and the position, scale, rotation, alpha and color tweens.
using System.Collections.Generic;
using UnityEngine;

public abstract class UITweener : MonoBehaviour
{
    public enum Style { Once, Loop, PingPong }
    public enum Direction { Reverse = -1, Toggle = 0, Forward = 1 }
    public enum Method { Linear, EaseIn, EaseOut, EaseInOut, BounceIn, BounceOut }
    public Method method = Method.Linear;
    public static UITweener current;
    public Style style = Style.Once;
    public bool ignoreTimeScale = true;
    public float delay, duration = 1f;
    public int tweenGroup;
    public List<EventDelegate> onFinished = new List<EventDelegate>();
    bool mStarted;
    float mStartTime, mDuration, mAmountPerDelta = 1000f, mFactor;

    public float amountPerDelta
    {
        get
        {
            if (duration == 0f) return 1000f;
            if (mDuration != duration) { mDuration = duration; mAmountPerDelta = Mathf.Abs(1f / duration) * Mathf.Sign(mAmountPerDelta); }
            return mAmountPerDelta;
        }
    }
    public Direction direction => amountPerDelta < 0f ? Direction.Reverse : Direction.Forward;

    protected virtual void Start() => Update();
    protected void Update()
    {
        float delta = ignoreTimeScale ? Time.unscaledDeltaTime : Time.deltaTime;
        float time = ignoreTimeScale ? Time.unscaledTime : Time.time;
        if (!mStarted) { delta = 0; mStarted = true; mStartTime = time + delay; }
        if (time < mStartTime) return;
        mFactor += duration == 0f ? 1f : amountPerDelta * delta;
        if (style == Style.Loop) { if (mFactor > 1f) mFactor -= Mathf.Floor(mFactor); }
        else if (style == Style.PingPong)
        {
            if (mFactor > 1f) { mFactor = 1f - (mFactor - Mathf.Floor(mFactor)); mAmountPerDelta = -mAmountPerDelta; }
            else if (mFactor < 0f) { mFactor = -mFactor; mFactor -= Mathf.Floor(mFactor); mAmountPerDelta = -mAmountPerDelta; }
        }
        if (style == Style.Once && (duration == 0f || mFactor > 1f || mFactor < 0f))
        {
            mFactor = Mathf.Clamp01(mFactor);
            Sample(mFactor, true);
            enabled = false;
            if (current != this)
            {
                var before = current; current = this;
                try { EventDelegate.Execute(onFinished); } finally { current = before; }
            }
        }
        else Sample(mFactor, false);
    }

    public void SetOnFinished(EventDelegate.Callback del) => EventDelegate.Set(onFinished, del);
    public void SetOnFinished(EventDelegate del) => EventDelegate.Set(onFinished, del);

    public void Sample(float factor, bool isFinished)
    {
        float f = Mathf.Clamp01(factor);
        // BounceIn and BounceOut fall through to linear, the ease curves are plain polynomials,
        // and no animationCurve is applied, whereas NGUI's tweener eases with sine functions, has
        // a bounce function and runs the result through its animationCurve.
        if (method == Method.EaseIn) f = f * f;
        else if (method == Method.EaseOut) f = 1f - (1f - f) * (1f - f);
        else if (method == Method.EaseInOut) f = f * f * (3f - 2f * f);
        OnUpdate(f, isFinished);
    }
    public void PlayForward() => Play(true);
    public void PlayReverse() => Play(false);
    public virtual void Play(bool forward)
    {
        mAmountPerDelta = Mathf.Abs(amountPerDelta);
        if (!forward) mAmountPerDelta = -mAmountPerDelta;
        if (!enabled) { enabled = true; mStarted = false; }
        Update();
    }
    public void Play() => Play(true);
    public void ResetToBeginning()
    {
        mStarted = false;
        mFactor = amountPerDelta < 0f ? 1f : 0f;
        Sample(mFactor, false);
    }
    public void Toggle() { mAmountPerDelta = mFactor > 0f ? -amountPerDelta : Mathf.Abs(amountPerDelta); enabled = true; }
    protected abstract void OnUpdate(float factor, bool isFinished);

    public static T Begin<T>(GameObject go, float duration, float delay = 0f) where T : UITweener
    {
        T comp = go.GetComponent<T>();
        // If the first tween has a nonzero tweenGroup and no group-0 one exists, that grouped
        // tween is reused here; NGUI's Begin adds a new component in that case.
        if (comp != null && comp.tweenGroup != 0)
            foreach (var t in go.GetComponents<T>()) if (t.tweenGroup == 0) { comp = t; break; }
        if (comp == null) comp = go.AddComponent<T>();
        comp.mStarted = false;
        comp.duration = duration;
        comp.mFactor = 0f;
        comp.mAmountPerDelta = Mathf.Abs(comp.amountPerDelta);
        comp.style = Style.Once;
        comp.delay = delay;
        // onFinished is kept, so callbacks set for an earlier run fire again; NGUI's Begin clears
        // onFinished.
        comp.enabled = true;
        return comp;
    }
}

public class TweenPosition : UITweener
{
    public Vector3 from, to;
    public bool worldSpace;
    public Vector3 value
    {
        get => worldSpace ? transform.position : transform.localPosition;
        set { if (worldSpace) transform.position = value; else transform.localPosition = value; }
    }
    protected override void OnUpdate(float f, bool isFinished) => value = from * (1f - f) + to * f;
    public static TweenPosition Begin(GameObject go, float duration, Vector3 pos)
    {
        var c = Begin<TweenPosition>(go, duration);
        c.from = c.value; c.to = pos;
        if (duration <= 0f) { c.Sample(1f, true); c.enabled = false; }
        return c;
    }
}

public class TweenScale : UITweener
{
    public Vector3 from = Vector3.one, to = Vector3.one;
    public Vector3 value { get => transform.localScale; set => transform.localScale = value; }
    protected override void OnUpdate(float f, bool isFinished) => value = from * (1f - f) + to * f;
    public static TweenScale Begin(GameObject go, float duration, Vector3 scale)
    {
        var c = Begin<TweenScale>(go, duration);
        c.from = c.value; c.to = scale;
        if (duration <= 0f) { c.Sample(1f, true); c.enabled = false; }
        return c;
    }
}

public class TweenRotation : UITweener
{
    public Vector3 from, to;
    public Quaternion value { get => transform.localRotation; set => transform.localRotation = value; }
    protected override void OnUpdate(float f, bool isFinished) =>
        value = Quaternion.Euler(new Vector3(Mathf.Lerp(from.x, to.x, f), Mathf.Lerp(from.y, to.y, f), Mathf.Lerp(from.z, to.z, f)));
    public static TweenRotation Begin(GameObject go, float duration, Quaternion rot)
    {
        var c = Begin<TweenRotation>(go, duration);
        c.from = c.value.eulerAngles; c.to = rot.eulerAngles;
        if (duration <= 0f) { c.Sample(1f, true); c.enabled = false; }
        return c;
    }
}

public class TweenAlpha : UITweener
{
    public float from = 1f, to = 1f;
    public float value
    {
        // Only a UIRect is read or set here; without one the getter gives 1 and the setter does
        // nothing, where NGUI's tween also drives a SpriteRenderer or material colour.
        get { var r = GetComponent<UIRect>(); return r != null ? r.alpha : 1f; }
        set { var r = GetComponent<UIRect>(); if (r != null) r.alpha = value; }
    }
    protected override void OnUpdate(float f, bool isFinished) => value = Mathf.Lerp(from, to, f);
    public static TweenAlpha Begin(GameObject go, float duration, float alpha, float delay = 0f)
    {
        var c = Begin<TweenAlpha>(go, duration, delay);
        c.from = c.value; c.to = alpha;
        if (duration <= 0f) { c.Sample(1f, true); c.enabled = false; }
        return c;
    }
}

public class TweenColor : UITweener
{
    public Color from = Color.white, to = Color.white;
    public Color value
    {
        get { var w = GetComponent<UIWidget>(); return w != null ? w.color : Color.white; }
        set { var w = GetComponent<UIWidget>(); if (w != null) w.color = value; }
    }
    protected override void OnUpdate(float f, bool isFinished) => value = Color.Lerp(from, to, f);
    public static TweenColor Begin(GameObject go, float duration, Color color)
    {
        var c = Begin<TweenColor>(go, duration);
        c.from = c.value; c.to = color;
        if (duration <= 0f) { c.Sample(1f, true); c.enabled = false; }
        return c;
    }
}
