/// <summary>
/// Close groups for UIWindowManager.CloseWindowsWithFlag.
/// </summary>
public static class CloseWindowType
{
    /// <summary>
    /// The windows shown through ShowDialogWindow (the pages the main menu opens).
    /// </summary>
    public const long Main_Page = 0x10;
}
