// Stand-in for NGUI's tweens: UITweener (timing over the frames, Once/Loop/PingPong, onFinished), TweenScale, TweenToggle, and AnimationOrTween.Direction.
using System.Collections.Generic;
using UnityEngine;

namespace AnimationOrTween
{
    public enum Direction { Reverse = -1, Toggle = 0, Forward = 1 }
}

public abstract class UITweener : MonoBehaviour
{
    public enum Style { Once, Loop, PingPong }

    public Style style = Style.Once;
    public float delay;
    public float duration = 1f;
    public bool ignoreTimeScale = true;
    public List<EventDelegate> onFinished = new List<EventDelegate>();

    float mFactor;
    float mAmountPerDelta = 1f;
    float mDelayLeft;

    public AnimationOrTween.Direction direction { get { return mAmountPerDelta < 0f ? AnimationOrTween.Direction.Reverse : AnimationOrTween.Direction.Forward; } }

    float amountPerDelta { get { return duration > 0f ? Mathf.Abs(1f / duration) * Mathf.Sign(mAmountPerDelta) : 1000f * Mathf.Sign(mAmountPerDelta); } }

    void Update()
    {
        float delta = ignoreTimeScale ? RealTime.deltaTime : Time.deltaTime;
        if (mDelayLeft > 0f) { mDelayLeft -= delta; return; }
        mFactor += amountPerDelta * delta;
        if (style == Style.Loop)
        {
            if (mFactor > 1f) mFactor -= Mathf.Floor(mFactor);
            if (mFactor < 0f) mFactor += 1f - Mathf.Floor(mFactor + 1f);
        }
        else if (style == Style.PingPong)
        {
            if (mFactor > 1f) { mFactor = 1f - (mFactor - 1f); mAmountPerDelta = -mAmountPerDelta; }
            else if (mFactor < 0f) { mFactor = -mFactor; mAmountPerDelta = -mAmountPerDelta; }
        }
        if (style == Style.Once && (mFactor > 1f || mFactor < 0f))
        {
            mFactor = Mathf.Clamp01(mFactor);
            Sample(mFactor, true);
            enabled = false;
            // NGUI sets UITweener.current to the finishing tweener while onFinished runs; this
            // stub has no current, so a handler cannot learn which tweener finished.
            EventDelegate.Execute(onFinished);
        }
        else Sample(mFactor, false);
    }

    public void Sample(float factor, bool isFinished)
    {
        // Here the factor is only clamped, unlike NGUI, whose Sample first passes it through the
        // tween's easing method and animation curve.
        OnUpdate(Mathf.Clamp01(factor), isFinished);
    }

    // Plays from where it is, forward (towards `to`) or in reverse (towards `from`).
    public void Play(bool forward)
    {
        mAmountPerDelta = forward ? Mathf.Abs(mAmountPerDelta) : -Mathf.Abs(mAmountPerDelta);
        mDelayLeft = delay;
        enabled = true;
    }

    public void PlayForward() { Play(true); }

    // Back to the start of the current direction.
    public void ResetToBeginning()
    {
        mFactor = mAmountPerDelta < 0f ? 1f : 0f;
        mDelayLeft = delay;
        Sample(mFactor, false);
    }

    protected abstract void OnUpdate(float factor, bool isFinished);
}

public class TweenScale : UITweener
{
    public Vector3 from = Vector3.one;
    public Vector3 to = Vector3.one;

    public Vector3 value { get { return transform.localScale; } set { transform.localScale = value; } }

    protected override void OnUpdate(float factor, bool isFinished) { value = Vector3.Lerp(from, to, factor); }
}

// A tweener that only keeps time (its factor, delay, style and onFinished); nothing of the object is changed by it.
public class TweenToggle : UITweener
{
    protected override void OnUpdate(float factor, bool isFinished) { }
}
