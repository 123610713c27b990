/// <summary>
/// Which parts of the in-game UI are hidden and which inputs are locked. The hide flags are
/// applied to the main windows by RefreshUI, which Update runs whenever a flag changed. Dialog
/// mode (an NPC talking) and building view mode hide all the main UI and lock the camera and
/// taps.
/// </summary>
public class UIHideController
{
    public bool hideAllMainUI;
    public bool hideMainUI;
    public bool hideLeftMainUI;
    public bool hideRightMainUI;
    public bool hidePlayerUI;
    public bool hideResourceUI;
    public bool hideQuestUI;
    public bool hideKnightUI;
    public bool hideFortressUI = true;

    /// <summary>
    /// Set by a quest that takes the input over: locks the camera and taps on the ground.
    /// </summary>
    public bool LockInputByQuest;

    /// <summary>
    /// UI input (the back key) is locked, e.g. while a purchase is pending.
    /// </summary>
    public bool mLockUIInput;

    private bool mTemporaryLock;

    private string mApplied;

    public bool NPCDialogMode { get; private set; }

    public bool ViewBuildingMode { get; private set; }

    public bool lockCameraMove
    {
        get
        {
            return NPCDialogMode || LockInputByQuest || mTemporaryLock;
        }
    }

    public bool lockInGameTap
    {
        get
        {
            return NPCDialogMode || ViewBuildingMode || LockInputByQuest || mTemporaryLock;
        }
    }

    public void SetDialogMode(bool dialogMode)
    {
        NPCDialogMode = dialogMode;
        RefreshUI();
    }

    public void SetViewBuildMode(bool viewBuildMode)
    {
        ViewBuildingMode = viewBuildMode;
        RefreshUI();
    }

    public void LockUIInputs(bool lockInput)
    {
        mLockUIInput = lockInput;
    }

    public void TemporaryLockGameInputs(bool lockInput)
    {
        mTemporaryLock = lockInput;
    }

    /// <summary>
    /// Applies the flags again if any changed since they were last applied.
    /// </summary>
    public void Update()
    {
        if (UI_Main.Instance != null && State() != mApplied)
        {
            RefreshUI();
        }
    }

    /// <summary>
    /// Shows or hides each main window as the flags say, and sets the menus for the current scene.
    /// </summary>
    public void RefreshUI()
    {
        if (UI_Main.Instance == null)
        {
            return;
        }
        mApplied = State();
        bool all = hideAllMainUI || NPCDialogMode || ViewBuildingMode;
        UI_Main.Instance.SetMainMenuUIVIsible(!(all || hideMainUI));
        UI_Main.Instance.SetLeftMainUIVIsible(!(all || hideLeftMainUI));
        UI_Main.Instance.SetRightMainUIVIsible(!(all || hideRightMainUI));
        UI_Main.Instance.SetPlayerInfoUIVIsible(!(all || hidePlayerUI));
        UI_Main.Instance.SetResourceUIVIsible(!(all || hideResourceUI));
        UI_Main.Instance.UpdateMenuType();
        if (all || hideQuestUI)
        {
            UIWindowManager.Singleton.TryToHideWindow<UI_QuestList>();
        }
        else if (!GameState.Instance.mQuestList.IsVisible)
        {
            GameState.Instance.mQuestList.ShowWindow();
        }
        if (all || hideKnightUI)
        {
            UIWindowManager.Singleton.TryToHideWindow<UI_KnightList>();
        }
        else if (!GameState.Instance.mKnightList.IsVisible)
        {
            GameState.Instance.mKnightList.ShowWindow();
        }
        if (all || hideFortressUI)
        {
            UIWindowManager.Singleton.TryToHideWindow<UI_FortressList>();
        }
        else if (!GameState.Instance.mFortressList.IsVisible)
        {
            GameState.Instance.mFortressList.ShowWindow();
        }
    }

    private string State()
    {
        return string.Join(",", hideAllMainUI, hideMainUI, hideLeftMainUI, hideRightMainUI, hidePlayerUI,
            hideResourceUI, hideQuestUI, hideKnightUI, hideFortressUI, NPCDialogMode, ViewBuildingMode);
    }
}
