using System;
using UnityEngine;

/// <summary>
/// Turns the toolkit's OnHover message on its object into the Hover event.
/// </summary>
public class UIMouseHover : MonoBehaviour
{
    public event EventHandler<HoverArgs> Hover;

    public object UserState { get; set; }

    private void OnHover(bool isOver)
    {
        if (Hover != null)
        {
            Hover(this, new HoverArgs() { UserState = this.UserState, IsEnter = isOver });
        }
    }

    public class HoverArgs : EventArgs
    {
        public object UserState { get; set; }

        /// <summary>
        /// True when the pointer came onto the object, false when it left.
        /// </summary>
        public bool IsEnter { get; set; }
    }
}
