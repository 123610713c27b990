// Stand-in for the NGUI toolkit: UIViewport, which fits a camera's view to an area of the UI.
using UnityEngine;

/// <summary>
/// Fits a camera's view to an area of the UI; nothing here draws, so it holds no state.
/// </summary>
public class UIViewport : MonoBehaviour
{
}
