using UnityEngine;

/// <summary>
/// A show/hide effect on a window's object. The window calls OnCreate once, OnShow when shown and
/// OnHide when hidden; the show or hide is over when mCurPlayingExcludeEffect is back to None.
/// </summary>
public abstract class UIEffectPlayer : MonoBehaviour
{
    public UIWindow pUIWindow;

    public PlayingExcludeEffectType mCurPlayingExcludeEffect = PlayingExcludeEffectType.None;

    /// <summary>
    /// An effect player added to a window's object after the window was made binds to that window
    /// here; one that the object held from the start is bound by UIWindow.OnCreate.
    /// </summary>
    private void Awake()
    {
        UIWindow window = UIWindowManager.Singleton.GetUIWindow(gameObject);
        if (window != null)
        {
            window.BindEffectPlayer(this);
        }
    }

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
