using UnityEngine;

/// <summary>
/// Fades the widgets on and under the object from from to to.
/// </summary>
public class AocTweenAlpha : AocUITweener
{
    public float from = 1f;

    public float to = 1f;

    /// <summary>
    /// The current alpha; setting it applies it at once.
    /// </summary>
    public float alpha
    {
        get
        {
            UIWidget w = GetComponent<UIWidget>();
            return w != null ? w.alpha : 1f;
        }
        set
        {
            UI_Extensions.Alpha(transform, value);
        }
    }

    protected override void Sample(float factor)
    {
        alpha = Mathf.Lerp(from, to, factor);
    }

    /// <summary>
    /// Back to full alpha, stopped.
    /// </summary>
    public void ResetWidget()
    {
        Reset();
        alpha = 1f;
    }
}
