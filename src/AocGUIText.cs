using UnityEngine;

/// <summary>
/// A text input field drawn with the immediate-mode GUI over its widget: Setting places it at the
/// widget's screen rectangle, each GUI pass edits mContent while it is set and enabled, and
/// Release removes it until the next Setting.
/// </summary>
public class AocGUIText : MonoBehaviour
{
    /// <summary>
    /// The text typed so far.
    /// </summary>
    public string mContent = string.Empty;

    private Rect mRect;

    private bool mSet;

    /// <summary>
    /// Places the field over the widget where it is now.
    /// </summary>
    public void Setting()
    {
        mRect = UIToolkits.GetUIObjectScreenRect(transform);
        mSet = true;
    }

    /// <summary>
    /// Removes the field until the next Setting.
    /// </summary>
    public void Release()
    {
        mSet = false;
    }

    /// <summary>
    /// Closes the on-screen keyboard; with none open (a desktop player) there is nothing to close.
    /// </summary>
    public void HideKeyboard()
    {
    }

    /// <summary>
    /// The screen area of the on-screen keyboard; empty while none is open (a desktop player has
    /// none).
    /// </summary>
    public Rect GetKeyboardRect()
    {
        return new Rect();
    }

    private void OnGUI()
    {
        if (mSet)
        {
            mContent = GUI.TextField(mRect, mContent ?? string.Empty);
        }
    }
}
