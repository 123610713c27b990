/*
 * Turns press and release on a UI object into Press and Click events. A release counts as a click
 * only when the pointer moved less than ClickRange pixels on both axes since the press, and
 * UIWindowManager's ClickProcesser may still swallow it.
 */
using System;
using UnityEngine;

/// <summary>
/// 触摸点击类。考虑了微小滑动。CopyFrom NGUI
/// </summary>
public class UITouchClick : MonoBehaviour
{
    /// <summary>
    /// Strict less-than: pressing at (100,100) and releasing at (109,95) clicks, but releasing at
    /// (110,100) does not.
    /// </summary>
    private const int ClickRange = 10;
    private Vector3 clickPosition;

    public event EventHandler<ClickArgs> Click;
    public event EventHandler<PressArgs> Press;

    private void OnPress(bool isDown)
    {
        if (Press != null)
        {
            Press(this, new PressArgs() { 
                UserState = this.UserState,
                IsDown = isDown
            });
        }

        if (isDown)
        {
            clickPosition = Input.mousePosition;
        }
        else
        {
            Vector3 offset = Input.mousePosition - clickPosition;
            if (Math.Abs(offset.x) < ClickRange && Math.Abs(offset.y) < ClickRange 
                && Click != null)
            {
                // When the processer returns true, the click is consumed and Click is not raised.
                if (UIWindowManager.Singleton != null &&
                    UIWindowManager.Singleton.ClickProcesser != null &&
                    UIWindowManager.Singleton.ClickProcesser(this.gameObject))
                {
                    //消息被拦截
                }
                else
                {
                    Click(this, new ClickArgs()
                    {
                        UserState = this.UserState
                    });
                }
            }
        }
    }

    public object UserState { get; set; }


    public class ClickArgs : EventArgs
    {
        public object UserState { get; set; }
    }

    public class PressArgs : EventArgs 
    {
        public object UserState { get; set; }
        public bool IsDown { get; set; }
    }
}
