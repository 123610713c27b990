using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A list of rows cloned from a template row under a UITable or UIGrid. Setting Count clones or
/// removes rows; the template itself is hidden and is not a row.
/// </summary>
public class UITableItemManager<T> : IEnumerable<T>, UITableItem.IUITableItemOwner where T : UITableItem, new()
{
    private readonly List<T> mItems = new List<T>();

    private Transform mTemplate;

    private T mLastSelectedItem;

    /// <summary>
    /// Raised when a click selects another row.
    /// </summary>
    public event EventHandler<UITableItemChangeArgs> OnItemChange;

    /// <summary>
    /// Takes the template row (a child of the table or grid) and hides it.
    /// </summary>
    public void Init(Transform template)
    {
        mTemplate = template;
        mTemplate.gameObject.SetActiveRecursively(false);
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
            return mItems.Count;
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
                obj.SetActiveRecursively(true);
                T item = new T();
                item.Owner = this;
                item.OnCreate(obj.transform);
                mItems.Add(item);
            }
            while (mItems.Count > value)
            {
                T item = mItems[mItems.Count - 1];
                mItems.RemoveAt(mItems.Count - 1);
                if (item == mLastSelectedItem)
                {
                    mLastSelectedItem = null;
                }
                UnityEngine.Object.Destroy(item.gameObject);
            }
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
        return mItems.GetEnumerator();
    }

    IEnumerator IEnumerable.GetEnumerator()
    {
        return mItems.GetEnumerator();
    }
}
