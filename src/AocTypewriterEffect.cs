using System;
using UnityEngine;

/// <summary>
/// Types a text into the label on its object, charsPerSecond characters a second, then calls the
/// finish callback.
/// </summary>
public class AocTypewriterEffect : MonoBehaviour
{
    public int charsPerSecond = 40;

    private UILabel mLabel;

    private string mText = string.Empty;

    private float mShown;

    private Action mFinished;

    private bool mPlaying;

    /// <summary>
    /// Starts typing text from the first character; finished runs when it is all shown.
    /// </summary>
    public void Play(string text, Action finished)
    {
        mLabel = GetComponent<UILabel>();
        mText = text ?? string.Empty;
        mFinished = finished;
        mShown = 0f;
        mPlaying = true;
        mLabel.text = string.Empty;
    }

    /// <summary>
    /// Shows the whole text at once and finishes.
    /// </summary>
    public void ImmediatelyCompleteAnime()
    {
        if (!mPlaying)
        {
            return;
        }
        mShown = mText.Length;
        Finish();
    }

    private void Update()
    {
        if (!mPlaying)
        {
            return;
        }
        mShown += charsPerSecond * Time.deltaTime;
        if (mShown >= mText.Length)
        {
            Finish();
        }
        else
        {
            mLabel.text = mText.Substring(0, (int)mShown);
        }
    }

    private void Finish()
    {
        mPlaying = false;
        mLabel.text = mText;
        if (mFinished != null)
        {
            mFinished();
        }
    }
}
