/// <summary>
/// Where a window is in its show/hide cycle. Showing and Hiding last while the window's effect
/// plays; a window without an effect goes straight to Show or Hide.
/// </summary>
public enum UIWindowStateEnum
{
    Init,
    Showing,
    Show,
    Hiding,
    Hide,
}
