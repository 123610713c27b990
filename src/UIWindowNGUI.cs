using System;
using UnityEngine;

/// <summary>
/// A window made of NGUI widgets: looks its widgets up by child name under its object and hooks
/// their clicks.
/// </summary>
public class UIWindowNGUI : UIWindow
{
    public UIWindowNGUI()
    {
    }

    /// <summary>
    /// The component T on the child called name, searched at any depth under the window's object.
    /// </summary>
    public T GetChildComponent<T>(string name) where T : Component
    {
        return UIToolkits.GetChildComponent<T>(mUIObject.transform, name);
    }

    protected T FindChild<T>(Transform parent, string name) where T : Component
    {
        return UIToolkits.GetChildComponent<T>(parent, name);
    }

    /// <summary>
    /// Calls handler when the child called name is clicked.
    /// </summary>
    public UIMouseClick AddChildComponentMouseClick(string name, EventHandler<UIMouseClick.ClickArgs> handler)
    {
        return UIToolkits.AddChildComponentMouseClick(UIToolkits.FindChild(mUIObject.transform, name).gameObject, handler);
    }

    protected void Enable(Component widget, bool enable)
    {
        UI_Extensions.Enable(widget, enable);
    }

    protected UIMouseClick MouseClick(Component widget, EventHandler<UIMouseClick.ClickArgs> handler)
    {
        return UI_Extensions.MouseClick(widget, handler);
    }

    protected void LocalPositionY(Component c, float y)
    {
        UI_Extensions.LocalPositionY(c, y);
    }

    protected void LocalPositionZ(Component c, float z)
    {
        UI_Extensions.LocalPositionZ(c, z);
    }

    /// <summary>
    /// The window's screen rectangle (pixels, y down).
    /// </summary>
    public Rect GetRect()
    {
        return UIToolkits.GetUIObjectScreenRect(mUIObject.transform);
    }
}
