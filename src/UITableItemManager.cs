using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A list of rows cloned from a template row under a UITable or UIGrid. The template itself is the
/// first row; setting Count clones the rows it lacks and shows the first Count rows, hiding the
/// others (a Count of 0 hides the template).
/// </summary>
public class UITableItemManager<T> : IEnumerable<T>, UITableItem.IUITableItemOwner where T : UITableItem, new()
{
    private readonly List<T> mItems = new List<T>();

    private int mCount;

    private Transform mTemplate;

    private T mTemplateItem;

    private T mLastSelectedItem;

    /// <summary>
    /// Raised when a click selects another row.
    /// </summary>
    public event EventHandler<UITableItemChangeArgs> OnItemChange;

    /// <summary>
    /// Takes the template row (a child of the table or grid) as the first row.
    /// </summary>
    public void Init(Transform template)
    {
        mTemplate = template;
        mTemplateItem = new T();
        mTemplateItem.Owner = this;
        mTemplateItem.OnCreate(template);
        mItems.Clear();
        mItems.Add(mTemplateItem);
        mCount = 1;
    }

    public T this[int index]
    {
        get
        {
            return mItems[index];
        }
    }

    public int Count
    {
        get
        {
            return mCount;
        }
        set
        {
            while (mItems.Count < value)
            {
                GameObject obj = (GameObject)UnityEngine.Object.Instantiate(mTemplate.gameObject);
                obj.name = mTemplate.name + mItems.Count.ToString("D3");
                obj.transform.parent = mTemplate.parent;
                obj.transform.localPosition = mTemplate.localPosition;
                obj.transform.localScale = mTemplate.localScale;
                T item = new T();
                item.Owner = this;
                item.OnCreate(obj.transform);
                mItems.Add(item);
            }
            // Rows past the count are hidden, not destroyed, and keep what was written to them;
            // showing the window again activates them with it, so each count hides them again.
            for (int i = 0; i < mItems.Count; i++)
            {
                if (mItems[i].gameObject.active != i < value)
                {
                    mItems[i].gameObject.SetActiveRecursively(i < value);
                }
            }
            if (mItems.IndexOf(mLastSelectedItem) >= value)
            {
                mLastSelectedItem = null;
            }
            mCount = value;
            Reposition();
        }
    }

    /// <summary>
    /// The selected row; setting it marks the rows without raising OnItemChange.
    /// </summary>
    public T LastSelectedItem
    {
        get
        {
            return mLastSelectedItem;
        }
        set
        {
            if (mLastSelectedItem != null)
            {
                mLastSelectedItem.OnSelected(false);
            }
            mLastSelectedItem = value;
            if (mLastSelectedItem != null)
            {
                mLastSelectedItem.OnSelected(true);
            }
        }
    }

    void UITableItem.IUITableItemOwner.Select(UITableItem item)
    {
        LastSelectedItem = (T)item;
        if (OnItemChange != null)
        {
            OnItemChange(this, new UITableItemChangeArgs() { NewItem = item });
        }
    }

    private void Reposition()
    {
        UITable table = mTemplate.parent.GetComponent<UITable>();
        if (table != null)
        {
            table.Reposition();
        }
        UIGrid grid = mTemplate.parent.GetComponent<UIGrid>();
        if (grid != null)
        {
            grid.Reposition();
        }
    }

    public IEnumerator<T> GetEnumerator()
    {
        return mItems.GetRange(0, mCount).GetEnumerator();
    }

    IEnumerator IEnumerable.GetEnumerator()
    {
        return GetEnumerator();
    }
}
