// Stand-in for the NGUI toolkit: UITweener, the base of the toolkit's animated transitions.
using UnityEngine;

/// <summary>
/// Base of the toolkit's tweens; Style says how a tween repeats.
/// </summary>
public abstract class UITweener : MonoBehaviour
{
    public enum Style
    {
        Once,
        Loop,
        PingPong,
    }
}
