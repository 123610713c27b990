using System;
using UnityEngine;

/// <summary>
/// Helpers for finding widgets under a window's objects, hooking their events and placing them.
/// </summary>
public static class UIToolkits
{
    /// <summary>
    /// The child called name at any depth under parent (breadth first), or, if none exists,
    /// whatever parent.Find returns for it.
    /// </summary>
    public static Transform FindChild(Transform parent, string name)
    {
        Transform found = FindExistingChild(parent, name);
        return found != null ? found : parent.Find(name);
    }

    /// <summary>
    /// The existing child called name at any depth under parent (breadth first), or null.
    /// </summary>
    public static Transform FindExistingChild(Transform parent, string name)
    {
        for (int i = 0; i < parent.childCount; i++)
        {
            if (parent.GetChild(i).name == name)
            {
                return parent.GetChild(i);
            }
        }
        for (int i = 0; i < parent.childCount; i++)
        {
            Transform found = FindExistingChild(parent.GetChild(i), name);
            if (found != null)
            {
                return found;
            }
        }
        return null;
    }

    public static T GetChildComponent<T>(this Transform parent, string name) where T : Component
    {
        return FindChild(parent, name).GetComponent<T>();
    }

    /// <summary>
    /// The first T on parent or any object under it.
    /// </summary>
    public static T FindComponentInAllChild<T>(Transform parent) where T : Component
    {
        T comp = parent.GetComponent<T>();
        if (comp != null)
        {
            return comp;
        }
        for (int i = 0; i < parent.childCount; i++)
        {
            comp = FindComponentInAllChild<T>(parent.GetChild(i));
            if (comp != null)
            {
                return comp;
            }
        }
        return null;
    }

    public static T FindComponentInAllChild<T>(Transform parent, string name) where T : Component
    {
        return GetChildComponent<T>(parent, name);
    }

    /// <summary>
    /// The widget itself, for calling the UI_Extensions helpers on it.
    /// </summary>
    public static T UI_Extensions<T>(this T widget) where T : Component
    {
        return widget;
    }

    private static T GetOrAdd<T>(GameObject obj) where T : Component
    {
        T comp = obj.GetComponent<T>();
        return comp != null ? comp : obj.AddComponent<T>();
    }

    public static UIMouseClick AddChildComponentMouseClick(this GameObject obj, EventHandler<UIMouseClick.ClickArgs> handler)
    {
        UIMouseClick click = GetOrAdd<UIMouseClick>(obj);
        click.Click += handler;
        return click;
    }

    public static UIMouseHover AddChildComponentMouseHover(this GameObject obj, EventHandler<UIMouseHover.HoverArgs> handler)
    {
        UIMouseHover hover = GetOrAdd<UIMouseHover>(obj);
        hover.Hover += handler;
        return hover;
    }

    public static UIMousePress AddChildComponentMousePress(this GameObject obj, EventHandler<UIMousePress.ClickArgs> handler)
    {
        UIMousePress press = GetOrAdd<UIMousePress>(obj);
        press.Press += handler;
        return press;
    }

    public static UITouchClick AddChildComponentMouseTouch(this GameObject obj, EventHandler<UITouchClick.ClickArgs> handler)
    {
        UITouchClick touch = GetOrAdd<UITouchClick>(obj);
        touch.Click += handler;
        return touch;
    }

    public static UITouchClick AddChildComponentTouchClick(this GameObject obj, EventHandler<UITouchClick.ClickArgs> handler)
    {
        return AddChildComponentMouseTouch(obj, handler);
    }

    /// <summary>
    /// Calls handler when the checkbox on obj is checked or unchecked.
    /// </summary>
    public static UICheckboxActivate AddChildComponentActivate(this GameObject obj, EventHandler<UICheckboxActivate.ActivateArgs> handler)
    {
        UICheckboxActivate activate = GetOrAdd<UICheckboxActivate>(obj);
        UICheckbox box = obj.GetComponent<UICheckbox>();
        box.eventReceiver = obj;
        box.functionName = "OnActivate";
        activate.OnChange += handler;
        return activate;
    }

    /// <summary>
    /// Calls handler when the slider's value changes.
    /// </summary>
    public static UISliderChange AddChildSliderChange(UISlider slider, EventHandler<UISliderChange.ChangeEventArgs> handler)
    {
        UISliderChange change = GetOrAdd<UISliderChange>(slider.gameObject);
        slider.eventReceiver = slider.gameObject;
        slider.functionName = "OnSliderChange";
        change.OnChange += handler;
        return change;
    }

    public static void ChangePositionX(this Transform t, float x)
    {
        Vector3 p = t.localPosition;
        p.x = x;
        t.localPosition = p;
    }

    public static void ChangePositionY(this Transform t, float y)
    {
        Vector3 p = t.localPosition;
        p.y = y;
        t.localPosition = p;
    }

    public static void ChangePositionZ(this Transform t, float z)
    {
        Vector3 p = t.localPosition;
        p.z = z;
        t.localPosition = p;
    }

    public static void ChangePositionZ(UIWindow window, float z)
    {
        ChangePositionZ(window.mUIObject.transform, z);
    }

    /// <summary>
    /// The object's position in screen pixels (y down, from the top-left corner), taking the UI
    /// as one pixel per unit around the screen centre.
    /// </summary>
    public static Vector3 GetUIObjectScreenPos(Transform t)
    {
        Vector3 pos = Vector3.zero;
        for (Transform p = t; p != null; p = p.parent)
        {
            if (p.parent != null)
            {
                pos = Vector3.Scale(pos, p.localScale);
            }
            pos += p.localPosition;
        }
        return new Vector3(Screen.width / 2f + pos.x, Screen.height / 2f - pos.y, pos.z);
    }

    /// <summary>
    /// The screen rectangle (pixels, y down) covering the widgets on and under the object; a
    /// widget covers its size (relativeSize times scale) placed by its pivot.
    /// </summary>
    public static Rect GetUIObjectScreenRect(Transform t)
    {
        Vector3 pos = GetUIObjectScreenPos(t);
        UIWidget[] widgets = t.GetComponentsInChildren<UIWidget>();
        if (widgets.Length == 0)
        {
            return new Rect(pos.x, pos.y, 0, 0);
        }
        float xMin = float.MaxValue, yMin = float.MaxValue, xMax = float.MinValue, yMax = float.MinValue;
        foreach (UIWidget w in widgets)
        {
            Vector3 c = GetUIObjectScreenPos(w.transform);
            float width = global::UI_Extensions.Width(w);
            float height = global::UI_Extensions.Height(w);
            float left = c.x + w.pivotOffset.x * width;
            float top = c.y - w.pivotOffset.y * height;
            xMin = Mathf.Min(xMin, left);
            xMax = Mathf.Max(xMax, left + width);
            yMin = Mathf.Min(yMin, top);
            yMax = Mathf.Max(yMax, top + height);
        }
        return new Rect(xMin, yMin, xMax - xMin, yMax - yMin);
    }

    /// <summary>
    /// Puts the object and everything under it on the layer.
    /// </summary>
    public static void SetUILayer(this GameObject obj, GameLayer layer)
    {
        obj.layer = (int)layer;
        foreach (Transform child in obj.transform)
        {
            SetUILayer(child.gameObject, layer);
        }
    }
}
