using UnityEngine;

/// <summary>
/// A show/hide effect on a window's object. The window calls OnCreate once, OnShow when shown and
/// OnHide when hidden; the show or hide is over when mCurPlayingExcludeEffect is back to None.
/// </summary>
public abstract class UIEffectPlayer : MonoBehaviour
{
    public UIWindow pUIWindow;

    public PlayingExcludeEffectType mCurPlayingExcludeEffect = PlayingExcludeEffectType.None;

    public virtual void OnCreate()
    {
    }

    public virtual void OnShow()
    {
    }

    public virtual void OnHide()
    {
    }

    /// <summary>
    /// Stops the effect where it is.
    /// </summary>
    public virtual void ResetWidget()
    {
        mCurPlayingExcludeEffect = PlayingExcludeEffectType.None;
    }
}
