using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A list of rows cloned from a template row under a UITable or UIGrid. The template itself is the
/// first row; setting Count clones or removes the others, and a Count of 0 hides the template.
/// </summary>
public class UITableItemManager<T> : IEnumerable<T>, UITableItem.IUITableItemOwner where T : UITableItem, new()
{
    private readonly List<T> mItems = new List<T>();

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
            if (value > 0 && mItems.Count == 0)
            {
                mTemplate.gameObject.SetActiveRecursively(true);
                mItems.Add(mTemplateItem);
            }
            else if (value == 0 && mItems.Count == 0)
            {
                // Showing the window again activates the hidden template with it.
                mTemplate.gameObject.SetActiveRecursively(false);
            }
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
                if (item == mTemplateItem)
                {
                    mTemplate.gameObject.SetActiveRecursively(false);
                }
                else
                {
                    UnityEngine.Object.Destroy(item.gameObject);
                }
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
