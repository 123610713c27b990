// Stand-in for the NGUI toolkit: UIWidget, the base of every drawn element (colour, alpha, pivot, size).
using UnityEngine;

/// <summary>
/// Base of the toolkit's drawn elements. It holds the colour (with its alpha) and the pivot; its
/// size in local units is relativeSize times the transform's scale.
/// </summary>
public abstract class UIWidget : MonoBehaviour
{
    public enum Pivot
    {
        TopLeft,
        Top,
        TopRight,
        Left,
        Center,
        Right,
        BottomLeft,
        Bottom,
        BottomRight,
    }

    private Color mColor = Color.white;
    private Pivot mPivot = Pivot.Center;

    public Color color
    {
        get { return mColor; }
        set { mColor = value; }
    }

    /// <summary>
    /// The colour's alpha.
    /// </summary>
    public float alpha
    {
        get { return mColor.a; }
        set
        {
            Color c = mColor;
            c.a = value;
            color = c;
        }
    }

    public Pivot pivot
    {
        get { return mPivot; }
        set { mPivot = value; }
    }

    /// <summary>
    /// Where the pivot sits, as a fraction of the size: (0,0) top-left, (-0.5,0.5) centre,
    /// (-1,1) bottom-right.
    /// </summary>
    public Vector2 pivotOffset
    {
        get
        {
            Vector2 v = Vector2.zero;
            if (mPivot == Pivot.Top || mPivot == Pivot.Center || mPivot == Pivot.Bottom) v.x = -0.5f;
            else if (mPivot == Pivot.TopRight || mPivot == Pivot.Right || mPivot == Pivot.BottomRight) v.x = -1f;
            if (mPivot == Pivot.Left || mPivot == Pivot.Center || mPivot == Pivot.Right) v.y = 0.5f;
            else if (mPivot == Pivot.BottomLeft || mPivot == Pivot.Bottom || mPivot == Pivot.BottomRight) v.y = 1f;
            return v;
        }
    }

    /// <summary>
    /// Size before the transform's scale; sprites and textures are sized by their scale alone.
    /// </summary>
    public virtual Vector2 relativeSize
    {
        get { return Vector2.one; }
    }

    /// <summary>
    /// Rounds the position and the scale to whole pixels.
    /// </summary>
    public virtual void MakePixelPerfect()
    {
        Vector3 pos = transform.localPosition;
        pos.x = Mathf.RoundToInt(pos.x);
        pos.y = Mathf.RoundToInt(pos.y);
        pos.z = Mathf.RoundToInt(pos.z);
        transform.localPosition = pos;

        Vector3 scale = transform.localScale;
        transform.localScale = new Vector3(Mathf.RoundToInt(scale.x), Mathf.RoundToInt(scale.y), 1f);
    }

    /// <summary>
    /// The rectangle covering every widget under content (content included), in the local space of
    /// relativeTo, which must be content or one of its parents. False, with an empty rectangle at the
    /// origin, when there is no widget.
    /// </summary>
    internal static bool CalculateRelativeBounds(Transform relativeTo, Transform content, out Vector2 min, out Vector2 max)
    {
        min = Vector2.zero;
        max = Vector2.zero;
        bool found = false;
        foreach (UIWidget w in content.GetComponentsInChildren<UIWidget>())
        {
            Vector2 size = w.relativeSize;
            Vector2 offset = w.pivotOffset;
            float x0 = offset.x * size.x;
            float y1 = offset.y * size.y;
            float[] xs = { x0, x0 + size.x };
            float[] ys = { y1 - size.y, y1 };
            foreach (float cx in xs)
            {
                foreach (float cy in ys)
                {
                    Vector2 p;
                    if (!ToSpace(w.transform, relativeTo, new Vector2(cx, cy), out p)) continue;
                    if (!found)
                    {
                        min = p;
                        max = p;
                        found = true;
                    }
                    else
                    {
                        min = new Vector2(Mathf.Min(min.x, p.x), Mathf.Min(min.y, p.y));
                        max = new Vector2(Mathf.Max(max.x, p.x), Mathf.Max(max.y, p.y));
                    }
                }
            }
        }
        return found;
    }

    /// <summary>
    /// Carries a point from the local space of from up to the local space of its parent to.
    /// </summary>
    private static bool ToSpace(Transform from, Transform to, Vector2 point, out Vector2 result)
    {
        Transform t = from;
        while (t != null && t != to)
        {
            Vector3 lp = t.localPosition;
            Vector3 ls = t.localScale;
            point = new Vector2(lp.x + ls.x * point.x, lp.y + ls.y * point.y);
            t = t.parent;
        }
        result = point;
        return t != null;
    }
}
