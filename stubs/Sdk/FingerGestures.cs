// Stands in for the FingerGestures touch-input plug-in: fingers read from the engine's mouse
// input (button 0 is finger 0). As the plug-in's object in the scene, the component raises each
// frame the gestures that the game subscribes to: finger down, finger up and tap.
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The fingers on the screen. Finger 0 is down while the mouse's first button is held. A press
/// and a release without a move between them is a tap. Positions are in screen pixels.
/// </summary>
public class FingerGestures : MonoBehaviour
{
    public delegate void FingerDownEventHandler(int fingerIndex, Vector2 fingerPos);

    public delegate void FingerUpEventHandler(int fingerIndex, Vector2 fingerPos, float timeHeldDown);

    public delegate void TapEventHandler(Vector2 fingerPos);

    public static event FingerDownEventHandler OnFingerDown;

    public static event FingerUpEventHandler OnFingerUp;

    public static event TapEventHandler OnTap;

    private bool mWasDown;
    private Vector2 mDownPosition;
    private float mDownTime;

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

    private void Update()
    {
        Finger finger = GetFinger(0);
        Vector2 position = finger.Position;
        if (finger.IsDown && !mWasDown)
        {
            mWasDown = true;
            mDownPosition = position;
            mDownTime = Time.time;
            if (OnFingerDown != null)
            {
                OnFingerDown(0, position);
            }
        }
        else if (!finger.IsDown && mWasDown)
        {
            mWasDown = false;
            if (OnFingerUp != null)
            {
                OnFingerUp(0, position, Time.time - mDownTime);
            }
            if (position == mDownPosition && OnTap != null)
            {
                OnTap(position);
            }
        }
    }
}
