/*
 * Plays a show/hide animation on a window's UI object. OnCreate adds a position tween and a scale
 * tween, which run forward on show and backward on hide. OnShow and OnHide set the inherited
 * mCurPlayingExcludeEffect flag, and the position tween's finish callback resets it to None
 * through PlayAnimeFinished. OnCreate must run before the From/To setters or PlayTweenPosition,
 * because they use the tweens it creates.
 */
using UnityEngine;


[AddComponentMenu("NGUI/Aoc/ShowUIEffect")]
public class AocShowUIEffect : UIEffectPlayer
{
    /// <summary>
    /// Offset from the window's local position at which the position tween starts; it is applied in
    /// OnCreate.
    /// </summary>
    public Vector2 from = Vector2.zero;

    public Vector2 to = Vector2.zero;

    private AocTweenPosition mTweenPos;

    private AocTweenScale mTweenScale;

    private float duration = 0.2f;

    void Update()
    {
    }


    public Vector2 From
    {
        get { return from; }
        // Copies only x and y into the tween, so the tween's z keeps its earlier value; if
        // OnCreate has not run yet, mTweenPos is null and this throws.
        set
        {
            from = value;
            mTweenPos.from.x = value.x;
            mTweenPos.from.y = value.y;
        }
    }

    public Vector2 To
    {
        get { return to; }
        set
        {
            to = value;
            mTweenPos.to.x = value.x;
            mTweenPos.to.y = value.y;
        }
    }

    public void PlayTweenPosition(bool forward)
    {
        mTweenScale.Play(forward);
        mTweenPos.Play(forward);
        mTweenPos.CallWhenFinished = () => PlayAnimeFinished(forward);
    }

    public override void OnCreate()
    {
        mTweenPos = pUIWindow.mUIObject.AddComponent<AocTweenPosition>();
        // Offsets are relative: with localPosition (100, 50, 0) and from (0, -40), the tween
        // starts at (100, 10, 0).
        mTweenPos.from = pUIWindow.mUIObject.transform.localPosition + new Vector3(from.x, from.y, 0);
        mTweenPos.to = pUIWindow.mUIObject.transform.localPosition + new Vector3(to.x, to.y, 0);
        mTweenScale = pUIWindow.mUIObject.AddComponent<AocTweenScale>();
        // Both tweens share the 0.2 s duration, so the window grows from a fifth of its size to
        // full size while it moves.
        mTweenScale.from = new Vector3(0.2f, 0.2f, 0.2f);
        mTweenScale.to = new Vector3(1.0f, 1.0f, 1.0f);
        mTweenScale.duration = duration;
        mTweenPos.duration = duration;
    }

    public override void ResetWidget()
    {
        base.ResetWidget();
    }

    public override void OnShow()
    {
        mCurPlayingExcludeEffect = PlayingExcludeEffectType.ShowEffect;
        PlayTweenPosition(true);
    }

    public override void OnHide()
    {
        mCurPlayingExcludeEffect = PlayingExcludeEffectType.HideEffect;
        PlayTweenPosition(false);
    }


    protected virtual void PlayAnimeFinished(bool forward)
    {
        mCurPlayingExcludeEffect = PlayingExcludeEffectType.None;
    }
}
