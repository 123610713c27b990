// Stand-in for the Unity player: the scene the client expects, the frame loop, and the typed commands a person gives it.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;
using System.Threading;
using UnityEngine;

/// <summary>
/// Start builds the scene (the UI anchors, Main Camera, Fog-Of-War, TerrainObjects and
/// GlobalObject with the client's scene components); Run executes one command line and returns
/// what it printed (the client's console output included); Idle runs one frame; Stop quits.
/// Commands: click PATH | click "Button text", type PATH TEXT, key KEYCODE, tap X Z | tap PATH,
/// slide PATH VALUE, wait N, waitfor TEXT [N], show, pause, resume, quit.
/// </summary>
public class PlayerHost
{
    private PlayerOptions mOptions;
    private string mTempFolder;
    private readonly System.Diagnostics.Stopwatch mClock = System.Diagnostics.Stopwatch.StartNew();
    private TextWriter mOut = Console.Out;
    private static List<GameObject> sPlayerObjects = new List<GameObject>();

    /// <summary>
    /// True once the player has quit (the quit command, or the client called Application.Quit).
    /// </summary>
    public bool Stopped { get; private set; }

    public void Start(PlayerOptions options)
    {
        mOptions = options;
        Application.dataPath = options.DataPath ?? PlayerOptions.FindDataPath() ?? Path.Combine(Directory.GetCurrentDirectory(), "data");
        if (options.PrefsFile != null)
        {
            string prefs = Path.GetFullPath(options.PrefsFile);
            Application.persistentDataPath = Path.GetDirectoryName(prefs);
            PlayerPrefs.FilePath = prefs;
        }
        else
        {
            mTempFolder = Directory.CreateTempSubdirectory("player-").FullName;
            Application.persistentDataPath = mTempFolder;
            PlayerPrefs.FilePath = Path.Combine(mTempFolder, "PlayerPrefs.json");
        }
        BuildScene();
    }

    private void BuildScene()
    {
        sPlayerObjects.Clear();
        // The UI anchors at their places on the screen (pixels from its centre).
        float w = Screen.width / 2f;
        float h = Screen.height / 2f;
        AddAnchor("CenterAnchor", 0f, 0f);
        AddAnchor("BottomAnchor", 0f, -h);
        AddAnchor("LeftAnchor", -w, 0f);
        AddAnchor("RightAnchor", w, 0f);
        AddAnchor("TopLeftAnchor", -w, h);
        AddAnchor("TopRightAnchor", w, h);
        AddAnchor("BottomLeftAnchor", -w, -h);
        AddAnchor("BottomRightAnchor", w, -h);
        GameObject dynamicUI = AddAnchor("DynamicUIAnchor", 0f, 0f);
        GameObject drawRoot = new GameObject("DrawRootPanel");
        drawRoot.layer = (int)GameLayer.UIRoot;
        drawRoot.transform.parent = dynamicUI.transform;
        drawRoot.AddComponent<UIPanel>();

        GameObject mainCamera = new GameObject("Main Camera");
        mainCamera.tag = "MainCamera";
        mainCamera.AddComponent<Camera>();

        GameObject fog = new GameObject("Fog-Of-War");
        fog.AddComponent<MeshFilter>();
        fog.AddComponent<MeshRenderer>();

        new GameObject("TerrainObjects");

        // The touch plug-in's object, which raises the gestures from the mouse each frame.
        GameObject gestures = new GameObject("FingerGestures");
        gestures.AddComponent<FingerGestures>();

        // GameData's Awake reads GlobalData and adds GameLogic, WebService, BrowseTest and
        // Debugger; AOCAppLaugher's Start (in the first frame) creates AOCApplication.
        GameObject global = new GameObject("GlobalObject");
        GlobalData globalData = global.AddComponent<GlobalData>();
        globalData.AlphaBlend = Shader.Find("AlphaBlend");
        AOCSettings settings = global.AddComponent<AOCSettings>();
        settings.urlWebVersion = mOptions.WebUrl;
        settings.mBShowServerSet = false;
        settings.mBNeedLoginWnd = mOptions.LoginWindow;
        settings.useFilePath = UseFilePath.LocalPath;
        settings.mFogofWarMaterial = new Material(Shader.Find("AOC/Fog-of-War"));
        global.AddComponent<GameData>();
        global.AddComponent<AOCAppLaugher>();
        sPlayerObjects.AddRange(new GameObject[] { mainCamera, fog, GameObject.Find("TerrainObjects"), gestures, global });
    }

    private static GameObject AddAnchor(string name, float x, float y)
    {
        GameObject anchor = new GameObject(name);
        anchor.layer = (int)GameLayer.UIRoot;
        anchor.transform.localPosition = new Vector3(x, y, 0f);
        sPlayerObjects.Add(anchor);
        return anchor;
    }

    /// <summary>
    /// Runs one command line; returns everything printed meanwhile.
    /// </summary>
    public string Run(string commandLine)
    {
        StringWriter output = new StringWriter();
        TextWriter writer = TextWriter.Synchronized(output);
        TextWriter oldOut = Console.Out;
        TextWriter oldError = Console.Error;
        Console.SetOut(writer);
        Console.SetError(writer);
        mOut = writer;
        try
        {
            Execute(commandLine.Trim());
        }
        catch (Exception e)
        {
            writer.WriteLine("error: " + e.Message);
        }
        finally
        {
            Console.SetOut(oldOut);
            Console.SetError(oldError);
            mOut = oldOut;
        }
        return output.ToString();
    }

    /// <summary>
    /// Runs one frame at the player's pace (between commands).
    /// </summary>
    public void Idle()
    {
        RunFrames(1);
    }

    /// <summary>
    /// Quits if still running, clears the scene and removes the temporary folder.
    /// </summary>
    public void Stop()
    {
        Quit();
        PlayerLoop.Reset();
        if (mTempFolder != null)
        {
            try
            {
                Directory.Delete(mTempFolder, true);
            }
            catch (IOException)
            {
            }
            mTempFolder = null;
        }
    }

    private void Execute(string line)
    {
        string arg;
        string command = TakeToken(line, out arg);
        switch (command)
        {
            case "":
                break;
            case "click":
                Click(arg);
                break;
            case "type":
                TypeText(arg);
                break;
            case "key":
                KeyCode key;
                if (!Enum.TryParse(arg, true, out key) || !Enum.IsDefined(typeof(KeyCode), key))
                {
                    mOut.WriteLine("error: no key " + arg);
                    break;
                }
                Input.Press(key);
                mOut.WriteLine("key " + key);
                RunFrames(1);
                break;
            case "tap":
                Tap(arg);
                break;
            case "drag":
                Drag(arg);
                break;
            case "slide":
                Slide(arg);
                break;
            case "wait":
                RunFrames(int.Parse(arg, CultureInfo.InvariantCulture));
                mOut.WriteLine("waited " + arg + " frames");
                break;
            case "waitfor":
                WaitFor(arg);
                break;
            case "show":
                mOut.Write(Show());
                break;
            case "pause":
            case "resume":
                PlayerLoop.SendToAll("OnApplicationPause", command == "pause");
                mOut.WriteLine(command);
                RunFrames(1);
                break;
            case "quit":
                Quit();
                break;
            default:
                mOut.WriteLine("error: unknown command " + command + " (click, type, key, tap, drag, slide, wait, waitfor, show, pause, resume, quit)");
                break;
        }
    }

    private void RunFrames(int count)
    {
        for (int i = 0; i < count && !Stopped; i++)
        {
            double start = mClock.Elapsed.TotalSeconds;
            try
            {
                PlayerLoop.RunFrame();
            }
            catch (Exception e)
            {
                Console.Out.WriteLine("exception: " + e);
            }
            if (Application.quitRequested)
            {
                Quit();
                return;
            }
            // A short sleep in every frame lets network replies arrive.
            double rest = 1.0 / mOptions.FrameRate - (mClock.Elapsed.TotalSeconds - start);
            Thread.Sleep(TimeSpan.FromSeconds(Math.Max(rest, 0.001)));
        }
    }

    private void Quit()
    {
        if (Stopped)
        {
            return;
        }
        PlayerLoop.SendToAll("OnApplicationQuit", null);
        Stopped = true;
        mOut.WriteLine("quit");
    }

    // ---- click, type, waitfor ----

    private void Click(string arg)
    {
        GameObject target = arg.StartsWith("\"") ? LabelledWidget(arg) : FindWidget(arg);
        if (arg.StartsWith("\"") && target == null)
        {
            ClickButton(Unquote(arg));
            return;
        }
        if (target == null)
        {
            if (IsButtonDrawn(arg))
            {
                ClickButton(arg);
                return;
            }
            mOut.WriteLine("error: no widget " + arg);
            return;
        }
        if (IsDisabled(target))
        {
            mOut.WriteLine("error: " + PathOf(target.transform) + " is disabled");
            return;
        }
        // As the toolkit's event camera does for a tap: press, release, click.
        mOut.WriteLine("click " + PathOf(target.transform));
        target.SendMessage("OnPress", true, SendMessageOptions.DontRequireReceiver);
        target.SendMessage("OnPress", false, SendMessageOptions.DontRequireReceiver);
        target.SendMessage("OnClick", SendMessageOptions.DontRequireReceiver);
        RunFrames(1);
    }

    /// <summary>
    /// click "TEXT" [NAME]: unless OnGUI drew a button with that text, the label showing TEXT in
    /// a visible window, or its sibling called NAME (a list's rows share their names, the text
    /// tells them apart), or with NAME "..", its row; null if none.
    /// </summary>
    private static GameObject LabelledWidget(string arg)
    {
        string name;
        string text = TakeToken(arg, out name);
        if (IsButtonDrawn(text))
        {
            return null;
        }
        foreach (UnityEngine.Object o in UnityEngine.Object.FindObjectsOfType(typeof(UILabel)))
        {
            UILabel label = (UILabel)o;
            Transform row = label.transform.parent;
            if (label.enabled && label.text == text && label.gameObject.activeInHierarchy && VisibleWindowOf(label.transform) != null)
            {
                if (name.Length == 0)
                {
                    return label.gameObject;
                }
                if (name == "..")
                {
                    return row.gameObject;
                }
                for (int i = 0; i < row.GetChildCount(); i++)
                {
                    if (row.GetChild(i).name == name)
                    {
                        return row.GetChild(i).gameObject;
                    }
                }
            }
        }
        return null;
    }

    private void ClickButton(string text)
    {
        if (!IsButtonDrawn(text))
        {
            mOut.WriteLine("error: no button \"" + text + "\"");
            return;
        }
        mOut.WriteLine("click button \"" + text + "\"");
        GUI.ClickNext(text);
        RunFrames(1);
    }

    private static bool IsButtonDrawn(string text)
    {
        foreach (string drawn in GUI.Drawn)
        {
            if (drawn.StartsWith("Button ") && drawn.EndsWith("] " + text))
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// A button whose collider is off takes no clicks (UI_Extensions.Enable switches it off).
    /// </summary>
    private static bool IsDisabled(GameObject go)
    {
        BoxCollider[] boxes = go.GetComponents<BoxCollider>();
        return boxes.Length > 0 && !boxes[0].enabled;
    }

    /// <summary>
    /// Taps the screen where the ground point (X, 0, Z) shows, or the ground under a scene object:
    /// the mouse goes there and its first button is pressed in one frame and released in the next.
    /// </summary>
    private void Tap(string arg)
    {
        string[] words = arg.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        float x;
        float z;
        if (words.Length != 2 || !float.TryParse(words[0], NumberStyles.Float, CultureInfo.InvariantCulture, out x)
            || !float.TryParse(words[1], NumberStyles.Float, CultureInfo.InvariantCulture, out z))
        {
            GameObject target = FindWidget(arg);
            if (target == null)
            {
                mOut.WriteLine("error: no object " + arg);
                return;
            }
            x = target.transform.position.x;
            z = target.transform.position.z;
        }
        if (Camera.main == null)
        {
            mOut.WriteLine("error: no camera");
            return;
        }
        Vector3 screen = Camera.main.WorldToScreenPoint(new Vector3(x, 0f, z));
        Input.mousePosition = new Vector3(screen.x, screen.y, 0f);
        Input.Press(KeyCode.Mouse0);
        mOut.WriteLine("tap (" + x.ToString("0.0", CultureInfo.InvariantCulture) + ", " + z.ToString("0.0", CultureInfo.InvariantCulture) + ")");
        RunFrames(2);
    }

    /// <summary>
    /// drag X Z: drags the map until the ground point (X, Z) is at the screen's centre, as a person
    /// pans to a far place: the finger goes down at the centre and moves each frame a tenth of the
    /// point's way to the centre (40 pixels at most); it is lifted and put down at the centre again
    /// before it leaves the screen. An error if the point is not at the centre after 1200 frames.
    /// </summary>
    private void Drag(string arg)
    {
        string[] words = arg.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        float x;
        float z;
        if (words.Length != 2 || !float.TryParse(words[0], NumberStyles.Float, CultureInfo.InvariantCulture, out x)
            || !float.TryParse(words[1], NumberStyles.Float, CultureInfo.InvariantCulture, out z) || Camera.main == null)
        {
            mOut.WriteLine("error: drag takes X Z, on a scene with a camera");
            return;
        }
        Vector2 centre = new Vector2(Screen.width / 2f, Screen.height / 2f);
        Vector2 finger = centre;
        bool reached = false;
        for (int frame = 0; frame < 1200 && !Stopped; frame++)
        {
            Vector3 point = Camera.main.WorldToScreenPoint(new Vector3(x, 0f, z));
            Vector2 gap = centre - new Vector2(point.x, point.y);
            if (gap.magnitude < 5f)
            {
                reached = true;
                break;
            }
            finger += gap.magnitude > 400f ? gap.normalized * 40f : gap * 0.1f;
            if (finger.x < 0f || finger.y < 0f || finger.x > Screen.width || finger.y > Screen.height)
            {
                // Lifted for a frame.
                RunFrames(1);
                finger = centre;
                continue;
            }
            Input.mousePosition = new Vector3(finger.x, finger.y, 0f);
            Input.Press(KeyCode.Mouse0);
            RunFrames(1);
        }
        RunFrames(1);
        mOut.WriteLine((reached ? "drag (" : "error: the map did not move to (") + x.ToString("0.0", CultureInfo.InvariantCulture) + ", "
            + z.ToString("0.0", CultureInfo.InvariantCulture) + ")");
    }

    /// <summary>
    /// Sets a slider's value (0 to 1) as dragging it would, so its change message runs.
    /// </summary>
    private void Slide(string arg)
    {
        string rest;
        string path = TakeToken(arg, out rest);
        float value;
        GameObject target = FindWidget(path);
        UISlider[] sliders = target != null ? target.GetComponents<UISlider>() : new UISlider[0];
        if (sliders.Length == 0 || !float.TryParse(rest, NumberStyles.Float, CultureInfo.InvariantCulture, out value))
        {
            mOut.WriteLine("error: no slider " + path + " or no value");
            return;
        }
        sliders[0].sliderValue = value;
        mOut.WriteLine("slide " + PathOf(target.transform) + " " + sliders[0].sliderValue.ToString("0.00", CultureInfo.InvariantCulture));
        RunFrames(1);
    }

    private void TypeText(string arg)
    {
        string rest;
        string path = TakeToken(arg, out rest);
        string text = Unquote(rest);
        int hash = path.IndexOf('#');
        if (hash >= 0 && (path.StartsWith("#") || path.StartsWith("TextField#")))
        {
            GUI.TypeNext(int.Parse(path.Substring(hash + 1), CultureInfo.InvariantCulture), text);
            mOut.WriteLine("type " + path + " \"" + text + "\"");
            RunFrames(1);
            return;
        }
        GameObject target = FindWidget(path);
        if (target == null)
        {
            mOut.WriteLine("error: no widget " + path);
            return;
        }
        AocGUIText[] fields = target.GetComponents<AocGUIText>();
        if (fields.Length == 0)
        {
            mOut.WriteLine("error: no text field at " + PathOf(target.transform));
            return;
        }
        fields[0].mContent = text;
        mOut.WriteLine("type " + PathOf(target.transform) + " \"" + text + "\"");
        RunFrames(1);
    }

    private void WaitFor(string arg)
    {
        string text = arg;
        int max = 600;
        if (arg.StartsWith("\""))
        {
            string rest;
            text = TakeToken(arg, out rest);
            if (rest.Length > 0)
            {
                max = int.Parse(rest, CultureInfo.InvariantCulture);
            }
        }
        else
        {
            int space = arg.LastIndexOf(' ');
            int n;
            if (space > 0 && int.TryParse(arg.Substring(space + 1), NumberStyles.Integer, CultureInfo.InvariantCulture, out n))
            {
                text = arg.Substring(0, space).Trim();
                max = n;
            }
        }
        for (int frames = 0; frames <= max && !Stopped; frames++)
        {
            if (Show().Contains(text))
            {
                mOut.WriteLine("found \"" + text + "\" after " + frames + " frames");
                return;
            }
            RunFrames(1);
        }
        mOut.WriteLine("error: \"" + text + "\" not shown after " + max + " frames");
    }

    // ---- the scene as the person sees it ----

    /// <summary>
    /// The active object whose path from a scene root is the given path or ends with it,
    /// preferring one in a visible window; null if none. Looks only, creating nothing.
    /// </summary>
    private GameObject FindWidget(string path)
    {
        path = path.Trim('/');
        GameObject found = null;
        foreach (UnityEngine.Object o in UnityEngine.Object.FindObjectsOfType(typeof(Transform)))
        {
            Transform t = (Transform)o;
            string full = PathOf(t);
            if (full == path || full.EndsWith("/" + path))
            {
                if (VisibleWindowOf(t) != null)
                {
                    return t.gameObject;
                }
                if (found == null)
                {
                    found = t.gameObject;
                }
            }
        }
        return found;
    }

    private static string PathOf(Transform t)
    {
        string path = t.name;
        for (Transform p = t.parent; p != null; p = p.parent)
        {
            path = p.name + "/" + path;
        }
        return path;
    }

    /// <summary>
    /// The visible window whose object (a child of a scene root, the anchor) holds t; null if none.
    /// </summary>
    private static UIWindow VisibleWindowOf(Transform t)
    {
        if (t.parent == null)
        {
            return null;
        }
        Transform top = t;
        while (top.parent.parent != null)
        {
            top = top.parent;
        }
        UIWindow window = UIWindowManager.Singleton.GetUIWindow(top.name);
        return window != null && window.mUIObject == top.gameObject && window.IsVisible ? window : null;
    }

    /// <summary>
    /// Every visible window, and every other object with widgets under the anchors, with its
    /// active widgets; then the scene's own objects (those the client made: the terrain, the
    /// buildings' models) with their positions; then what OnGUI drew in the last frame.
    /// </summary>
    private static string Show()
    {
        StringBuilder text = new StringBuilder();
        List<GameObject> anchors = new List<GameObject>();
        foreach (GameObject anchor in UIWindowManager.Singleton.AnchorObject)
        {
            if (anchor != null && !anchors.Contains(anchor))
            {
                anchors.Add(anchor);
            }
        }
        foreach (GameObject anchor in anchors)
        {
            foreach (Transform child in anchor.transform)
            {
                if (!child.gameObject.activeInHierarchy)
                {
                    continue;
                }
                UIWindow window = UIWindowManager.Singleton.GetUIWindow(child.name);
                bool isWindow = window != null && window.mUIObject == child.gameObject;
                if (isWindow && !window.IsVisible)
                {
                    continue;
                }
                StringBuilder widgets = new StringBuilder();
                ListWidgets(child, ".", widgets);
                if (isWindow)
                {
                    text.AppendLine("window " + window.mPrefabName + " (" + PathOf(child) + ")");
                }
                else if (widgets.Length > 0)
                {
                    text.AppendLine("object " + PathOf(child));
                }
                text.Append(widgets);
            }
        }
        text.AppendLine("scene:");
        foreach (GameObject go in UnityEngine.Object.FindObjectsOfType(typeof(GameObject)))
        {
            Transform parent = go.transform.parent;
            if (go.activeInHierarchy && !sPlayerObjects.Contains(go)
                && (parent == null || (parent.parent == null && !sPlayerObjects.Contains(parent.gameObject))))
            {
                text.AppendLine("  " + PathOf(go.transform) + "  at " + go.transform.position);
            }
        }
        text.AppendLine("gui:");
        foreach (string drawn in GUI.Drawn)
        {
            text.AppendLine("  " + drawn.Replace("\n", "\\n"));
        }
        return text.ToString();
    }

    private static void ListWidgets(Transform t, string path, StringBuilder text)
    {
        string description = Describe(t.gameObject);
        if (description.Length > 0)
        {
            text.AppendLine("  " + path + "  " + description);
        }
        foreach (Transform child in t)
        {
            if (child.gameObject.activeInHierarchy)
            {
                ListWidgets(child, path == "." ? child.name : path + "/" + child.name, text);
            }
        }
    }

    private static string Describe(GameObject go)
    {
        List<string> parts = new List<string>();
        foreach (UILabel label in go.GetComponents<UILabel>())
        {
            if (label.enabled)
            {
                parts.Add("label \"" + label.text.Replace("\n", "\\n") + "\"");
            }
        }
        foreach (UISprite sprite in go.GetComponents<UISprite>())
        {
            if (sprite.enabled)
            {
                parts.Add(string.IsNullOrEmpty(sprite.spriteName) ? "sprite" : "sprite " + sprite.spriteName);
            }
        }
        foreach (UICheckbox box in go.GetComponents<UICheckbox>())
        {
            if (box.enabled)
            {
                parts.Add("checkbox " + (box.isChecked ? "[x]" : "[ ]"));
            }
        }
        foreach (UISlider slider in go.GetComponents<UISlider>())
        {
            parts.Add("slider " + slider.sliderValue.ToString("0.00", CultureInfo.InvariantCulture));
        }
        foreach (AocGUIText field in go.GetComponents<AocGUIText>())
        {
            if (field.enabled)
            {
                parts.Add("field \"" + field.mContent + "\"");
            }
        }
        if (go.GetComponents<UIMouseClick>().Length > 0 || go.GetComponents<UIMousePress>().Length > 0
            || go.GetComponents<UITouchClick>().Length > 0 || go.GetComponents<UIImageButton>().Length > 0)
        {
            parts.Add(IsDisabled(go) ? "button (disabled)" : "button");
        }
        return string.Join("; ", parts);
    }

    // ---- command line words ----

    /// <summary>
    /// The first word (or "quoted words") of s; rest is what follows, trimmed.
    /// </summary>
    private static string TakeToken(string s, out string rest)
    {
        s = s.Trim();
        int end;
        string token;
        if (s.StartsWith("\""))
        {
            end = s.IndexOf('"', 1);
            if (end < 0)
            {
                end = s.Length;
            }
            token = s.Substring(1, end - 1);
            end = Math.Min(end + 1, s.Length);
        }
        else
        {
            end = s.IndexOf(' ');
            if (end < 0)
            {
                end = s.Length;
            }
            token = s.Substring(0, end);
        }
        rest = s.Substring(end).Trim();
        return token;
    }

    private static string Unquote(string s)
    {
        s = s.Trim();
        return s.Length >= 2 && s.StartsWith("\"") && s.EndsWith("\"") ? s.Substring(1, s.Length - 2) : s;
    }
}
