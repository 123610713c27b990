/*
 * Shows another player's fortress with owner details, opens a scout information window beside it,
 * and offers scout and attack actions. OnShow opens the scout window, puts the building into view
 * mode and hides the protection message. Once the show effect ends, Init_UI_Interface disables
 * both actions and shows a sized message if the target is in peace time or IsTargetAlliance holds.
 * Each action first checks whether the player may invade; if not, a peace-treaty prompt can stop
 * the treaty and continue. Picking a knight sends a dispatch request to the building's position.
 */
using UnityEngine;

public class UI_OtherFortressInfo : UIGameWindow
{
    #region Init

    protected UILabel fortname;
    protected UISprite head_pic;
    protected UILabel name;
    protected UILabel prestige;
    protected UILabel allicance;
	protected UIImageButton Image_Button_view;
    protected UIImageButton Image_Button_attack;

    protected UILabel lbl_tex_message;
    protected UISprite message_notice;
    protected UISlicedSprite message_bk;
    protected Transform messagePanel;
    /// <summary>
    /// Set through Building before showing; read without null checks by the protection check,
    /// scouting, attack and the scout window.
    /// </summary>
    protected BuildingSuper mBuilding { get; set; }

    #endregion

    #region Method

    public override void OnCreate()
    {
        base.OnCreate();

        DeleteAfterHideInSmallMemMode = true;

        Init_UI_Form();
    }

    public override void OnHide()
    {
        base.OnHide();

        NewBuildingMgr.Mgr.SetViewBuildMode(null);
        // Also hides the scout information window opened in OnShow.
        UIWindowManager.Singleton.TryToHideWindow<UI_ScoutInformation>();
    }

    public override void OnShow() {
        base.OnShow();

        ShowSoutInfoUI();

        NewBuildingMgr.Mgr.SetViewBuildMode(mBuilding);

        UIConditionManager.PlayerAudio(mUIObject, mBuilding);

        // The message starts hidden; Init_UI_Interface shows it later if needed.
        messagePanel.gameObject.SetActiveRecursively(false);
	}

    #endregion

    #region Property
    public BuildingSuper Building
    {
        set { this.mBuilding = value; }
    }

    public string FortressName
    {
        set { this.fortname.text = value; }
    }

    public string Head_pic
    {
        set { this.head_pic.spriteName = value; }
    }

    public string Name
    {
        set { this.name.text = value; }
    }

    public int Prestige
    {
        set { this.prestige.text = value.ToString(); }
    }

    public string Allicance
    {
        set { this.allicance.text = value; }
    }


    #endregion      


    #region My Method

    protected void Init_UI_Form()
    {

        fortname = this.GetChildComponent<UILabel>("fortname");
        head_pic = this.GetChildComponent<UISprite>("head_pic");
        name = this.GetChildComponent<UILabel>("name");
        prestige = this.GetChildComponent<UILabel>("prestige");
        allicance = this.GetChildComponent<UILabel>("allicance");
        Image_Button_view = this.GetChildComponent<UIImageButton>("btn_view");
        Image_Button_attack = this.GetChildComponent<UIImageButton>("btn_attack");
        lbl_tex_message = this.GetChildComponent<UILabel>("lbl_tex_message");
        message_notice = this.GetChildComponent<UISprite>("message_notice");
        message_bk = this.GetChildComponent<UISlicedSprite>("message_bk");
        messagePanel = UIToolkits.FindChild(mUIObject.transform, "messagePanel");

        this.AddChildComponentMouseClick("btn_view", OnView);
        this.AddChildComponentMouseClick("btn_attack",this.OnAttack);        
        this.AddChildComponentMouseClick("btn_close",this.OnClose);
    }

    /// <summary>
    /// 其他状态执行后执行
    /// </summary>
    protected void Init_UI_Interface()
    {
        // Peace-time text wins when both checks hold; either one disables both buttons.
        bool isPeace = GameData.GameLogic.CurrentTerritory.IsTargetInPeaceTime(mBuilding.mUnion.mData);
        bool isAlliance = GameData.GameLogic.CurrentTerritory.IsTargetAlliance(mBuilding.mUnion.mData);
        bool enableBtn = !(isPeace || isAlliance);
        if (enableBtn)
        {
            messagePanel.gameObject.SetActiveRecursively(false);
        }
        else
        {
            if (isPeace)
            {
                lbl_tex_message.text = GameData.Language["UI_PeaceTreaty_TargetProtected"];
            }
            else if (isAlliance)
            {
                lbl_tex_message.text = GameData.Language["UI_Alliance_TargetProtected"];
            }

            // Background width is the label's scale.x times relativeSize.x plus 60. The notice
            // icon sits half that width left of the background's x, plus 10, and the label sits 30
            // right of the icon. Scale 20 and relative width 10 give a width of 260; with the
            // background at x 0, the icon goes to -120 and the label to -90.
            float widthUI = 0;
            Vector3 localVec3;
            localVec3 = new Vector3();
            
            //调整tip的长度
            widthUI = lbl_tex_message.gameObject.transform.localScale.x * lbl_tex_message.relativeSize.x + 60;
            localVec3  = message_bk.gameObject.transform.localScale;
            localVec3  = new Vector3 (widthUI, localVec3.y, localVec3.z);
            message_bk.gameObject.transform.localScale = localVec3;

            //调整背景位置
            widthUI = -widthUI/2+message_bk.gameObject.transform.localPosition.x+10;
            localVec3 = message_notice.gameObject.transform.localPosition;
            localVec3 = new Vector3(widthUI, localVec3.y, localVec3.z);
            message_notice.gameObject.transform.localPosition = localVec3;

            //调整label位置
            widthUI = message_notice.gameObject.transform.localPosition.x+30;
            localVec3 = lbl_tex_message.gameObject.transform.localPosition;
            localVec3 = new Vector3(widthUI  , localVec3.y, localVec3.z);
            lbl_tex_message.gameObject.transform.localPosition = localVec3;
            
            messagePanel.gameObject.SetActiveRecursively(true);
        }
        


        //协议按钮
        Image_Button_view.Enable(enableBtn);
        Image_Button_attack.Enable(enableBtn);

    }
    //侦查
    private void OnView(object obj ,UIMouseClick.ClickArgs args) {
        // If invasion is allowed, the window hides and scouting starts. Otherwise the peace-treaty
        // box opens: confirming hides this window, calls StopPraceTreaty and scouts, while
        // cancelling only hides the window.
        bool IsCanInvasion = GameData.GameLogic.CurrentTerritory.IsPlayerCanInvasion();
        if (IsCanInvasion)
        {
            this.HideWindow();
            Scout();
        }
        else
        {
            UI_MessageBox2.ShowWindow(GameData.Language["UI_PeaceTreaty_Title"],
                  GameData.Language["UI_PeaceTreaty_Content"], (object context) =>
                  {
                      HideWindow();
                      GameData.GameLogic.CurrentTerritory.Session.StopPraceTreaty();
                      Scout();
                  },
                  (object context) =>
                  {
                      HideWindow();
                      return;
                  });
        }
    }
    //侦查－１
    private void Scout()
    {
        UI_KnightBattleBase knightWindow = UIWindowManager.Singleton.CreateWindow<UI_KnightBattleBase>();     
        
        knightWindow.SetBattleData(mBuilding, Enum_BattleAction.Scout, false);
        // Picking a knight requests a dispatch to the building's position at that moment with the
        // Scout action.
        knightWindow.Action = (int knightID) =>
        {
            Data_Building building = mBuilding.mUnion.mData;
            GameData.GameLogic.CurrentTerritory.Session.Request<TerritoryMessage.RPC_C2GS_DispatchKnight>(new TerritoryMessage.RPC_C2GS_DispatchKnight()
            {
                knight = knightID,
                targetPosition = building.Position,
                schemaAction = (int)Enum_BattleAction.Scout
            });
        };
        
        knightWindow.ShowDialogWindow();
    }

    //攻打
    private void OnAttack(object obj, UIMouseClick.ClickArgs args)
    {
        // Same invasion check and prompt as OnView, leading to KnightBattle instead of Scout.
        bool IsCanInvasion = GameData.GameLogic.CurrentTerritory.IsPlayerCanInvasion();
        if (IsCanInvasion)
        {
            this.HideWindow();
            KnightBattle();
        }
        else
        {
            UI_MessageBox2.ShowWindow(GameData.Language["UI_PeaceTreaty_Title"],
                 GameData.Language["UI_PeaceTreaty_Content"], (object context) =>
                 {
                     HideWindow();
                     GameData.GameLogic.CurrentTerritory.Session.StopPraceTreaty();
                     KnightBattle();
                 },
                 (object context) =>
                 {
                     HideWindow();
                     return;
                 });
        }
    }

    //攻打－1
    private void KnightBattle()
    {
        // Attack uses UI_KnightBattle opened with ShowWindow, not as a dialog.
        UI_KnightBattle knightWindow = UIWindowManager.Singleton.CreateWindow<UI_KnightBattle>();
        knightWindow.SetBattleData(mBuilding, Enum_BattleAction.Attack, true);
        // Logs the target data, requests the Attack dispatch, then hides this window.
        knightWindow.Action = ( int knightID) =>
        {
            Data_Building building = mBuilding.mUnion.mData;
            Debug.Log(string.Format("terr = {0}, player = {1}, ter = {2}, scene = {3}", building.Territory, GameData.GameLogic.mUser.mPlayer, building.Position, building.Scene));
            GameData.GameLogic.CurrentTerritory.Session.Request<TerritoryMessage.RPC_C2GS_DispatchKnight>(new TerritoryMessage.RPC_C2GS_DispatchKnight()
            {
                knight = knightID,
                targetPosition = building.Position,
                schemaAction = (int)Enum_BattleAction.Attack
            });
            HideWindow();
        };
        knightWindow.ShowWindow();
    }

    private void OnClose(object obj, UIMouseClick.ClickArgs args)
    {
        HideWindow();
    }

    public override void OnShowEffectPlayOver()
    {
        base.OnShowEffectPlayOver();
        // Runs after the show effect, so button state and message follow the protection status on
        // every appearance.
        Init_UI_Interface();
    }

    /// <summary>
    /// 显示侦查ui
    /// </summary>
    private void ShowSoutInfoUI()
    {
        // A scout window is requested on every show, displayed, and then given this building with
        // ScoutType.Castle.
        UI_ScoutInformation mScoutInformationUI = UIWindowManager.Singleton.CreateWindow<UI_ScoutInformation>();
        mScoutInformationUI.ShowWindow();
        mScoutInformationUI.SetData(mBuilding, ScoutType.Castle);
    }
    #endregion   
}
