using System;
using UnityEngine;

/// <summary>
/// Receives the slider's OnSliderChange message (the slider's eventReceiver is this object) and
/// raises OnChange with the new value.
/// </summary>
public class UISliderChange : MonoBehaviour
{
    public event EventHandler<ChangeEventArgs> OnChange;

    private void OnSliderChange(float value)
    {
        if (OnChange != null)
        {
            OnChange(this, new ChangeEventArgs() { Value = value });
        }
    }

    public class ChangeEventArgs : EventArgs
    {
        public float Value { get; set; }
    }
}
