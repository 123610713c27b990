using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Base of the game's windows. A window shown with ShowDialogWindow or ShowAsChildWindow goes on
/// a stack: GoBack hides the top one, and a child shown with hideParent hides its parent until it
/// is hidden itself. A window marked DeleteAfterHideInSmallMemMode drops its object after hiding
/// when the settings ask for small memory; the manager then hands out a fresh window.
/// </summary>
public class UIGameWindow : UIWindowNGUI
{
    private static readonly List<UIGameWindow> mShownStack = new List<UIGameWindow>();

    private bool mHideParent;

    public bool DeleteAfterHideInSmallMemMode { get; set; }

    /// <summary>
    /// The window this one was shown as a child of, or null.
    /// </summary>
    public UIGameWindow Parent { get; private set; }

    public UIGameWindow()
    {
    }

    /// <summary>
    /// The most recently shown dialog or child window still showing, or null. Windows whose
    /// object went with their scene leave the stack.
    /// </summary>
    public static UIGameWindow LastShowWindow
    {
        get
        {
            mShownStack.RemoveAll(w => w.mUIObject == null);
            return mShownStack.Count > 0 ? mShownStack[mShownStack.Count - 1] : null;
        }
    }

    /// <summary>
    /// Hides the top dialog or child window; false when there was none.
    /// </summary>
    public static bool GoBack()
    {
        UIGameWindow top = LastShowWindow;
        if (top == null)
        {
            return false;
        }
        top.HideWindow();
        mShownStack.Remove(top);
        return true;
    }

    /// <summary>
    /// Shows the window on its own, as one of the main pages.
    /// </summary>
    public void ShowDialogWindow()
    {
        Parent = null;
        mHideParent = false;
        mUIFlag |= CloseWindowType.Main_Page;
        ShowOnStack();
    }

    public void ShowAsChildWindow()
    {
        ShowAsChildWindow(false, LastShowWindow);
    }

    public void ShowAsChildWindow(bool hideParent)
    {
        ShowAsChildWindow(hideParent, LastShowWindow);
    }

    /// <summary>
    /// Shows the window over parent; with hideParent the parent is out of sight until this one
    /// hides, and comes back as it was, the parts that it had hidden still hidden, unless it was
    /// closed meanwhile (the main menu closes the page under a child). The parent stays
    /// shown meanwhile (no OnHide, and no OnShow when it comes back), so what the child hands back
    /// to it (UI_SendConvoy's load) is kept.
    /// </summary>
    public void ShowAsChildWindow(bool hideParent, UIGameWindow parent)
    {
        Parent = parent == this ? null : parent;
        mHideParent = hideParent && Parent != null;
        ShowOnStack();
        if (mHideParent)
        {
            Parent.mUIObject.SetActive(false);
        }
    }

    /// <summary>
    /// A window already shown takes the data set since (a message box its new text): OnShow and
    /// UpdateUIData run again.
    /// </summary>
    private void ShowOnStack()
    {
        mShownStack.Remove(this);
        mShownStack.Add(this);
        if (IsVisible)
        {
            OnShow();
            UpdateUIData();
        }
        ShowWindow();
    }

    /// <summary>
    /// Moves the window to the top of the stack, in front of the other windows.
    /// </summary>
    public void SetTopWindow()
    {
        if (mShownStack.Remove(this))
        {
            mShownStack.Add(this);
        }
        UIToolkits.ChangePositionZ(mUIObject.transform, -10 * mShownStack.Count);
    }

    /// <summary>
    /// Called by UIWindowManager.UpdateUIData on each visible window when the game's data changed.
    /// </summary>
    public virtual void UpdateUIData()
    {
    }

    /// <summary>
    /// Called when the language changed, to set the window's texts again.
    /// </summary>
    public virtual void UpdateLanguage()
    {
    }

    protected override void DoHideWindow()
    {
        base.DoHideWindow();
        mShownStack.Remove(this);
        mUIFlag &= ~CloseWindowType.Main_Page;
        if (mHideParent)
        {
            mHideParent = false;
            if (Parent.IsVisible)
            {
                Parent.mUIObject.SetActive(true);
            }
        }
        if (DeleteAfterHideInSmallMemMode && AOCSettings.Singleton != null && AOCSettings.Singleton.IsSmallMemoryMode)
        {
            UIWindowManager.Singleton.DestroyPrefab(this);
        }
    }
}
