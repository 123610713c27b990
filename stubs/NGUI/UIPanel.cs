// Stand-in for the NGUI toolkit: UIPanel, the root that draws and clips the widgets below it.
using UnityEngine;

/// <summary>
/// Gathers the widgets below it. clipRange is the visible area in the panel's local space:
/// centre (x, y) and size (z, w); a size of 0 on an axis does not clip that axis.
/// </summary>
public class UIPanel : MonoBehaviour
{
    private Vector4 mClipRange = Vector4.zero;

    public Vector4 clipRange
    {
        get { return mClipRange; }
        set { mClipRange = value; }
    }

    /// <summary>
    /// Moves target (below this panel) the least distance that brings its widgets inside the
    /// clip area; content larger than the area keeps its edges at or beyond the area's. True if
    /// it moved.
    /// </summary>
    public bool ConstrainTargetToBounds(Transform target, bool immediate)
    {
        Vector2 min;
        Vector2 max;
        if (!UIWidget.CalculateRelativeBounds(transform, target, out min, out max)) return false;

        Vector3 offset = Vector3.zero;
        if (mClipRange.z > 0f) offset.x = Constrain(min.x, max.x, mClipRange.x, mClipRange.z);
        if (mClipRange.w > 0f) offset.y = Constrain(min.y, max.y, mClipRange.y, mClipRange.w);
        if (offset.x == 0f && offset.y == 0f) return false;

        target.localPosition = target.localPosition + offset;
        return true;
    }

    /// <summary>
    /// The nearest panel at or above trans, or null.
    /// </summary>
    internal static UIPanel Find(Transform trans)
    {
        return trans == null ? null : trans.gameObject.GetComponentInParent<UIPanel>();
    }

    private static float Constrain(float contentMin, float contentMax, float center, float size)
    {
        float areaMin = center - size * 0.5f;
        float areaMax = center + size * 0.5f;
        float overflow = (contentMax - contentMin) - size;
        if (overflow > 0f)
        {
            areaMin -= overflow;
            areaMax += overflow;
        }
        float offset = 0f;
        if (contentMin < areaMin) offset += areaMin - contentMin;
        if (contentMax > areaMax) offset -= contentMax - areaMax;
        return offset;
    }
}
