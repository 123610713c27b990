using System;
using UnityEngine;

/// <summary>
/// Receives the popup list's selection message (the list's functionName is
/// OnSelectionChangeValue) and raises OnChange with the chosen item.
/// </summary>
public class UISelectionChange : MonoBehaviour
{
    public event EventHandler<ClickArgs> OnChange;

    private void OnSelectionChangeValue(string item)
    {
        if (OnChange != null)
        {
            OnChange(this, new ClickArgs());
        }
    }

    public class ClickArgs : EventArgs
    {
    }
}
