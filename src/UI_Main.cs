/*
 * Creates the main screen windows at fixed screen anchors and gives static access to them through
 * the first instance built. The visibility setters apply the requested state, except in viewer
 * mode, where the resource, left and main menu windows are forced hidden. UpdateMenuType works out
 * the current kind of view and passes it to the main menu and the right window.
 */
using UnityEngine;

public class UI_Main
{
    /// <summary>
    /// Set by the first constructor call; the static accessors read through it, so a UI_Main must
    /// exist before they are used.
    /// </summary>
    public static UI_Main Instance;
    public enum MainMenuType
    {
        Castle = 1,
        Province = 2,
        World = 3,
        Fortress = 4,
        FriendCastle = 5,
        FriendProvince = 6,
    }

    private UI_MainMenu pMainMenu;
    private UI_LeftMain pLeftMain;
    private UI_RightMain pRightMain;
    private UI_Resource pResourceUI;
    private UI_PlayerInfo pPlayerInfo;
    private UI_PlayerResources pPlayerInfoResource;

    /// <summary>
    /// A second construction logs an error and keeps the first Instance, but still creates its own
    /// set of windows.
    /// </summary>
    public UI_Main()
    {
        if (Instance == null)
            Instance = this;
        else
            Debug.LogError("UI_Main.UI_Main");

        pMainMenu = UIWindowManager.Singleton.CreateWindow<UI_MainMenu>(UIWindowManager.Anchor.Bottom);
        pLeftMain = UIWindowManager.Singleton.CreateWindow<UI_LeftMain>(UIWindowManager.Anchor.Left);
        pRightMain = UIWindowManager.Singleton.CreateWindow<UI_RightMain>(UIWindowManager.Anchor.BottomRight);
        pResourceUI = UIWindowManager.Singleton.CreateWindow<UI_Resource>(UIWindowManager.Anchor.TopRight);
        pPlayerInfo = UIWindowManager.Singleton.CreateWindow<UI_PlayerInfo>(UIWindowManager.Anchor.TopLeft);

        pPlayerInfoResource = UIWindowManager.Singleton.CreateWindow<UI_PlayerResources>(UIWindowManager.Anchor.TopLeft);
    }

    public static UI_Resource ResourceUI { get { return Instance.pResourceUI; } }
    public static UI_PlayerInfo PlayerUI { get { return Instance.pPlayerInfo; } }
    public static UI_LeftMain LeftUI { get { return Instance.pLeftMain; } }
    public static UI_RightMain RightUI { get { return Instance.pRightMain; } }
    public static UI_MainMenu MainUI { get { return Instance.pMainMenu; } }
    public static UI_PlayerResources UI_PlayerResources { get { return Instance.pPlayerInfoResource; } }

    /// <summary>
    /// The resource and player resource windows always share one visibility.
    /// </summary>
    public void SetResourceUIVIsible(bool val)
    {
        if (GameData.GameLogic.IsViewerMode)
        {
            pResourceUI.Visible = false;
            pPlayerInfoResource.Visible = false;
        }
        else
        {
            pResourceUI.Visible = val;
            pPlayerInfoResource.Visible = val;
        }
    }

    public void SetPlayerInfoUIVIsible(bool val)
    {
        pPlayerInfo.Visible = val;
    }
    /// <summary>
    /// In viewer mode the quest list and knight list windows are also asked to hide, along with the
    /// left window.
    /// </summary>
    public void SetLeftMainUIVIsible(bool val)
    {
        if (GameData.GameLogic.IsViewerMode)
        {
            pLeftMain.Visible = false;
            UIWindowManager.Singleton.TryToHideWindow<UI_QuestList>();
            UIWindowManager.Singleton.TryToHideWindow<UI_KnightList>();
        }
        else
        {
            pLeftMain.Visible = val;
        }
    }

    public void SetRightMainUIVIsible(bool val)
    {
        pRightMain.Visible = val;
    }

    public void SetMainMenuUIVIsible(bool val)
    {
        if (GameData.GameLogic.IsViewerMode)
        {
            pMainMenu.Visible = false;
        }
        else
        {
            pMainMenu.Visible = val;
        }
    }

    private MainMenuType MenuType { get; set; }
    /// <summary>
    /// Castle and province views are split by whether the current territory is the player's empire,
    /// and otherwise get the Friend types. A fortress has one type, and anything else is treated as
    /// World.
    /// </summary>
    public void UpdateMenuType()
    {
        if (Global_Func.isCastle())
        {
            if( GameData.GameLogic.CurrentTerritory == GameData.GameLogic.GetEmpire())
                MenuType = MainMenuType.Castle;
            else
                MenuType = MainMenuType.FriendCastle;
        }
        else if (Global_Func.isProvince())
        {
            if (GameData.GameLogic.CurrentTerritory == GameData.GameLogic.GetEmpire())
                MenuType = MainMenuType.Province;
            else
                MenuType = MainMenuType.FriendProvince;
        }
        else if (Global_Func.isFortress())
        {
            MenuType = MainMenuType.Fortress;
        }
        else
        {
            MenuType = MainMenuType.World;
        }

        // The main menu and the right window always receive the same type.
        pMainMenu.MainMenuType = MenuType;
        pRightMain.MainMenuType = MenuType;
        
    }

    /// <summary>
    /// Passes one flag to all five setters, so in viewer mode a true value still leaves three of
    /// the windows hidden.
    /// </summary>
    public void ShowAllMain( bool visible )
    {
        SetResourceUIVIsible( visible );
        SetPlayerInfoUIVIsible( visible );
        SetLeftMainUIVIsible( visible );
        SetRightMainUIVIsible( visible );
        SetMainMenuUIVIsible( visible );
    }
}
