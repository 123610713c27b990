using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Shorthands the windows call on widgets, transforms and game objects.
/// </summary>
public static class UI_Extensions
{
    /// <summary>
    /// Sets the text of the label, or of the label under a button (a number shows as its
    /// digits).
    /// </summary>
    public static void Text(this Component widget, object text)
    {
        FindLabel(widget).text = text.ToString();
    }

    private static UILabel FindLabel(Component widget)
    {
        UILabel label = widget as UILabel;
        if (label == null)
        {
            label = widget.GetComponentInChildren<UILabel>();
        }
        return label != null ? label : widget.GetComponent<UILabel>();
    }

    /// <summary>
    /// Shows or hides the widget's object and everything under it.
    /// </summary>
    public static void Visible(this Component widget, bool visible)
    {
        widget.gameObject.SetActiveRecursively(visible);
    }

    /// <summary>
    /// Enables or disables the widget and its collider, so a disabled button takes no clicks.
    /// </summary>
    public static void Enable(this Component widget, bool enable)
    {
        Behaviour behaviour = widget as Behaviour;
        if (behaviour != null)
        {
            behaviour.enabled = enable;
        }
        BoxCollider box = widget.GetComponent<BoxCollider>();
        if (box != null)
        {
            box.enabled = enable;
        }
    }

    public static UIMouseClick MouseClick(this Component widget, EventHandler<UIMouseClick.ClickArgs> handler)
    {
        return UIToolkits.AddChildComponentMouseClick(widget.gameObject, handler);
    }

    public static UITouchClick TouchClick(this Component widget, EventHandler<UITouchClick.ClickArgs> handler)
    {
        return UIToolkits.AddChildComponentMouseTouch(widget.gameObject, handler);
    }

    public static void LocalPositionX(this Component c, float x)
    {
        UIToolkits.ChangePositionX(c.transform, x);
    }

    public static void LocalPositionY(this Component c, float y)
    {
        UIToolkits.ChangePositionY(c.transform, y);
    }

    public static void LocalPositionY(this GameObject obj, float y)
    {
        UIToolkits.ChangePositionY(obj.transform, y);
    }

    public static void LocalPositionZ(this Component c, float z)
    {
        UIToolkits.ChangePositionZ(c.transform, z);
    }

    public static void LocalScaleX(this Transform t, float x)
    {
        Vector3 s = t.localScale;
        s.x = x;
        t.localScale = s;
    }

    public static void LocalScaleY(this Transform t, float y)
    {
        Vector3 s = t.localScale;
        s.y = y;
        t.localScale = s;
    }

    public static void LocalScaleZ(this Transform t, float z)
    {
        Vector3 s = t.localScale;
        s.z = z;
        t.localScale = s;
    }

    /// <summary>
    /// The component T on the child called name, at any depth under parent.
    /// </summary>
    public static T FindChild<T>(this Transform parent, string name) where T : Component
    {
        return UIToolkits.GetChildComponent<T>(parent, name);
    }

    public static T FindChildRecursively<T>(this Transform parent, string name) where T : Component
    {
        return UIToolkits.GetChildComponent<T>(parent, name);
    }

    public static int GetChildCount(this Transform t)
    {
        return t.childCount;
    }

    public static void SetLayerRecursively(this GameObject obj, int layer)
    {
        obj.layer = layer;
        foreach (Transform child in obj.transform)
        {
            SetLayerRecursively(child.gameObject, layer);
        }
    }

    public static void SetTexture(this UITexture widget, Texture texture)
    {
        widget.mainTexture = texture;
    }

    /// <summary>
    /// How many of the values match.
    /// </summary>
    public static int Count<T>(IEnumerable<T> values, Func<T, bool> match)
    {
        int count = 0;
        foreach (T v in values)
        {
            if (match(v))
            {
                count++;
            }
        }
        return count;
    }

    /// <summary>
    /// Sets the alpha of every widget on and under the object.
    /// </summary>
    public static void Alpha(this Component c, float alpha)
    {
        foreach (UIWidget w in c.GetComponentsInChildren<UIWidget>())
        {
            w.alpha = alpha;
        }
    }

    /// <summary>
    /// Width of the widget in pixels (its size times its scale).
    /// </summary>
    public static float Width(this UIWidget widget)
    {
        return widget.relativeSize.x * widget.transform.localScale.x;
    }

    public static float Height(this UIWidget widget)
    {
        return widget.relativeSize.y * widget.transform.localScale.y;
    }

    /// <summary>
    /// Moves the widget so its left edge is at x.
    /// </summary>
    public static void Left(this UIWidget widget, float x)
    {
        LocalPositionX(widget, x - widget.pivotOffset.x * Width(widget));
    }

    /// <summary>
    /// The x of the widget's right edge.
    /// </summary>
    public static float Right(this UIWidget widget)
    {
        return widget.transform.localPosition.x + (widget.pivotOffset.x + 1f) * Width(widget);
    }

    /// <summary>
    /// The y of the widget's top edge.
    /// </summary>
    public static float Top(this UIWidget widget)
    {
        return widget.transform.localPosition.y + widget.pivotOffset.y * Height(widget);
    }

    /// <summary>
    /// Moves the widget so its top edge is at y.
    /// </summary>
    public static void Top(this UIWidget widget, float y)
    {
        LocalPositionY(widget, y - widget.pivotOffset.y * Height(widget));
    }

    /// <summary>
    /// Makes the button pulse in alpha (true) or stop.
    /// </summary>
    public static void Flash(this UIImageButton button, bool flash)
    {
        AocTweenAlpha tween = button.gameObject.GetComponent<AocTweenAlpha>();
        if (flash)
        {
            if (tween == null)
            {
                tween = button.gameObject.AddComponent<AocTweenAlpha>();
            }
            tween.from = 1f;
            tween.to = 0.3f;
            tween.duration = 0.5f;
            tween.style = UITweener.Style.PingPong;
            tween.Play(true);
        }
        else if (tween != null)
        {
            tween.ResetWidget();
        }
    }

    /// <summary>
    /// The number of steps past the first (numberOfSteps - 1).
    /// </summary>
    public static int MaxSteps(this UISlider slider)
    {
        return slider.numberOfSteps - 1;
    }

    public static void MaxSteps(this UISlider slider, int max)
    {
        int value = Value(slider);
        slider.numberOfSteps = max + 1;
        Value(slider, Math.Min(value, max));
    }

    /// <summary>
    /// The slider's step (0 … MaxSteps).
    /// </summary>
    public static int Value(this UISlider slider)
    {
        int max = MaxSteps(slider);
        return max > 0 ? Mathf.RoundToInt(slider.sliderValue * max) : 0;
    }

    public static void Value(this UISlider slider, int value)
    {
        int max = MaxSteps(slider);
        slider.sliderValue = max > 0 ? (float)value / max : 0f;
    }

    public static void AddStep(this UISlider slider)
    {
        Value(slider, Value(slider) + 1);
    }

    public static void SubStep(this UISlider slider)
    {
        Value(slider, Value(slider) - 1);
    }

    public static UISliderChange OnChange(this UISlider slider, EventHandler<UISliderChange.ChangeEventArgs> handler)
    {
        return UIToolkits.AddChildSliderChange(slider, handler);
    }
}
