// Stand-in for the NGUI toolkit: UITable, which lays its children out by their measured sizes.
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Places its children in rows of columns (0: one row), downwards. Each column is as wide as its
/// widest child and each row as tall as its tallest, measured from the widgets below each child;
/// a child sits at the left of its column, centred in its row's height.
/// </summary>
public class UITable : MonoBehaviour
{
    public int columns = 0;
    public bool sorted = false;
    public bool hideInactive = true;
    public bool repositionNow = false;
    public bool keepWithinPanel = false;

    private bool mStarted;
    private UIPanel mPanel;

    /// <summary>
    /// The children laid out: active ones only when hideInactive, by name when sorted.
    /// </summary>
    public List<Transform> children
    {
        get
        {
            List<Transform> list = new List<Transform>();
            Transform myTrans = transform;
            for (int i = 0; i < myTrans.childCount; ++i)
            {
                Transform child = myTrans.GetChild(i);
                if (child != null && (!hideInactive || child.gameObject.active)) list.Add(child);
            }
            if (sorted) list.Sort((a, b) => string.Compare(a.name, b.name));
            return list;
        }
    }

    private void Start()
    {
        mStarted = true;
        if (keepWithinPanel) mPanel = UIPanel.Find(transform);
        Reposition();
    }

    private void LateUpdate()
    {
        if (repositionNow)
        {
            repositionNow = false;
            Reposition();
        }
    }

    /// <summary>
    /// Lays the children out now; before Start it is put off until the first frame. With
    /// keepWithinPanel the table is then moved inside its panel's clip area.
    /// </summary>
    public void Reposition()
    {
        if (!mStarted)
        {
            repositionNow = true;
            return;
        }

        List<Transform> list = children;
        if (list.Count > 0) RepositionVariableSize(list);
        if (mPanel != null && UIDraggablePanel.Find(transform) == null) mPanel.ConstrainTargetToBounds(transform, true);
    }

    private void RepositionVariableSize(List<Transform> list)
    {
        int rowCount = columns > 0 ? list.Count / columns + 1 : 1;
        int colCount = columns > 0 ? columns : list.Count;

        // Each child's box in the table's units, then each column's and each row's box; these
        // start as an empty box at the origin, which they always take in.
        Vector2[] childMin = new Vector2[list.Count];
        Vector2[] childMax = new Vector2[list.Count];
        Vector2[] colMin = new Vector2[colCount];
        Vector2[] colMax = new Vector2[colCount];
        Vector2[] rowMin = new Vector2[rowCount];
        Vector2[] rowMax = new Vector2[rowCount];

        int x = 0;
        int y = 0;
        for (int i = 0; i < list.Count; ++i)
        {
            Transform t = list[i];
            Vector2 min;
            Vector2 max;
            UIWidget.CalculateRelativeBounds(t, t, out min, out max);
            Vector3 scale = t.localScale;
            min = new Vector2(min.x * scale.x, min.y * scale.y);
            max = new Vector2(max.x * scale.x, max.y * scale.y);
            childMin[i] = min;
            childMax[i] = max;
            Encapsulate(ref colMin[x], ref colMax[x], min, max);
            Encapsulate(ref rowMin[y], ref rowMax[y], min, max);

            if (++x >= columns && columns > 0)
            {
                x = 0;
                ++y;
            }
        }

        float xOffset = 0f;
        float yOffset = 0f;
        x = 0;
        y = 0;
        for (int i = 0; i < list.Count; ++i)
        {
            Transform t = list[i];
            float childHeight = childMax[i].y - childMin[i].y;
            float rowHeight = rowMax[y].y - rowMin[y].y;

            Vector3 pos = t.localPosition;
            pos.x = xOffset - colMin[x].x;
            pos.y = -yOffset - childMax[i].y + (childHeight - rowHeight) * 0.5f;
            t.localPosition = pos;

            xOffset += colMax[x].x - colMin[x].x;

            if (++x >= columns && columns > 0)
            {
                x = 0;
                ++y;
                xOffset = 0f;
                yOffset += rowHeight;
            }
        }
    }

    private static void Encapsulate(ref Vector2 min, ref Vector2 max, Vector2 addMin, Vector2 addMax)
    {
        min = new Vector2(Mathf.Min(min.x, addMin.x), Mathf.Min(min.y, addMin.y));
        max = new Vector2(Mathf.Max(max.x, addMax.x), Mathf.Max(max.y, addMax.y));
    }
}
