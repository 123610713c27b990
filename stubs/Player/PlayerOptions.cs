// Stand-in for the Unity player: its settings (the inspector values and paths a built player would carry).
using System.IO;

/// <summary>
/// What the player is started with: the version query URL of the web service, the data folder
/// (Application.dataPath), the preferences file, the login window and the frame rate.
/// </summary>
public class PlayerOptions
{
    /// <summary>
    /// AOCSettings.urlWebVersion.
    /// </summary>
    public string WebUrl = "http://127.0.0.1:8080/aocver.php";

    /// <summary>
    /// Application.dataPath; null finds the repository's data/ folder.
    /// </summary>
    public string DataPath;

    /// <summary>
    /// The PlayerPrefs file; null keeps it in a new temporary folder.
    /// </summary>
    public string PrefsFile;

    /// <summary>
    /// AOCSettings.mBNeedLoginWnd: false starts without the login window (login-less, or the saved account).
    /// </summary>
    public bool LoginWindow = true;

    public int FrameRate = 60;

    public static string WebUrlForPort(int port)
    {
        return "http://127.0.0.1:" + port + "/aocver.php";
    }

    /// <summary>
    /// The first data/ folder holding Config/, walking up from the current directory, then from
    /// the executable's folder; null if none.
    /// </summary>
    public static string FindDataPath()
    {
        foreach (string start in new[] { Directory.GetCurrentDirectory(), System.AppContext.BaseDirectory })
        {
            for (DirectoryInfo dir = new DirectoryInfo(start); dir != null; dir = dir.Parent)
            {
                string data = Path.Combine(dir.FullName, "data");
                if (Directory.Exists(Path.Combine(data, "Config")))
                {
                    return data;
                }
            }
        }
        return null;
    }
}
