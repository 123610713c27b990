// Stand-in for the NGUI toolkit: UIScrollBar, the bar showing and setting a scroll position.
using UnityEngine;

/// <summary>
/// A scroll position from 0 to 1; each change calls onChange with the bar.
/// </summary>
public class UIScrollBar : MonoBehaviour
{
    public delegate void OnScrollBarChange(UIScrollBar sb);

    public OnScrollBarChange onChange;

    private float mScroll = 0f;

    public float scrollValue
    {
        get { return mScroll; }
        set
        {
            float val = Mathf.Clamp01(value);
            if (mScroll != val)
            {
                mScroll = val;
                if (onChange != null) onChange(this);
            }
        }
    }
}
