using UnityEngine;

/// <summary>
/// One row of a UITableItemManager: a clone of the template row. Subclasses find their widgets in
/// OnCreate; OnClick selects the row in its list.
/// </summary>
public class UITableItem
{
    public Transform transform;

    public GameObject gameObject;

    /// <summary>
    /// The list the row belongs to; set by the manager.
    /// </summary>
    public IUITableItemOwner Owner;

    public virtual void OnCreate(Transform trans)
    {
        transform = trans;
        gameObject = trans.gameObject;
    }

    /// <summary>
    /// Makes this row the list's selected row.
    /// </summary>
    public virtual void OnClick()
    {
        if (Owner != null)
        {
            Owner.Select(this);
        }
    }

    /// <summary>
    /// Called when the row becomes (true) or stops being (false) the selected row.
    /// </summary>
    public virtual void OnSelected(bool flag)
    {
    }

    /// <summary>
    /// What a row needs of its list.
    /// </summary>
    public interface IUITableItemOwner
    {
        void Select(UITableItem item);
    }
}
