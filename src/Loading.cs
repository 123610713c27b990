/// <summary>
/// The loading indicator: StartLoad sets the tip and marks loading, and the next Update shows the
/// application's UI_Loading window with that tip (StartLoad may be called every frame with a new
/// tip); EndLoad hides the window.
/// </summary>
public class Loading
{
    private bool mIsLoading = false;
    private bool mShown = false;
    private string mText = string.Empty;

    public void StartLoad(string text)
    {
        mText = text;
        mIsLoading = true;
    }

    public void EndLoad()
    {
        mIsLoading = false;
        mShown = false;
        UI_Loading window = AOCApplication.Singleton.mLoadingUI;
        if (window != null)
        {
            window.HideWindow();
        }
    }

    public bool IsLoading()
    {
        return mIsLoading;
    }

    /// <summary>
    /// Runs once a frame from AOCApplication.DoUpdate.
    /// </summary>
    public void Update()
    {
        if (!mIsLoading)
        {
            return;
        }

        UI_Loading window = AOCApplication.Singleton.mLoadingUI;
        if (window == null)
        {
            return;
        }

        if (!mShown)
        {
            mShown = true;
            window.ShowWindowBK = true;
            window.ShowWindow();
        }
        window.Text = mText;
    }
}
