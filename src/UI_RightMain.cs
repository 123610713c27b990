/*
 * Right-side menu window with five image buttons found and wired in OnCreate. UpdateUIData hides
 * button0, button1, button3 and the friend list button, then picks the scene button's sprites from
 * the current game state. It shows button0 and the friend list only when viewing a territory other
 * than the player's empire, in castle or province. ChangeScene acts on the current state: castle
 * goes to province, province centers the camera on the town center, world toggles the fortress
 * list, and fortress goes to world.
 */
using System;
using UnityEngine;

public class UI_RightMain : UIGameWindow
{
    private UIImageButton button0;
    private UIImageButton button1;
    private UIImageButton ChangeSceneBtn;
    private UIImageButton button3;
    private UIImageButton friendlist;
    
    /// <summary>
    /// Set through MainMenuType, whose setter refreshes the buttons while the window is visible.
    /// </summary>
    private UI_Main.MainMenuType mainMenuType;
    /// <summary>
    /// Backing value for FriendRequestCount, whose setter also drives the friend button's flashing.
    /// </summary>
    private int friendRequestCount;
    
    public override void OnCreate()
    {
        base.OnCreate();
        
        button0 = this.GetChildComponent<UIImageButton>("button0");
        button1 = this.GetChildComponent<UIImageButton>("button1");
        ChangeSceneBtn = this.GetChildComponent<UIImageButton>("ChangeSceneBtn");
        button3 = this.GetChildComponent<UIImageButton>("button3");
        friendlist = this.GetChildComponent<UIImageButton>("friendlist");
        
        button0.MouseClick(OnClickButton0);
        button1.MouseClick(OnClickButton1);
        ChangeSceneBtn.MouseClick(ChangeScene);
        button3.MouseClick(OnClickButton3);
        friendlist.MouseClick(OnClickfriendlist);
    }
    
    public UI_Main.MainMenuType MainMenuType
    {
        get { return this.mainMenuType; }
        
        set
        {
            this.mainMenuType = value;
            
            switch (this.mainMenuType)
            {
            case UI_Main.MainMenuType.FriendCastle:    // 玩家状态, 好友城堡
            case UI_Main.MainMenuType.FriendProvince:   // 玩家状态, 好友领地
                break;
            }
            
            // When hidden, nothing is refreshed here, so the buttons keep their old state until
            // UpdateUIData runs again.
            if (IsVisible)
            {
                UpdateUIData();
            }
        }
    }
    
    private void OnClickTooltip()
    {
        GameState.Instance.CloseAllPopupWindow();
        
        NewBuildingMgr.Mgr.ShowAllFrocessTips = !NewBuildingMgr.Mgr.ShowAllFrocessTips;
    }
    
    public override void UpdateUIData()
    {
        // Everything optional is hidden first. Only button0 and friendlist can be shown again
        // below, so button1 and button3 stay hidden after each refresh.
        button0.gameObject.SetActiveRecursively(false);
        button1.gameObject.SetActiveRecursively(false);
        button3.gameObject.SetActiveRecursively(false);
        
        friendlist.gameObject.SetActiveRecursively(false);
        
        // ChangeSceneBtn
        if (Global_Func.isCastle())
        {
            ChangeSceneBtn.normalSprite = "UI_Buttons_mps_Normal";
            ChangeSceneBtn.hoverSprite = "UI_Buttons_mps_Over";
            ChangeSceneBtn.pressedSprite = "UI_Buttons_mps_Click";
        }
        else if (Global_Func.isProvince())
        {
            ChangeSceneBtn.normalSprite = "goto_castle_normal";
            ChangeSceneBtn.hoverSprite = "goto_castle_over";
            ChangeSceneBtn.pressedSprite = "goto_castle_click";
        }
        else if (Global_Func.isWorld())
        {
            ChangeSceneBtn.normalSprite = "show_fortress_list_normal";
            ChangeSceneBtn.hoverSprite = "show_fortress_list_over";
            ChangeSceneBtn.pressedSprite = "show_fortress_list_click";
        }
        else if (Global_Func.isFortress())
        {
            ChangeSceneBtn.normalSprite = "UI_Buttons_mps_Pvp_Normal";
            ChangeSceneBtn.hoverSprite = "UI_Buttons_mps_Pvp_Over";
            ChangeSceneBtn.pressedSprite = "UI_Buttons_mps_Pvp_Click";
        }
        
        // If none of the four states matched, the sprite names keep their previous values. The
        // displayed sprite is set to whichever normal sprite is now assigned.
        ChangeSceneBtn.target.spriteName = ChangeSceneBtn.normalSprite;
        
        
        // While viewing another player's castle or province, button0 and the friend list are
        // shown. For the player's own empire, or in world or fortress, both are hidden.
        if (GameData.GameLogic.GetEmpire() != GameData.GameLogic.CurrentTerritory
            && (Global_Func.isCastle() || Global_Func.isProvince()))
        {
            button0.target.spriteName = button0.normalSprite;
            button0.Visible(true);
            
            friendlist.target.spriteName = friendlist.normalSprite;
            friendlist.Visible(true);
        }
        else
        {
            button0.Visible(false);
            friendlist.Visible(false);
        }
    }

    private int FriendRequestCount
    {
        get { return this.friendRequestCount; }
        set 
        {
            this.friendRequestCount = value;
            // The button flashes while the count is positive and stops once it is set to 0 or
            // less.
            friendlist.Flash(value > 0);
        }
    }
    
    private void OnClickfriendlist(System.Object s, UIMouseClick.ClickArgs e)
    {
        // With pending requests, FriendRequest.UpdateUI handles them and its return value becomes
        // the new count. Otherwise the friend list opens after all popups are closed.
        if (this.FriendRequestCount > 0)
        {
            FriendRequest request = GameData.GlobalObject.GetComponent<FriendRequest>();
            this.FriendRequestCount = request.UpdateUI();
        }
        else
        {
            UI_FriendList ui = UIWindowManager.Singleton.GetUIWindow<UI_FriendList>();
            if (ui != null)
            {
                GameState.Instance.CloseAllPopupWindow();
                ui.ShowDialogWindow();
            }
            
            NewBuildingMgr.Mgr.VisibleBuildingIconQuque = false;
        }
    }

    private void OnClickButton0(System.Object s, UIMouseClick.ClickArgs e)
    {
        // Always takes the player back to their own empire's province, whatever territory is being
        // viewed.
        GameState.Instance.GotoProvince(GameData.GameLogic.GetEmpire());
    }
    
    private void OnClickButton1(System.Object s, UIMouseClick.ClickArgs e)
    {
    }
    
    private void MovetoTownCenter()
    {
        // Takes the first TownCenter_pro in the view's building list. If there is none, the camera
        // does not move.
        var building = GameState.Instance.ViewManager.m_buildingList.Find((item) => item.mData.Type == BuildingType.TownCenter_pro);
        if (building == null) return;
        
        // The grid cell is scaled by the map grid size to get the camera target. Cell (3, 5) with
        // size 10 gives (30, 50), with posz mapped to the Vector2's y.
        var pos = Global_Func.GetGridPosition(building.mData.Position, false);
        
        int w = GameState.Instance.ViewManager.showGrid.mapGridSize;
        
        GameState.Instance.mCameraController.AddMoveDest(new Vector2(pos.posx * w, pos.posz * w));
    }
    
    private void ChangeScene(System.Object s, UIMouseClick.ClickArgs e)
    {
        switch (Global_Func.GetCurrentGameState())
        {
        case GAMESTATE.CASTLE:
            GameState.Instance.GotoProvince(GameData.GameLogic.CurrentTerritory);
            break;
            
        case GAMESTATE.PROVINCE:
            MovetoTownCenter();
            break;
            
        case GAMESTATE.WORLD:
                // In the world this toggles the fortress list rather than changing scene.
                ShowFortressList(true); break;
        case GAMESTATE.FROTRESS: 
                GameState.Instance.GotoWorld(GameData.GameLogic.CurrentTerritory); break;
        }
        
    }
    
    private void OnClickButton3(System.Object s, UIMouseClick.ClickArgs e)
    {
    }
    
    private void ShowFortressList(bool isWorld)
    {
        GameState.Instance.mFortressList.IsOnWorld = isWorld;
        // Each call flips the flag, so a second click hides the list again. IsOnWorld is set on
        // every call before the toggle.
        GameState.Instance.mUIHideController.hideFortressUI = !GameState.Instance.mUIHideController.hideFortressUI;
    }
}
