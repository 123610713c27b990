// Stand-in for the NGUI toolkit: UIDraggablePanel, a clipped panel whose content scrolls.
using UnityEngine;

/// <summary>
/// Scrolls the content of the panel on its object: moving a scroll bar moves the content so that
/// the clip area shows the matching part of it (0: left/top end, 1: right/bottom end).
/// </summary>
public class UIDraggablePanel : MonoBehaviour
{
    public UIScrollBar horizontalScrollBar;
    public UIScrollBar verticalScrollBar;

    private UIPanel mPanel;

    private void Start()
    {
        mPanel = GetComponent<UIPanel>();
        if (horizontalScrollBar != null) horizontalScrollBar.onChange += OnHorizontalBar;
        if (verticalScrollBar != null) verticalScrollBar.onChange += OnVerticalBar;
    }

    /// <summary>
    /// The nearest draggable panel at or above trans, or null.
    /// </summary>
    internal static UIDraggablePanel Find(Transform trans)
    {
        return trans == null ? null : trans.gameObject.GetComponentInParent<UIDraggablePanel>();
    }

    private void OnHorizontalBar(UIScrollBar sb)
    {
        SetDragAmount(sb.scrollValue, true, false);
    }

    private void OnVerticalBar(UIScrollBar sb)
    {
        SetDragAmount(sb.scrollValue, false, true);
    }

    /// <summary>
    /// Moves the panel so that its clip area sits at amount of the way along the content, keeping
    /// the content's place on screen, and moves the clip area the opposite way.
    /// </summary>
    private void SetDragAmount(float amount, bool horizontal, bool vertical)
    {
        if (mPanel == null) return;
        Vector2 min;
        Vector2 max;
        if (!UIWidget.CalculateRelativeBounds(transform, transform, out min, out max)) return;
        if (min.x == max.x || min.y == max.y) return;

        Vector4 cr = mPanel.clipRange;
        Vector3 pos = transform.localPosition;
        if (horizontal)
        {
            float hx = cr.z * 0.5f;
            float ox = Mathf.Lerp(min.x + hx, max.x - hx, amount);
            pos.x += cr.x - ox;
            cr.x = ox;
        }
        if (vertical)
        {
            float hy = cr.w * 0.5f;
            float oy = Mathf.Lerp(max.y - hy, min.y + hy, amount);
            pos.y += cr.y - oy;
            cr.y = oy;
        }
        transform.localPosition = pos;
        mPanel.clipRange = cr;
    }
}
