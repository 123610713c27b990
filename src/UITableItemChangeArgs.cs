using System;

/// <summary>
/// The item a UITableItemManager's selection moved to.
/// </summary>
public class UITableItemChangeArgs : EventArgs
{
    public UITableItem NewItem { get; set; }
}
