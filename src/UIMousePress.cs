using System;
using UnityEngine;

/// <summary>
/// Turns the toolkit's OnPress message on its object into the Press event (raised on the press
/// down).
/// </summary>
public class UIMousePress : MonoBehaviour
{
    public event EventHandler<ClickArgs> Press;

    public object UserState { get; set; }

    private void OnPress(bool isDown)
    {
        if (isDown && Press != null)
        {
            UIWindowManager.Singleton.OnUIClick();
            Press(this, new ClickArgs() { UserState = this.UserState });
        }
    }

    public class ClickArgs : EventArgs
    {
        public object UserState { get; set; }
    }
}
