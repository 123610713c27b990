/*
 * Shows a detail window for one of the player's own fortresses: a title, x/y count labels, and
 * buttons to dispatch a defending knight, enter the fortress, close, or use an item. Callers set
 * Building before showing. OnShow puts that building into view mode and OnHide clears it, while
 * UpdateUIData builds the title from it. The change button opens a shared UI_UseItem window that
 * offers rename and teleport items. This window subscribes to that window's events while it is
 * open and unsubscribes when it closes. Both item choices end in territory session RPCs that carry
 * the building's ID and scene.
 */
using UnityEngine;

public class UI_MineFortressInfo : UIGameWindow
{
    #region Init

    protected UILabel fortname;
    protected UILabel knights;
    protected UILabel buildings;
    protected UILabel barracks;
    protected UILabel archeyranges;
    protected UILabel stables;
    protected UIImageButton btn_dispatch;
    protected UIImageButton btn_enter;
    protected UIImageButton btn_close;
    protected UIImageButton btn_change;

    /// <summary>
    /// Read without null checks by Init_UI_Data, the dispatch callback and the item handlers, so it
    /// must be set before the window shows or its data updates.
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
    }

    public override void OnShow()
    {
        base.OnShow();

        // Holds the building manager in view mode for this building while the window is open;
        // OnHide resets it with null.
        NewBuildingMgr.Mgr.SetViewBuildMode(mBuilding);

        UIConditionManager.PlayerAudio(mUIObject, mBuilding);
    }

    public override void UpdateUIData()
    {
        base.UpdateUIData();

        Init_UI_Data();
    }
    #endregion

    #region Property
    public BuildingSuper Building
    {
        get { return mBuilding; }
        set { mBuilding = value; }
    }

    public string FortressName { get { return fortname.text; } set { fortname.text = value; } }

    /// <summary>
    /// Formats x and y with N0, so floats are rounded and grouped: (1500, 2000) becomes
    /// "1,500/2,000" in an English culture. When x exceeds y, only the first number is wrapped in
    /// an NGUI color tag, so (12, 10) gives "[e92d2d]12[-]/10". Equal values such as (10, 10) stay
    /// uncolored. There is no getter.
    /// </summary>
    public Vector2 Knights
    {
        set
        {
            if (value.x <= value.y)
            {
                knights.text = string.Format("{0:N0}/{1:N0}", value.x, value.y);
            }
            else
            {
                knights.text = string.Format("[e92d2d]{0:N0}[-]/{1:N0}", value.x, value.y);
            }
        }
    }

    /// <summary>
    /// Same formatting and over-limit coloring as Knights, for the buildings label.
    /// </summary>
    public Vector2 Buildings
    {
        set
        {
            if (value.x <= value.y)
            {
                buildings.text = string.Format("{0:N0}/{1:N0}", value.x, value.y);
            }
            else
            {
                buildings.text = string.Format("[e92d2d]{0:N0}[-]/{1:N0}", value.x, value.y);
            }
        }
    }
    

    /// <summary>
    /// Same formatting as Knights, for the barracks label.
    /// </summary>
    public Vector2 Barracks
    {
        set
        {
            if (value.x <= value.y)
            {
                barracks.text = string.Format("{0:N0}/{1:N0}", value.x, value.y);
            }
            else
            {
                barracks.text = string.Format("[e92d2d]{0:N0}[-]/{1:N0}", value.x, value.y);
            }
        }
    }

    public Vector2 Archeyranges
    {
        set
        {
            if (value.x <= value.y)
            {
                archeyranges.text = string.Format("{0:N0}/{1:N0}", value.x, value.y);
            }
            else
            {
                archeyranges.text = string.Format("[e92d2d]{0:N0}[-]/{1:N0}", value.x, value.y);
            }            
        }
    }

    public Vector2 Stables
    {
        set
        {
            if (value.x <= value.y)
            {
                stables.text = string.Format("{0:N0}/{1:N0}", value.x, value.y);
            }
            else
            {
                stables.text = string.Format("[e92d2d]{0:N0}[-]/{1:N0}", value.x, value.y);
            }
        }
    }
    #endregion

    #region My Method

    protected void Init_UI_Form()
    {

        fortname = this.GetChildComponent<UILabel>("fortname");
        knights = this.GetChildComponent<UILabel>("knights");
        buildings = this.GetChildComponent<UILabel>("buildings");
        barracks = this.GetChildComponent<UILabel>("barracks");
        archeyranges = this.GetChildComponent<UILabel>("archeyranges");
        stables = this.GetChildComponent<UILabel>("stables");
        btn_dispatch = this.GetChildComponent<UIImageButton>("btn_dispatch");
        btn_enter = this.GetChildComponent<UIImageButton>("btn_enter");
        btn_close = this.GetChildComponent<UIImageButton>("btn_close");
        btn_change = this.GetChildComponent<UIImageButton>("btn_change");

        this.AddChildComponentMouseClick("btn_dispatch",this.OnDispatch);
        this.AddChildComponentMouseClick("btn_enter",this.OnEnter);        
        this.AddChildComponentMouseClick("btn_close",this.OnClose);
        this.AddChildComponentMouseClick("btn_change",this.OnChange);
    }

    /// <summary>
    /// Starts from the generic title for the building. A non-empty custom name replaces it with
    /// that name followed by the title text built from the building's level and position.
    /// </summary>
    private void Init_UI_Data()
    {
        string name = UIConditionManager.GetUITitleName(mBuilding);
        if(!string.IsNullOrEmpty(mBuilding.mUnion.mData.Name))
        {
            name = mBuilding.mUnion.mData.Name + UIConditionManager.GetUITitleName(mBuilding.mUnion.mData.Level, mBuilding.mUnion.mData.Position);
        }
        FortressName = name;
    }

    //派兵链表-1
    private void OnDispatch(object obj, UIMouseClick.ClickArgs args)
    {
        // This window hides before the knight picker opens as a dialog with the Defend action on
        // this building.
        this.HideWindow();
        var knightWindow = UIWindowManager.Singleton.CreateWindow<UI_KnightBattleBase>();
        knightWindow.SetBattleData(Building, Enum_BattleAction.Defend, true);
        // Runs when a knight is picked. It reads the building data at that moment and requests a
        // dispatch to the building's position with the Defend action.
        knightWindow.KnightAction = (int knightID) =>
        {
            Data_Building building = Building.mUnion.mData;
            GameData.GameLogic.CurrentTerritory.Session.Request<TerritoryMessage.RPC_C2GS_DispatchKnight>(new TerritoryMessage.RPC_C2GS_DispatchKnight()
            {
                knight = knightID,
                targetPosition = building.Position,
                schemaAction = (int)Enum_BattleAction.Defend
            });
        };
        knightWindow.ShowDialogWindow();
    }

    private void OnEnter(object obj, UIMouseClick.ClickArgs args)
    {
        // Entering needs a building of type Fortress; otherwise the click does nothing and the
        // window stays open.
        if (mBuilding == null)
            return;

        if (mBuilding.mUnion.mData.Type!=BuildingType.Fortress)
            return;

        GameState.Instance.GotoFortress(GameData.GameLogic.CurrentTerritory, mBuilding.mUnion.mData.ID);
        HideWindow();
    }

    private void OnClose(object obj, UIMouseClick.ClickArgs args)
    {
        this.HideWindow();
    }

    private void OnChange(object obj, UIMouseClick.ClickArgs args)
    {
        // Reuses the manager's UI_UseItem window if one exists, so the handlers below attach to a
        // window other code may also use.
        UI_UseItem mUseItemUI = UIWindowManager.Singleton.GetUIWindow<UI_UseItem>();
        if (mUseItemUI == null)
            mUseItemUI = UIWindowManager.Singleton.CreateWindow<UI_UseItem>();
        UI_UseItem ui = mUseItemUI;
        ui.Init(new System.Collections.Generic.List<UI_UseItem.UseItemInitData>
            {
                new UI_UseItem.UseItemInitData
                {
                    Category = ItemCategory.Misc,
                    Type = ItemEffectType.RenameFortress
                },
                new UI_UseItem.UseItemInitData
                {
                    Category = ItemCategory.Misc,
                    Type = ItemEffectType.TeleportBuilding
                },
            }, null);
        // Removing each handler before adding it keeps one subscription per event across repeated
        // opens. This OnClose binds to the EventArgs overload.
        mUseItemUI.OnClose -= OnClose;
        mUseItemUI.OnItemBuyClick -= this.OnItemBuyClick;
        mUseItemUI.OnItemUseClick -= this.OnItemUseClick;
        mUseItemUI.OnClose += OnClose;
        mUseItemUI.OnItemBuyClick += this.OnItemBuyClick;
        mUseItemUI.OnItemUseClick += this.OnItemUseClick;
        mUseItemUI.ShowAsChildWindow(false);
        mUseItemUI.Title.text = "War";
        // The item window moves through its tween target; without an AocTweenPosition the default
        // placement is kept.
        AocTweenPosition tweenScript = mUseItemUI.mUIObject.gameObject.GetComponent<AocTweenPosition>();
        if (tweenScript == null)
            return;
        tweenScript.to = new Vector3(0, 0, -100);
    }
    /// <summary>
    /// Detaches all three handlers from the item window that closed, so later clicks there no
    /// longer reach this window.
    /// </summary>
    private void OnClose(object ssender, System.EventArgs se)
    {
        UI_UseItem ui = ssender as UI_UseItem;
        ui.OnItemBuyClick -= this.OnItemBuyClick;
        ui.OnItemUseClick -= this.OnItemUseClick;
        ui.OnClose -= OnClose;


    }
    /// <summary>
    /// Hides the item window first; effect types other than rename and teleport do nothing further.
    /// </summary>
    private void OnItemUseClick(object ssender, UI_UseItem.ItemClickArgs es)
    {
        (ssender as UI_UseItem).HideWindow();
        //处理直接使用
        if (es.Data.Data.EffectType == ItemEffectType.RenameFortress)
        {
            // The localized type name, or the custom name if set, is both the prefill and the
            // value treated as unchanged.
            string name = GameData.Language["TEXTID_BUILDING_NAME_" + mBuilding.mUnion.mData.Type.ToString()];
            if (!string.IsNullOrEmpty(mBuilding.mUnion.mData.Name))
            {
                name = mBuilding.mUnion.mData.Name;
            }
            UI_Rename rename = UIWindowManager.Singleton.CreateWindow<UI_Rename>();
            AocTweenPosition tweenScript = rename.mUIObject.gameObject.GetComponent<AocTweenPosition>();
            tweenScript.from = new Vector3(0, 0, -200);
            tweenScript.to = new Vector3(250, 0, -200);
            rename.Name = name;
            // Submitting the unchanged name does nothing. An accepted name is sent with the
            // building ID and scene, and the rename window hides; a rejected one shows
            // FortRenameTips and stays open for another try.
            rename.OK = (string value) =>
            {
                if (value != name)
                {

                    if (Global_Func.IsPermitFortName(value))
                    {
                        GameData.GameLogic.CurrentTerritory.Session.RPC_C2GS_RenameFortress(
                                                                                   value, 
                                                                                   mBuilding.mUnion.mData.ID, 
                                                                                   (int)mBuilding.mUnion.mData.Scene);
                        rename.HideWindow();
                    }
                    else
                    {
                        TUI.Msg(GameData.Language["FortRenameTips"]);
                    }  
                }
            };
            rename.ShowAsChildWindow(false, this);
        }
        else if (es.Data.Data.EffectType == ItemEffectType.TeleportBuilding)
        {
            // Sends the teleport request with 0 as the second argument and the building's scene,
            // then hides this window.
            GameData.GameLogic.CurrentTerritory.Session.RPC_C2GS_BuildingTeleport(
                    mBuilding.mUnion.mData.ID, 
                    0,
                    (int)mBuilding.mUnion.mData.Scene);
            this.HideWindow();
        }
    }

    /// <summary>
    /// Forwards the clicked item's ID and its data to the user session's market purchase.
    /// </summary>
    private void OnItemBuyClick(object ssender, UI_UseItem.ItemClickArgs es)
    {
        GameData.GameLogic.mUser.mSession.BuyMarketItem(es.Data.Data.ItemID, es.Data);
    }

    #endregion      
}
