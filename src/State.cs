using UnityEngine;

/// <summary>
/// One state of the application (login or game). S5Application calls DoInitState when the state
/// becomes current and DoDeInitState when it is left, and forwards frames, GUI, app events and
/// gestures to it in between. The calls a state does not override do nothing.
/// </summary>
public abstract class State
{
    public abstract void DoInitState();

    public abstract void DoDeInitState();

    public virtual void Update()
    {
    }

    public virtual void OnGUI()
    {
    }

    public virtual void OnBackKey()
    {
    }

    public virtual void OnPauseGame()
    {
    }

    public virtual void OnResume()
    {
    }

    public virtual void OnQuitGame()
    {
    }

    public virtual void OnTap(Vector2 fingerPos)
    {
    }

    public virtual void OnDoubleTap(Vector2 fingerPos)
    {
    }

    public virtual void OnDragMove(Vector2 fingerPos, Vector2 delta)
    {
    }

    public virtual void OnDrawEnd(Vector2 fingerPos)
    {
    }

    public virtual void OnPinchMove(Vector2 fingerPos1, Vector2 fingerPos2, float delta)
    {
    }

    public virtual void OnTwoFingerDragMove(Vector2 fingerPos, Vector2 delta)
    {
    }

    public virtual void OnTwoFingerDragMoveEnd(Vector2 fingerPos)
    {
    }

    public virtual void OnRotate(Vector2 fingerPos1, Vector2 fingerPos2, float rotationAngleDelta)
    {
    }

    public virtual void OnRotateEnd(Vector2 fingerPos1, Vector2 fingerPos2, float totalRotationAngle)
    {
    }

    public virtual void OnPressDown(int fingerIndex, Vector2 fingerPos)
    {
    }

    public virtual void OnPressUp(int fingerIndex, Vector2 fingerPos, float timeHeldDown)
    {
    }
}
