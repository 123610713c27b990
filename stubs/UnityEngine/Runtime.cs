// Stand-in for the Unity engine: the runtime services (Time, Debug, Input, PlayerPrefs, Application, Screen, SystemInfo, QualitySettings, Security).
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using System.Text.Json;

namespace UnityEngine
{
    /// <summary>Game time advanced by PlayerLoop.RunFrame from a real clock.</summary>
    public static class Time
    {
        private static readonly Stopwatch sClock = Stopwatch.StartNew();
        private static double sLastFrame;

        public static float time { get; private set; }

        public static float deltaTime { get; private set; }

        public static float unscaledDeltaTime { get; private set; }

        public static int frameCount { get; private set; }

        public static float timeScale { get; set; } = 1f;

        /// <summary>The longest frame the engine counts, as in its default settings.</summary>
        public static float maximumDeltaTime { get; set; } = 1f / 3f;

        public static float realtimeSinceStartup
        {
            get { return (float)sClock.Elapsed.TotalSeconds; }
        }

        /// <summary>The one level loads at start, so this is the same as time.</summary>
        public static float timeSinceLevelLoad
        {
            get { return time; }
        }

        internal static void Advance()
        {
            double now = sClock.Elapsed.TotalSeconds;
            unscaledDeltaTime = (float)(now - sLastFrame);
            sLastFrame = now;
            // deltaTime is not capped at maximumDeltaTime here, unlike Unity, so a 2 s stall gives
            // a 2 s step rather than about 0.33 s.
            deltaTime = unscaledDeltaTime * timeScale;
            time += deltaTime;
            frameCount++;
        }
    }

    /// <summary>Writes to the console: Log to standard output, warnings and errors to standard error.</summary>
    public static class Debug
    {
        public static void Log(object message)
        {
            Console.Out.WriteLine(message);
        }

        public static void Log(object message, Object context)
        {
            Log(message);
        }

        public static void LogWarning(object message)
        {
            Console.Error.WriteLine("Warning: " + message);
        }

        public static void LogWarning(object message, Object context)
        {
            LogWarning(message);
        }

        public static void LogError(object message)
        {
            Console.Error.WriteLine("Error: " + message);
        }

        public static void LogError(object message, Object context)
        {
            LogError(message);
        }

        public static void LogException(Exception exception)
        {
            Console.Error.WriteLine("Exception: " + exception);
        }

        /// <summary>
        /// These DrawLine and DrawRay overloads draw nothing; in Unity they draw only in the
        /// editor's Scene view.
        /// </summary>
        public static void DrawLine(Vector3 start, Vector3 end)
        {
        }

        public static void DrawLine(Vector3 start, Vector3 end, Color color)
        {
        }

        public static void DrawLine(Vector3 start, Vector3 end, Color color, float duration)
        {
        }

        public static void DrawRay(Vector3 start, Vector3 dir)
        {
        }

        public static void DrawRay(Vector3 start, Vector3 dir, Color color)
        {
        }
    }

    public enum KeyCode
    {
        None = 0,
        Backspace = 8,
        Tab = 9,
        Clear = 12,
        Return = 13,
        Pause = 19,
        Escape = 27,
        Space = 32,
        Alpha0 = 48,
        Alpha1 = 49,
        Alpha2 = 50,
        Alpha3 = 51,
        Alpha4 = 52,
        Alpha5 = 53,
        Alpha6 = 54,
        Alpha7 = 55,
        Alpha8 = 56,
        Alpha9 = 57,
        A = 97,
        B = 98,
        C = 99,
        D = 100,
        E = 101,
        F = 102,
        G = 103,
        H = 104,
        I = 105,
        J = 106,
        K = 107,
        L = 108,
        M = 109,
        N = 110,
        O = 111,
        P = 112,
        Q = 113,
        R = 114,
        S = 115,
        T = 116,
        U = 117,
        V = 118,
        W = 119,
        X = 120,
        Y = 121,
        Z = 122,
        Delete = 127,
        KeypadEnter = 271,
        UpArrow = 273,
        DownArrow = 274,
        RightArrow = 275,
        LeftArrow = 276,
        Insert = 277,
        Home = 278,
        End = 279,
        PageUp = 280,
        PageDown = 281,
        F1 = 282,
        F2 = 283,
        F3 = 284,
        F4 = 285,
        F5 = 286,
        F6 = 287,
        F7 = 288,
        F8 = 289,
        F9 = 290,
        F10 = 291,
        F11 = 292,
        F12 = 293,
        RightShift = 303,
        LeftShift = 304,
        RightControl = 305,
        LeftControl = 306,
        RightAlt = 307,
        LeftAlt = 308,
        Mouse0 = 323,
        Mouse1 = 324,
        Mouse2 = 325
    }

    /// <summary>Input driven by the player stand-in: Press (its own) makes a key go down in the next frame.</summary>
    public static class Input
    {
        private static HashSet<KeyCode> sPending = new HashSet<KeyCode>();
        private static HashSet<KeyCode> sDown = new HashSet<KeyCode>();

        /// <summary>Stand-in's own: the key goes down (GetKeyDown, GetKey) in the next frame and up in the one after.</summary>
        public static void Press(KeyCode key)
        {
            sPending.Add(key);
        }

        /// <summary>The mouse position; the setter is the stand-in's own.</summary>
        public static Vector3 mousePosition { get; set; }

        internal static void BeginFrame()
        {
            sDown = sPending;
            sPending = new HashSet<KeyCode>();
        }

        internal static void EndFrame()
        {
            sDown = new HashSet<KeyCode>();
        }

        /// <summary>
        /// True in the same single frame as GetKeyDown, since a press here lasts one frame; in
        /// Unity GetKey stays true for as long as the key is held.
        /// </summary>
        public static bool GetKey(KeyCode key)
        {
            return sDown.Contains(key);
        }

        public static bool GetKeyDown(KeyCode key)
        {
            return sDown.Contains(key);
        }

        public static bool GetKey(string name)
        {
            return GetKey(KeyFromName(name));
        }

        public static bool GetKeyDown(string name)
        {
            return GetKeyDown(KeyFromName(name));
        }

        /// <summary>
        /// Takes enum member names with case ignored ("space", "A") and maps an unknown name to
        /// None, so the query gives false; Unity uses its own key names such as "left shift" and
        /// throws on an unknown one.
        /// </summary>
        private static KeyCode KeyFromName(string name)
        {
            return Enum.TryParse(name, true, out KeyCode key) ? key : KeyCode.None;
        }

        public static bool GetMouseButton(int button)
        {
            return sDown.Contains(KeyCode.Mouse0 + button);
        }

        /// <summary>No axis device: the axes rest at zero.</summary>
        public static float GetAxis(string axisName)
        {
            return 0f;
        }

        public static float GetAxisRaw(string axisName)
        {
            return 0f;
        }
    }

    /// <summary>Preferences kept in a JSON file (PlayerPrefs.FilePath, the stand-in's own, under persistentDataPath by default).</summary>
    public static class PlayerPrefs
    {
        private static Dictionary<string, string> sValues;
        private static string sFilePath;

        /// <summary>Stand-in's own: the file the preferences are kept in.</summary>
        public static string FilePath
        {
            get { return sFilePath ?? Path.Combine(Application.persistentDataPath, "PlayerPrefs.json"); }
            set
            {
                sFilePath = value;
                sValues = null;
            }
        }

        private static Dictionary<string, string> Values
        {
            get
            {
                if (sValues == null)
                {
                    sValues = File.Exists(FilePath)
                        ? JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(FilePath))
                        : new Dictionary<string, string>();
                }
                return sValues;
            }
        }

        private static void Set(string key, string value)
        {
            Values[key] = value;
            // Writes the whole file on every change; Unity keeps changes in memory until Save is
            // called or the application quits.
            Save();
        }

        private static string Get(string key, char kind)
        {
            return Values.TryGetValue(key, out string v) && v.Length > 0 && v[0] == kind ? v.Substring(2) : null;
        }

        public static void SetInt(string key, int value)
        {
            Set(key, "i:" + value.ToString(System.Globalization.CultureInfo.InvariantCulture));
        }

        public static void SetString(string key, string value)
        {
            Set(key, "s:" + value);
        }

        public static int GetInt(string key)
        {
            return GetInt(key, 0);
        }

        public static int GetInt(string key, int defaultValue)
        {
            string v = Get(key, 'i');
            return v == null ? defaultValue : int.Parse(v, System.Globalization.CultureInfo.InvariantCulture);
        }

        public static float GetFloat(string key)
        {
            return GetFloat(key, 0f);
        }

        public static float GetFloat(string key, float defaultValue)
        {
            string v = Get(key, 'f');
            return v == null ? defaultValue : float.Parse(v, System.Globalization.CultureInfo.InvariantCulture);
        }

        public static string GetString(string key)
        {
            return GetString(key, "");
        }

        public static string GetString(string key, string defaultValue)
        {
            return Get(key, 's') ?? defaultValue;
        }

        public static bool HasKey(string key)
        {
            return Values.ContainsKey(key);
        }

        public static void Save()
        {
            string dir = Path.GetDirectoryName(Path.GetFullPath(FilePath));
            Directory.CreateDirectory(dir);
            File.WriteAllText(FilePath, JsonSerializer.Serialize(Values));
        }
    }

    public enum RuntimePlatform
    {
        OSXEditor = 0,
        OSXPlayer = 1,
        WindowsPlayer = 2,
        OSXWebPlayer = 3,
        OSXDashboardPlayer = 4,
        WindowsWebPlayer = 5,
        WindowsEditor = 7,
        IPhonePlayer = 8,
        Android = 11,
        LinuxPlayer = 13
    }

    public enum NetworkReachability
    {
        NotReachable = 0,
        ReachableViaCarrierDataNetwork = 1,
        ReachableViaLocalAreaNetwork = 2
    }

    /// <summary>The application's settings. The setters are the stand-in's own: the player stand-in sets them.</summary>
    public static class Application
    {
        private static string sPersistentDataPath;

        public static RuntimePlatform platform { get; set; } = RuntimePlatform.WindowsPlayer;

        public static string dataPath { get; set; } = Path.Combine(Directory.GetCurrentDirectory(), "data");

        public static string persistentDataPath
        {
            get { return sPersistentDataPath ?? Path.Combine(Directory.GetCurrentDirectory(), "persistent"); }
            set { sPersistentDataPath = value; }
        }

        public static NetworkReachability internetReachability { get; set; } = NetworkReachability.ReachableViaLocalAreaNetwork;

        public static int targetFrameRate { get; set; } = -1;

        public static int loadedLevel { get; set; }

        public static string loadedLevelName { get; set; } = "";

        /// <summary>Stand-in's own: set by Quit.</summary>
        public static bool quitRequested { get; private set; }

        public static void Quit()
        {
            quitRequested = true;
        }

        /// <summary>No browser: opens nothing.</summary>
        public static void OpenURL(string url)
        {
        }

        /// <summary>No hosting page: calls nothing.</summary>
        public static void ExternalCall(string functionName, params object[] args)
        {
        }
    }

    public struct Resolution
    {
        public int width;
        public int height;
        public int refreshRate;
    }

    /// <summary>The screen. Its size setters are the stand-in's own (the player stand-in sets them).</summary>
    public static class Screen
    {
        public static int width { get; set; } = 1024;

        public static int height { get; set; } = 768;

        public static bool fullScreen { get; set; }

        public static Resolution[] resolutions
        {
            // Only the current screen size at a fixed 60 Hz; Unity lists the modes the display
            // supports.
            get { return new[] { new Resolution { width = width, height = height, refreshRate = 60 } }; }
        }

        public static void SetResolution(int width, int height, bool fullscreen)
        {
            Screen.width = width;
            Screen.height = height;
            fullScreen = fullscreen;
        }
    }

    public static class SystemInfo
    {
        public static string deviceModel
        {
            get { return Environment.MachineName; }
        }

        /// <summary>A stable identifier of this machine and user.</summary>
        public static string deviceUniqueIdentifier
        {
            get
            {
                byte[] hash = SHA1.HashData(Encoding.UTF8.GetBytes(Environment.MachineName + "/" + Environment.UserName));
                return Convert.ToHexString(hash).ToLowerInvariant();
            }
        }
    }

    /// <summary>Draws nothing, so a quality level changes nothing.</summary>
    public static class QualitySettings
    {
        public static void SetQualityLevel(int index, bool applyExpensiveChanges)
        {
        }

        public static void SetQualityLevel(int index)
        {
        }
    }

    public static class Security
    {
        /// <summary>Only web players fetch a socket policy; other players need none.</summary>
        public static bool PrefetchSocketPolicy(string ip, int atPort)
        {
            return true;
        }

        public static bool PrefetchSocketPolicy(string ip, int atPort, int timeout)
        {
            return true;
        }
    }
}
