using UnityEngine;

/// <summary>
/// Scales the object from from to to.
/// </summary>
public class AocTweenScale : AocUITweener
{
    public Vector3 from = Vector3.one;

    public Vector3 to = Vector3.one;

    protected override void Sample(float factor)
    {
        transform.localScale = Vector3.Lerp(from, to, factor);
    }
}
