/// <summary>
/// Bits of UIWindow.mUIFlag above the close bits (1, 2, 4 are the close groups of
/// CloseWindowsWithFlag).
/// </summary>
public enum UIWindowFlag : long
{
    /// <summary>
    /// The window may stay up beside other windows: CloseWindowsWithFlag leaves it alone.
    /// </summary>
    UIFLAG_SHOWUP_MULTIWND = 0x100,
}
