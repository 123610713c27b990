using System;
using UnityEngine;

/// <summary>
/// A tween run from the frame loop: over duration seconds its factor goes from 0 to 1 (or back
/// when played backwards), repeating or ping-ponging as style says, and Sample applies it.
/// CallWhenFinished runs once when a Once tween ends.
/// </summary>
public abstract class AocUITweener : UITweener
{
    public Style style = Style.Once;

    /// <summary>
    /// Seconds from start to end.
    /// </summary>
    public float duration = 1f;

    public Action CallWhenFinished;

    private float mFactor;

    private bool mForward = true;

    private bool mPlaying;

    protected virtual void Start()
    {
        if (!mPlaying)
        {
            Play(true);
        }
    }

    /// <summary>
    /// Plays toward the end (forward) or back toward the start.
    /// </summary>
    public void Play(bool forward)
    {
        mForward = forward;
        mPlaying = true;
        enabled = true;
    }

    /// <summary>
    /// Puts the tween back at its start, stopped.
    /// </summary>
    public void Reset()
    {
        mFactor = mForward ? 0f : 1f;
        mPlaying = false;
        Sample(mFactor);
    }

    protected virtual void Update()
    {
        if (!mPlaying)
        {
            return;
        }
        float step = duration > 0f ? Time.deltaTime / duration : 1f;
        mFactor += mForward ? step : -step;
        bool finished = false;
        if (style == Style.Once)
        {
            if (mFactor >= 1f || mFactor <= 0f)
            {
                mFactor = Mathf.Clamp01(mFactor);
                finished = true;
            }
        }
        else if (style == Style.Loop)
        {
            if (mFactor > 1f)
            {
                mFactor -= 1f;
            }
            else if (mFactor < 0f)
            {
                mFactor += 1f;
            }
        }
        else
        {
            if (mFactor > 1f)
            {
                mFactor = 2f - mFactor;
                mForward = !mForward;
            }
            else if (mFactor < 0f)
            {
                mFactor = -mFactor;
                mForward = !mForward;
            }
        }
        Sample(mFactor);
        if (finished)
        {
            mPlaying = false;
            if (CallWhenFinished != null)
            {
                CallWhenFinished();
            }
        }
    }

    /// <summary>
    /// Applies the tween at factor (0 start, 1 end).
    /// </summary>
    protected abstract void Sample(float factor);
}
