// Stand-in for NGUI's UITweener and TweenScale: a value animated from "from" to "to" over
// duration seconds of the player's clock (linearly), played forward or in reverse; onFinished
// runs when it reaches the end. An enabled tween plays; it switches itself off at the end.
using System.Collections.Generic;
using UnityEngine;

public abstract class UITweener : MonoBehaviour
{
    /// <summary>The tween whose onFinished list is running.</summary>
    public static UITweener current;

    /// <summary>Seconds from one end to the other.</summary>
    public float duration = 1f;
    public List<EventDelegate> onFinished = new List<EventDelegate>();

    float mFactor;
    bool mForward = true;

    /// <summary>Where the tween is: 0 at "from", 1 at "to".</summary>
    public float tweenFactor
    {
        get { return mFactor; }
        set { mFactor = Mathf.Clamp01(value); }
    }

    /// <summary>Plays from where it is towards "to".</summary>
    public void PlayForward()
    {
        Play(true);
    }

    /// <summary>Plays from where it is back towards "from".</summary>
    public void PlayReverse()
    {
        Play(false);
    }

    public void Play(bool forward)
    {
        mForward = forward;
        enabled = true;
    }

    /// <summary>Goes back to the start of the current direction ("from" forward, "to" in reverse).</summary>
    public void ResetToBeginning()
    {
        mFactor = mForward ? 0f : 1f;
        Sample(mFactor, false);
    }

    void Update()
    {
        float step = duration > 0f ? Time.deltaTime / duration : 1f;
        mFactor += mForward ? step : -step;
        bool finished = mForward ? mFactor >= 1f : mFactor <= 0f;
        mFactor = Mathf.Clamp01(mFactor);
        Sample(mFactor, finished);
        if (finished)
        {
            enabled = false;
            EventDelegate.ExecuteAs(ref current, this, onFinished);
        }
    }

    /// <summary>Applies the value at this point of the tween.</summary>
    public void Sample(float factor, bool isFinished)
    {
        OnUpdate(Mathf.Clamp01(factor), isFinished);
    }

    protected abstract void OnUpdate(float factor, bool isFinished);

    /// <summary>The object's tween of type T (added when missing), playing forward from the start over duration.</summary>
    protected static T Begin<T>(GameObject go, float duration) where T : UITweener
    {
        T comp = go.GetComponent<T>();
        if (comp == null)
        {
            comp = go.AddComponent<T>();
        }
        comp.duration = duration;
        comp.mFactor = 0f;
        comp.mForward = true;
        comp.enabled = true;
        return comp;
    }
}

/// <summary>Tweens the object's local scale.</summary>
public class TweenScale : UITweener
{
    public Vector3 from = Vector3.one;
    public Vector3 to = Vector3.one;

    public Vector3 value
    {
        get { return transform.localScale; }
        set { transform.localScale = value; }
    }

    protected override void OnUpdate(float factor, bool isFinished)
    {
        value = from + (to - from) * factor;
    }

    /// <summary>Scales the object from its current scale to this one over duration seconds.</summary>
    public static TweenScale Begin(GameObject go, float duration, Vector3 scale)
    {
        TweenScale comp = Begin<TweenScale>(go, duration);
        comp.from = comp.value;
        comp.to = scale;
        if (duration <= 0f)
        {
            comp.Sample(1f, true);
            comp.enabled = false;
        }
        return comp;
    }
}
