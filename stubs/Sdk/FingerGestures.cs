// Stands in for the FingerGestures touch-input plug-in: fingers read from the engine's mouse
// input (button 0 is finger 0).
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The fingers on the screen. Finger 0 is down while the mouse's first button is held.
/// </summary>
public class FingerGestures
{
    public class Finger
    {
        private int mIndex;

        public Finger(int index)
        {
            mIndex = index;
        }

        public bool IsDown
        {
            get { return mIndex == 0 && Input.GetMouseButton(0); }
        }

        public Vector2 Position
        {
            get { return Input.mousePosition; }
        }
    }

    public static Finger GetFinger(int index)
    {
        return new Finger(index);
    }

    /// <summary>
    /// The fingers now down.
    /// </summary>
    public static List<Finger> Touches
    {
        get
        {
            List<Finger> touches = new List<Finger>();
            if (GetFinger(0).IsDown)
            {
                touches.Add(GetFinger(0));
            }
            return touches;
        }
    }
}
