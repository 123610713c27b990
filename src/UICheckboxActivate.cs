using System;
using UnityEngine;

/// <summary>
/// Receives the checkbox's OnActivate message and raises OnChange with the new state.
/// </summary>
public class UICheckboxActivate : MonoBehaviour
{
    public event EventHandler<ActivateArgs> OnChange;

    private void OnActivate(bool isChecked)
    {
        if (OnChange != null)
        {
            OnChange(this, new ActivateArgs() { IsSelected = isChecked });
        }
    }

    public class ActivateArgs : EventArgs
    {
        public bool IsSelected { get; set; }
    }
}
