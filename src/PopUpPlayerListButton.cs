using UnityEngine;

/// <summary>
/// class for management of players in the player popuplist
/// </summary>
public class PopUpPlayerListButton
{

    /// <summary>
    /// Empty per-frame hook; callers may invoke it, but it does nothing.
    /// </summary>
    public void Update()
    {
    }
}
