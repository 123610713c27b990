using System;
using System.Collections;

using UnityEngine;

/// <summary>
/// Base of the game-wide application object. It owns the current State, switches between states,
/// and hands the engine's frame, GUI and gesture callbacks to the subclass and to that state.
/// </summary>
public abstract class S5Application
{
    /// <summary>
    /// The scene component that runs coroutines for the application (set by the launcher).
    /// </summary>
    public MonoBehaviour mCoroutineStarter;

    public State mCurGameState;

    private bool mInited = false;
    private bool mFirstFrame = true;

    /// <summary>
    /// Makes the notification manager, subscribes the gesture methods to the touch input and runs
    /// DoInit, once; later calls do nothing.
    /// </summary>
    public void Init()
    {
        if (mInited)
        {
            return;
        }
        mInited = true;
        new S5NotificationManager();
        FingerGestures.OnFingerDown += OnPressDown;
        FingerGestures.OnFingerUp += OnPressUp;
        FingerGestures.OnTap += OnTap;
        FingerGestures.OnDragMove += OnDragMove;
        FingerGestures.OnDragEnd += OnDrawEnd;
        DoInit();
    }

    /// <summary>
    /// The first frame runs InitWhenFirstFrame; every frame then runs DoUpdate, the back key and the
    /// current state's Update. Exceptions go to ExceptionProcessor, so a failing frame does not stop
    /// the next one.
    /// </summary>
    public void Update()
    {
        try
        {
            if (mFirstFrame)
            {
                mFirstFrame = false;
                InitWhenFirstFrame();
            }

            DoUpdate();

            if (mCurGameState != null)
            {
                // The device back key arrives as Escape.
                if (Input.GetKeyDown(KeyCode.Escape))
                {
                    mCurGameState.OnBackKey();
                }
                mCurGameState.Update();
            }
        }
        catch (Exception e)
        {
            ExceptionProcessor(e);
        }
    }

    public void OnGUI()
    {
        try
        {
            DoOnGUI();
            if (mCurGameState != null)
            {
                mCurGameState.OnGUI();
            }
        }
        catch (Exception e)
        {
            ExceptionProcessor(e);
        }
    }

    /// <summary>
    /// The old state is de-initialised before the new one is created and initialised.
    /// </summary>
    public void ChangeState(GameStateEnum stateEnum)
    {
        if (mCurGameState != null)
        {
            mCurGameState.DoDeInitState();
            mCurGameState = null;
        }

        mCurGameState = CreateState(stateEnum);
        if (mCurGameState != null)
        {
            mCurGameState.DoInitState();
        }
    }

    public void StartCoroutine(IEnumerator routine)
    {
        mCoroutineStarter.StartCoroutine(routine);
    }

    public virtual void OnChangeLevelFinish(int level)
    {
    }

    protected virtual void ExceptionProcessor(Exception e)
    {
        Debug.LogError(e.ToString());
    }

    protected abstract void DoInit();

    protected abstract void DoUpdate();

    protected abstract void DoOnGUI();

    protected abstract void InitWhenFirstFrame();

    protected abstract State CreateState(GameStateEnum stateEnum);

    #region gestures
    public void OnTap(Vector2 fingerPos)
    {
        if (mCurGameState != null)
        {
            mCurGameState.OnTap(fingerPos);
        }
    }

    public void OnDoubleTap(Vector2 fingerPos)
    {
        if (mCurGameState != null)
        {
            mCurGameState.OnDoubleTap(fingerPos);
        }
    }

    public void OnDragMove(Vector2 fingerPos, Vector2 delta)
    {
        if (mCurGameState != null)
        {
            mCurGameState.OnDragMove(fingerPos, delta);
        }
    }

    public void OnDrawEnd(Vector2 fingerPos)
    {
        if (mCurGameState != null)
        {
            mCurGameState.OnDrawEnd(fingerPos);
        }
    }

    public void OnPinchMove(Vector2 fingerPos1, Vector2 fingerPos2, float delta)
    {
        if (mCurGameState != null)
        {
            mCurGameState.OnPinchMove(fingerPos1, fingerPos2, delta);
        }
    }

    public void OnTwoFingerDragMove(Vector2 fingerPos, Vector2 delta)
    {
        if (mCurGameState != null)
        {
            mCurGameState.OnTwoFingerDragMove(fingerPos, delta);
        }
    }

    public void OnTwoFingerDragMoveEnd(Vector2 fingerPos)
    {
        if (mCurGameState != null)
        {
            mCurGameState.OnTwoFingerDragMoveEnd(fingerPos);
        }
    }

    public void OnRotate(Vector2 fingerPos1, Vector2 fingerPos2, float rotationAngleDelta)
    {
        if (mCurGameState != null)
        {
            mCurGameState.OnRotate(fingerPos1, fingerPos2, rotationAngleDelta);
        }
    }

    public void OnRotateEnd(Vector2 fingerPos1, Vector2 fingerPos2, float totalRotationAngle)
    {
        if (mCurGameState != null)
        {
            mCurGameState.OnRotateEnd(fingerPos1, fingerPos2, totalRotationAngle);
        }
    }

    public void OnPressDown(int fingerIndex, Vector2 fingerPos)
    {
        if (mCurGameState != null)
        {
            mCurGameState.OnPressDown(fingerIndex, fingerPos);
        }
    }

    public void OnPressUp(int fingerIndex, Vector2 fingerPos, float timeHeldDown)
    {
        if (mCurGameState != null)
        {
            mCurGameState.OnPressUp(fingerIndex, fingerPos, timeHeldDown);
        }
    }
    #endregion
}
