using UnityEngine;

/// <summary>
/// Moves the object's local position from from to to.
/// </summary>
public class AocTweenPosition : AocUITweener
{
    public Vector3 from;

    public Vector3 to;

    protected override void Sample(float factor)
    {
        transform.localPosition = Vector3.Lerp(from, to, factor);
    }
}
