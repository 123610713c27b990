using UnityEngine;

/// <summary>
/// A window: the prefab object the manager made for it, and its show/hide cycle. Showing makes the
/// object active and plays the object's UIEffectPlayer if it has one; hiding plays the effect
/// backwards and then deactivates the object. The manager calls OnUpdate and OnGUI each frame
/// while the window is visible.
/// </summary>
public class UIWindow
{
    /// <summary>
    /// The window's object, an instance of its prefab under its anchor; null until the manager
    /// has made it (and again once the manager drops it, see DestroyPrefab).
    /// </summary>
    public GameObject mUIObject;

    /// <summary>
    /// The panel on the window's object; children are looked up under it.
    /// </summary>
    public UIPanel mNGUIPanel;

    /// <summary>
    /// Flag bits: 1, 2, 4 are close groups (see UIWindowManager.CloseWindowsWithFlag), the others
    /// are UIWindowFlag, UIFlagType and CloseWindowType bits.
    /// </summary>
    public long mUIFlag;

    public UIWindowStateEnum uiWindowState = UIWindowStateEnum.Init;

    /// <summary>
    /// Name of the prefab (Resources.Load) the window's object is made from.
    /// </summary>
    public string mPrefabName;

    /// <summary>
    /// The scene anchor the window's object is placed under.
    /// </summary>
    public UIWindowManager.Anchor mAnchor = UIWindowManager.Anchor.Center;

    protected UIEffectPlayer mEffectPlayer;

    public UIWindow()
    {
        mPrefabName = GetType().Name;
    }

    /// <summary>
    /// True from ShowWindow until HideWindow.
    /// </summary>
    public bool IsVisible
    {
        get
        {
            return uiWindowState == UIWindowStateEnum.Showing || uiWindowState == UIWindowStateEnum.Show;
        }
    }

    public bool Visible
    {
        get
        {
            return IsVisible;
        }
        set
        {
            if (value)
            {
                ShowWindow();
            }
            else
            {
                HideWindow();
            }
        }
    }

    /// <summary>
    /// Called by the manager once the window's object exists; finds the effect player.
    /// </summary>
    public virtual void OnCreate()
    {
        UIEffectPlayer player = mUIObject.GetComponent<UIEffectPlayer>();
        if (player != null)
        {
            BindEffectPlayer(player);
        }
    }

    /// <summary>
    /// Makes the effect player on the window's object play this window's show and hide.
    /// </summary>
    public void BindEffectPlayer(UIEffectPlayer player)
    {
        mEffectPlayer = player;
        mEffectPlayer.pUIWindow = this;
        mEffectPlayer.OnCreate();
    }

    public virtual void BeforeShow()
    {
    }

    public virtual void OnShow()
    {
    }

    public virtual void OnShowEffectPlayOver()
    {
    }

    public virtual void OnHide()
    {
    }

    public virtual void OnHideEffectPlayOver()
    {
    }

    /// <summary>
    /// Last step of hiding, after the object is deactivated.
    /// </summary>
    protected virtual void DoHideWindow()
    {
    }

    public virtual void OnDestory()
    {
    }

    public virtual void OnUpdate()
    {
        // The show or hide is over once the effect player, if any, has nothing playing.
        if (mEffectPlayer == null || mEffectPlayer.mCurPlayingExcludeEffect == PlayingExcludeEffectType.None)
        {
            if (uiWindowState == UIWindowStateEnum.Showing)
            {
                uiWindowState = UIWindowStateEnum.Show;
                OnShowEffectPlayOver();
            }
            else if (uiWindowState == UIWindowStateEnum.Hiding)
            {
                FinishHide();
            }
        }
    }

    public virtual void OnGUI()
    {
    }

    public virtual void ResetWidget()
    {
        if (mEffectPlayer != null)
        {
            mEffectPlayer.ResetWidget();
        }
    }

    /// <summary>
    /// Shows a hidden window: OnShow, then UpdateUIData for a game window; OnShowEffectPlayOver
    /// follows in a later frame, once the show effect is over. A shown window stays as it is.
    /// </summary>
    public void ShowWindow()
    {
        if (IsVisible)
        {
            return;
        }
        if (mUIObject == null)
        {
            UIWindowManager.Singleton.CreatePrefab(this);
        }
        BeforeShow();
        mUIObject.SetActiveRecursively(true);
        uiWindowState = UIWindowStateEnum.Showing;
        OnShow();
        if (uiWindowState != UIWindowStateEnum.Showing)
        {
            // OnShow hid the window again.
            return;
        }
        if (this is UIGameWindow)
        {
            ((UIGameWindow)this).UpdateUIData();
        }
        if (mEffectPlayer != null)
        {
            mEffectPlayer.OnShow();
        }
    }

    public void HideWindow()
    {
        if (!IsVisible)
        {
            return;
        }
        uiWindowState = UIWindowStateEnum.Hiding;
        OnHide();
        if (mEffectPlayer != null)
        {
            mEffectPlayer.OnHide();
        }
        if (mEffectPlayer == null || mEffectPlayer.mCurPlayingExcludeEffect == PlayingExcludeEffectType.None)
        {
            FinishHide();
        }
    }

    private void FinishHide()
    {
        if (mUIObject != null)
        {
            mUIObject.SetActiveRecursively(false);
        }
        uiWindowState = UIWindowStateEnum.Hide;
        OnHideEffectPlayOver();
        DoHideWindow();
    }

    /// <summary>
    /// Places the window's top-left corner at a screen point (pixels, y down).
    /// </summary>
    public void SetPosition(Vector2 pos)
    {
        Vector3 p = mUIObject.transform.localPosition;
        p.x = pos.x;
        p.y = -pos.y;
        mUIObject.transform.localPosition = p;
    }

    public void ChangePositionZ(float z)
    {
        UIToolkits.ChangePositionZ(mUIObject.transform, z);
    }
}
