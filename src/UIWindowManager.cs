using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Makes and keeps the windows. A window's object is an instance of the prefab named after the
/// window (its class name, or the name given to CreateNGUIWindow), loaded with Resources.Load and
/// placed under the scene anchor object the window asks for ("CenterAnchor", "TopLeftAnchor", …).
/// The manager is a component on its own scene object, made on first use of Singleton, so the
/// frame loop drives it: each frame it calls OnUpdate and OnGUI of every visible window.
/// </summary>
public class UIWindowManager : MonoBehaviour
{
    /// <summary>
    /// Scene anchors; the anchor object is named after the value with "Anchor" appended.
    /// </summary>
    public enum Anchor
    {
        Center,
        Bottom,
        Left,
        Right,
        TopLeft,
        TopRight,
        BottomLeft,
        BottomRight,
    }

    private static UIWindowManager mSingleton;

    private readonly List<UIWindow> mWindows = new List<UIWindow>();

    /// <summary>
    /// Windows whose object is dropped at the frame's end unless they are shown again first.
    /// </summary>
    private readonly List<UIWindow> mDropAtFrameEnd = new List<UIWindow>();

    private GameObject[] mAnchorObject;

    private int mClickFrame = -1;

    public static UIWindowManager Singleton
    {
        get
        {
            if (mSingleton == null)
            {
                new GameObject("UIWindowManager").AddComponent<UIWindowManager>();
            }
            return mSingleton;
        }
    }

    /// <summary>
    /// When set and returning true for a clicked object, the click is swallowed (UITouchClick).
    /// </summary>
    public Func<GameObject, bool> ClickProcesser { get; set; }

    /// <summary>
    /// True in the frame a UI widget took a click, so the game area ignores it.
    /// </summary>
    public bool ClickEvent
    {
        get
        {
            return mClickFrame == Time.frameCount;
        }
    }

    /// <summary>
    /// The anchor objects by Anchor (and AnchorType) value, found in the scene by name.
    /// </summary>
    public GameObject[] AnchorObject
    {
        get
        {
            if (mAnchorObject == null)
            {
                mAnchorObject = new GameObject[(int)AnchorType.DynamicUI + 1];
                for (int i = 0; i < mAnchorObject.Length; i++)
                {
                    string name = i == (int)AnchorType.DynamicUI ? AnchorType.DynamicUI.ToString() : ((Anchor)i).ToString();
                    mAnchorObject[i] = GameObject.Find(name + "Anchor");
                }
            }
            return mAnchorObject;
        }
    }

    private void Awake()
    {
        mSingleton = this;
    }

    private void Update()
    {
        UIDrawer.Singleton.HideUndrawnTexts();
        foreach (UIWindow w in mWindows.ToArray())
        {
            if (w.mUIObject != null && (w.IsVisible || w.uiWindowState == UIWindowStateEnum.Hiding))
            {
                w.OnUpdate();
            }
        }
    }

    /// <summary>
    /// Drops the objects that DestroyPrefab marked, of the windows not shown again since.
    /// </summary>
    private void LateUpdate()
    {
        foreach (UIWindow w in mDropAtFrameEnd)
        {
            if (!w.IsVisible && w.mUIObject != null)
            {
                UnityEngine.Object.Destroy(w.mUIObject);
                w.mUIObject = null;
                w.mNGUIPanel = null;
            }
        }
        mDropAtFrameEnd.Clear();
    }

    private void OnGUI()
    {
        foreach (UIWindow w in mWindows.ToArray())
        {
            if (w.IsVisible)
            {
                w.OnGUI();
            }
        }
    }

    /// <summary>
    /// Marks this frame's click as taken by the UI (see ClickEvent).
    /// </summary>
    public void OnUIClick()
    {
        mClickFrame = Time.frameCount;
    }

    public T CreateWindow<T>() where T : UIWindow, new()
    {
        return CreateWindow<T>(Anchor.Center);
    }

    /// <summary>
    /// Makes the window T (hidden) from the prefab named after the class, under the anchor; a
    /// window T made before is given again while it has its object. One whose object is gone
    /// (dropped after hiding, or with its scene) is forgotten and a fresh window is made, so a
    /// window runs OnCreate once; a window the code keeps in a field makes its object again when
    /// shown.
    /// </summary>
    public T CreateWindow<T>(Anchor anchor) where T : UIWindow, new()
    {
        mWindows.RemoveAll(x => x.GetType() == typeof(T) && x.mUIObject == null);
        T w = (T)mWindows.Find(x => x.GetType() == typeof(T));
        if (w != null)
        {
            return w;
        }
        w = new T();
        w.mAnchor = anchor;
        CreatePrefab(w);
        return w;
    }

    /// <summary>
    /// Makes a plain window (hidden) from the named prefab, under the anchor.
    /// </summary>
    public UIWindow CreateNGUIWindow(string prefabName, Anchor anchor)
    {
        UIWindow w = new UIWindowNGUI();
        w.mPrefabName = prefabName;
        w.mAnchor = anchor;
        CreatePrefab(w);
        return w;
    }

    /// <summary>
    /// Makes the window's object if it has none: the prefab instance under the window's anchor,
    /// then OnCreate; the object starts hidden, and the manager keeps the window.
    /// </summary>
    public void CreatePrefab(UIWindow w)
    {
        if (w.mUIObject != null)
        {
            return;
        }
        if (!mWindows.Contains(w))
        {
            mWindows.Add(w);
        }
        GameObject obj = InstancePreb(w.mPrefabName);
        GameObject anchor = AnchorObject[(int)w.mAnchor];
        if (anchor != null)
        {
            Vector3 pos = obj.transform.localPosition;
            Vector3 scale = obj.transform.localScale;
            obj.transform.parent = anchor.transform;
            obj.transform.localPosition = pos;
            obj.transform.localScale = scale;
        }
        w.mUIObject = obj;
        w.mNGUIPanel = obj.GetComponent<UIPanel>();
        w.uiWindowState = UIWindowStateEnum.Init;
        w.OnCreate();
        obj.SetActiveRecursively(false);
    }

    /// <summary>
    /// A new instance of the named prefab, named like it.
    /// </summary>
    public GameObject InstancePreb(string prefabName)
    {
        GameObject obj = (GameObject)UnityEngine.Object.Instantiate(Resources.Load(prefabName, typeof(GameObject)));
        obj.name = prefabName;
        return obj;
    }

    /// <summary>
    /// Drops the window's object at the frame's end, so what the window holds can still be read
    /// in this frame, and a window shown again in this frame keeps its object; once dropped, the
    /// manager hands out a fresh window (see CreateWindow), and a field that keeps this one makes
    /// the object again on its next show.
    /// </summary>
    public void DestroyPrefab(UIWindow w)
    {
        if (w.mUIObject != null && !mDropAtFrameEnd.Contains(w))
        {
            mDropAtFrameEnd.Add(w);
        }
        w.uiWindowState = UIWindowStateEnum.Init;
    }

    /// <summary>
    /// Hides the window, runs its OnDestory and forgets it.
    /// </summary>
    public void DestroyWindow(UIWindow w)
    {
        if (w == null)
        {
            return;
        }
        w.HideWindow();
        w.OnDestory();
        DestroyPrefab(w);
        mWindows.Remove(w);
    }

    /// <summary>
    /// The window T that has its object; null if none (see CreateWindow).
    /// </summary>
    public T GetUIWindow<T>() where T : UIWindow
    {
        foreach (UIWindow w in mWindows)
        {
            if (w is T && w.mUIObject != null)
            {
                return (T)w;
            }
        }
        return null;
    }

    /// <summary>
    /// The window whose object is the given one.
    /// </summary>
    public UIWindow GetUIWindow(GameObject uiObject)
    {
        foreach (UIWindow w in mWindows)
        {
            if (w.mUIObject == uiObject)
            {
                return w;
            }
        }
        return null;
    }

    /// <summary>
    /// The window whose class (or prefab) has the given name.
    /// </summary>
    public UIWindow GetUIWindow(string name)
    {
        foreach (UIWindow w in mWindows)
        {
            if ((w.GetType().ToString() == name || w.mPrefabName == name) && w.mUIObject != null)
            {
                return w;
            }
        }
        return null;
    }

    /// <summary>
    /// Hides the visible windows having any of the flag bits, except the ones marked
    /// UIFLAG_SHOWUP_MULTIWND.
    /// </summary>
    public void CloseWindowsWithFlag(long flag)
    {
        foreach (UIWindow w in mWindows.ToArray())
        {
            if (w.IsVisible && (w.mUIFlag & flag) != 0 && (w.mUIFlag & (long)UIWindowFlag.UIFLAG_SHOWUP_MULTIWND) == 0)
            {
                w.HideWindow();
            }
        }
    }

    public void TryToHideWindow<T>() where T : UIWindow
    {
        T w = GetUIWindow<T>();
        if (w != null)
        {
            w.HideWindow();
        }
    }

    /// <summary>
    /// Tells every visible window that the game's data changed.
    /// </summary>
    public void UpdateUIData()
    {
        foreach (UIWindow w in mWindows.ToArray())
        {
            UIGameWindow gw = w as UIGameWindow;
            if (gw != null && gw.IsVisible)
            {
                gw.UpdateUIData();
            }
        }
    }

    /// <summary>
    /// The active object called name in a visible window, and that window; null if none.
    /// </summary>
    public GameObject FindUIControll(string name, out UIWindow window)
    {
        foreach (UIWindow w in mWindows)
        {
            if (w.IsVisible && w.mUIObject != null)
            {
                Transform t = UIToolkits.FindExistingChild(w.mUIObject.transform, name);
                if (t != null && t.gameObject.active)
                {
                    window = w;
                    return t.gameObject;
                }
            }
        }
        window = null;
        return null;
    }

    /// <summary>
    /// The screen rectangle of the object called name in a visible window; false if none.
    /// </summary>
    public bool FindUIControllRect(string name, out Rect rect)
    {
        UIWindow window;
        GameObject obj = FindUIControll(name, out window);
        if (obj == null)
        {
            rect = new Rect();
            return false;
        }
        rect = UIToolkits.GetUIObjectScreenRect(obj.transform);
        return true;
    }
}
