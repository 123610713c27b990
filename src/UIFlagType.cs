/// <summary>
/// Bits of UIWindow.mUIFlag.
/// </summary>
public static class UIFlagType
{
    /// <summary>
    /// The window plays its show effect each time it opens.
    /// </summary>
    public const long kReqOpenShowAni = 0x200;
}
