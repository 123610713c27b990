/// <summary>
/// The connection message box: ShowMessage shows a text in the shared message box (one line,
/// no callback), Hide closes it.
/// </summary>
public static class UI_DailogWindows
{
    public static void ShowMessage(string message)
    {
        UI_MessageBox.ShowWindow(400, message, null);
    }

    public static void Hide()
    {
        Hide(false);
    }

    /// <summary>
    /// Closes the box; immediately skips its hide effect.
    /// </summary>
    public static void Hide(bool immediately)
    {
        UI_MessageBox box = AOCApplication.Singleton.mMessageBox;
        if (immediately)
        {
            box.ResetWidget();
        }
        box.HideWindow();
    }
}
