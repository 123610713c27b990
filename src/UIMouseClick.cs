using System;
using UnityEngine;

/// <summary>
/// Turns the toolkit's OnClick message on its object into the Click event.
/// </summary>
public class UIMouseClick : MonoBehaviour
{
    public event EventHandler<ClickArgs> Click;

    public object UserState { get; set; }

    private void OnClick()
    {
        UIWindowManager.Singleton.OnUIClick();
        if (Click != null)
        {
            Click(this, new ClickArgs() { UserState = this.UserState });
        }
    }

    public class ClickArgs : EventArgs
    {
        public object UserState { get; set; }
    }
}
