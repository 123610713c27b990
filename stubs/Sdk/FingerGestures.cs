// Stands in for the FingerGestures touch-input plug-in: fingers read from the engine's mouse
// input (button 0 is finger 0). As the plug-in's object in the scene, the component raises each
// frame the gestures that the game subscribes to: finger down, finger up, tap and drag.
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The fingers on the screen. Finger 0 is down while the mouse's first button is held. A press
/// and a release without a move between them is a tap; a move while down is a drag, which ends with
/// the release. Positions are in screen pixels.
/// </summary>
public class FingerGestures : MonoBehaviour
{
    public delegate void FingerDownEventHandler(int fingerIndex, Vector2 fingerPos);

    public delegate void FingerUpEventHandler(int fingerIndex, Vector2 fingerPos, float timeHeldDown);

    public delegate void TapEventHandler(Vector2 fingerPos);

    public static event FingerDownEventHandler OnFingerDown;

    public static event FingerUpEventHandler OnFingerUp;

    public static event TapEventHandler OnTap;

    public delegate void DragMoveEventHandler(Vector2 fingerPos, Vector2 delta);

    public delegate void DragEndEventHandler(Vector2 fingerPos);

    public static event DragMoveEventHandler OnDragMove;

    public static event DragEndEventHandler OnDragEnd;

    private bool mWasDown;
    private Vector2 mDownPosition;
    private float mDownTime;
    private Vector2 mLastPosition;
    private bool mDragged;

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
            mLastPosition = position;
            mDragged = false;
            if (OnFingerDown != null)
            {
                OnFingerDown(0, position);
            }
        }
        else if (finger.IsDown && position != mLastPosition)
        {
            mDragged = true;
            if (OnDragMove != null)
            {
                OnDragMove(position, position - mLastPosition);
            }
            mLastPosition = position;
        }
        else if (!finger.IsDown && mWasDown)
        {
            mWasDown = false;
            if (OnFingerUp != null)
            {
                OnFingerUp(0, position, Time.time - mDownTime);
            }
            if (mDragged)
            {
                if (OnDragEnd != null)
                {
                    OnDragEnd(position);
                }
            }
            else if (position == mDownPosition && OnTap != null)
            {
                OnTap(position);
            }
        }
    }
}
