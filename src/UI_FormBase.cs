/*
 * Drives a building's detail window: the title with its level, the upgrade and demolish or cancel
 * buttons, and a UI_UpgradeBenefits panel listing what the next level unlocks and costs. A caller
 * passes the building to RegisterSelf, and OnShow then binds it through InternalRegisterSelf. That
 * binding captures the default layout once and fills the benefit rows. While the window is
 * visible, OnUpdate refreshes the text and button states every frame. The button handlers close
 * the window and then request an upgrade, ask to confirm a demolish or cancel, or open speed-up
 * options.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class UI_FormBase : UIGameWindow
{
    protected BuildingSuper building;
    protected UISlicedSprite windows_bk;
    protected UILabel title;
    protected UIImageButton close;
    protected UIImageButton btn_upgrade;
    protected UIImageButton btn_demolish;
    protected UIConditionManager.ConditionInfo mCandition;
    /// <summary>
    /// Building queued by RegisterSelf; it becomes the active building only when OnShow hands it to
    /// InternalRegisterSelf.
    /// </summary>
    private BuildingSuper internal_building;
    /// <summary>
    /// Layout captured by SavePosition before any resizing; SetBenefitsCount always offsets from
    /// these values, so repeated calls don't pile up shifts.
    /// </summary>
    private Vector3 defaultWindowBKPosition;
    private Vector3 defaultWindowBKScale;
    private Vector3 defaultUpgradePosition;
    private Vector3 defaultDemolishPosition;
    protected UI_UpgradeBenefits upgradeBenefits = new UI_UpgradeBenefits();
    /// <summary>
    /// True until SavePosition has captured the defaults; ClearSavePosition sets it back so the
    /// next registration captures them again.
    /// </summary>
    private bool savePosition = true;

    /// <summary>
    /// Returns the benefits child under the panel. If it is missing, the prefab is instanced and
    /// parented at height y with unit scale and the panel's layer, and left inactive. When the
    /// child already exists, y is ignored.
    /// </summary>
    protected GameObject CreateBenefits(float y)
    {
        Transform root = mNGUIPanel.transform.FindChild("UI_UpgradeBenefits");
        if (null == root)
        {
            GameObject gobj = UIWindowManager.Singleton.InstancePreb("UI_UpgradeBenefits");
            gobj.name = "UI_UpgradeBenefits";
            gobj.transform.parent = mNGUIPanel.transform;
            gobj.transform.localPosition = new Vector3(0, y, 0);
            gobj.transform.localScale = Vector3.one;
            gobj.SetLayerRecursively(mNGUIPanel.gameObject.layer);
            gobj.SetActiveRecursively(false);
            return gobj;
        }
        else
        {
            return root.gameObject;
        }
    }



    public override void OnCreate()
    {
        // Runs first so the FindChild for UI_UpgradeBenefits further down finds the child.
        CreateBenefits(5.0f);
        base.OnCreate();
        mUIFlag |= UIFlagType.kReqOpenShowAni; ;

        windows_bk = (mNGUIPanel.transform.FindChild("windows_bk") as Transform).GetComponent<UISlicedSprite>();
        title = (mNGUIPanel.transform.FindChild("title") as Transform).GetComponent<UILabel>();

        close = (mNGUIPanel.transform.FindChild("close") as Transform).GetComponent<UIImageButton>();
        btn_upgrade = (mNGUIPanel.transform.FindChild("btn_upgrade") as Transform).GetComponent<UIImageButton>();
        btn_demolish = (mNGUIPanel.transform.FindChild("btn_demolish") as Transform).GetComponent<UIImageButton>();

        close.MouseClick(OnClose);
        btn_upgrade.MouseClick(OnClickUpgrade);
        btn_demolish.MouseClick(OnDemolish);

        upgradeBenefits.OnCreate((mNGUIPanel.transform.FindChild("UI_UpgradeBenefits") as Transform).gameObject);
        upgradeBenefits.SpeedButton.AddChildComponentMouseClick(OnSpeed);

        // The type icon in the item requirement slot toggles the item tooltip.
        GameObject item = UIToolkits.FindChild(mUIObject.transform, "item").FindChild("type").gameObject;
        item.AddChildComponentMouseClick(OnShowTips);
    }

    public override void OnShowEffectPlayOver()
    {
        base.OnShowEffectPlayOver();
        // Fills the window as soon as the open animation ends, without waiting for the next
        // OnUpdate.
        UpdateUI();

    }

    public override void OnShow()
    {
        base.OnShow();
        // Binding happens on every show, so a building given to RegisterSelf before showing is
        // picked up here.
        InternalRegisterSelf(internal_building);

        UIConditionManager.PlayerAudio(mUIObject, building);
        NewBuildingMgr.Mgr.SetViewBuildMode(building);
    }

    /// <summary>
    /// The default layout is captured first so the resizing in UpdateBuildingBenefits always starts
    /// from unshifted positions; setting upgradeBenefits.BuildingSuper also refreshes that panel's
    /// requirements.
    /// </summary>
    protected virtual void InternalRegisterSelf(BuildingSuper building)
    {
        SavePosition();
        this.building = building;
        if (upgradeBenefits == null)
        {
            Debug.LogWarning(string.Empty);
            return;
        }

        upgradeBenefits.BuildingSuper = building;


        UpdateBuildingBenefits();
    }

    private void SavePosition()
    {
        if (savePosition)
        {
            defaultUpgradePosition = btn_upgrade.transform.localPosition;
            defaultDemolishPosition = btn_demolish.transform.localPosition;
            defaultWindowBKPosition = windows_bk.transform.localPosition;
            defaultWindowBKScale = windows_bk.transform.localScale;
            savePosition = false;
        }
    }

    protected void ClearSavePosition()
    {
        savePosition = true;
        upgradeBenefits.ClearSavePosition();
    }

    public void RegisterSelf(BuildingSuper building)
    {
        internal_building = building;
    }

    public override void OnUpdate()
    {
        base.OnUpdate();

        if (!Visible)
            return;

        UpdateUI();
    }

    protected virtual void UpdateUI()
    {
        if (building == null)
        {
            return;
        }

        if (building.GetBuildingLevel() > 0)
        {
            // At level 3 this joins the translated name, the translated Lv word and 3 with spaces;
            // level 0 shows the name alone.
            title.text = string.Format("{0} {1} {2}", GameData.Language[building.GetDisplayName()], GameData.Language["Lv"], building.GetBuildingLevel());
        }
        else
        {
            title.text = GameData.Language[building.GetDisplayName()];
        }


        upgradeBenefits.UpdateUI();

        // While an upgrade runs, the demolish button becomes a cancel button, matching the branch
        // taken in OnDemolish.
        bool beUpgrading = building.mUnion.BeUpgrading();

        btn_upgrade.Text(GameData.Language["Upgrade"]);
        btn_demolish.Text(beUpgrading ? GameData.Language["Cancel"] : GameData.Language["Demolish"]);
        btn_upgrade.Enable(IsNotViewerMode && !beUpgrading);

        btn_upgrade.Enable(IsNotViewerMode);
        // In viewer mode the requirement check is skipped, so the button state and requirement
        // text keep the values set above.
        if (GameData.GameLogic.IsViewerMode) return;
        // Checks the requirements for the next level; the result's visibility flag gates the
        // upgrade button and its error text appears under the resource list.
        mCandition = UIConditionManager.UpdateRequire(this.building.GetBuildingType(), this.building.GetBuildingLevel() + 1,this.building);
        this.UpgradeEnabled = mCandition.isVisable;
        upgradeBenefits.RequireText = mCandition.strError;
    }

    private void UpdateBuildingBenefits()
    {
        if (building == null || upgradeBenefits == null)
        {
            return;
        }
        // Dependents are looked up per territory model, so the same building and level can unlock
        // different things in different territories.
        int territoryModel = GameData.GameLogic.GetTerritoryByID(building.mUnion.mData.Territory).TerritoryData.TerritoryModel;
        List<Data_BuildingDependent> list = GameData.Instance.FindBuildingOnDependent(building.GetBuildingType(), building.GetBuildingLevel() + 1, territoryModel);
        // With no dependents, SetBenefits with no arguments takes its default case and shows one
        // blank row.
        if (list == null || list.Count == 0)
        {
            SetBenefits();
            return;
        }
        // Cases fall through from the highest index down, so a list of 3 fills rows 2, 1 and 0.
        // Each row setter also sets the row count, and SetBenefitsCount below sets the final one.
        // With more than three entries only a warning is logged and no row text is set.
        switch (list.Count)
        {
            case 3:
                upgradeBenefits.benefits2 = string.Format(GameData.Language["Allows level {0} {1}"], list[2].DependentBuildingLevel, GameData.Instance.FindBuildingTypeInfoInList((BuildingType)list[2].DependentBuildingType).GetDisplayName());
                goto case 2;
            case 2:
                upgradeBenefits.benefits1 = string.Format(GameData.Language["Allows level {0} {1}"], list[1].DependentBuildingLevel, GameData.Instance.FindBuildingTypeInfoInList((BuildingType)list[1].DependentBuildingType).GetDisplayName());
                goto case 1;
            case 1:
                upgradeBenefits.benefits0 = string.Format(GameData.Language["Allows level {0} {1}"], list[0].DependentBuildingLevel, GameData.Instance.FindBuildingTypeInfoInList((BuildingType)list[0].DependentBuildingType).GetDisplayName());
                break;
            default:
                Debug.LogWarning(string.Format("Type = {0} , Level = {1} , Count = {2} ,  Data_BuildingDependent Error !", building.GetBuildingType(), building.GetBuildingLevel() + 1, list.Count));
                break;
        }
        // Sets the row count to the list length and shifts the window layout to match, before
        // ResetWidget runs.
        SetBenefitsCount(list.Count > 0 ? list.Count : 1);

        ResetWidget();
    }

    private bool UpgradeEnabled
    {
        set
        {
            btn_upgrade.Enable(value);
        }
    }

    public bool ShowUpgrading
    {
        get
        {
            return building.mUnion.BeUpgrading();
        }
    }
    public override void OnHide()
    {
        base.OnHide();
        NewBuildingMgr.Mgr.SetViewBuildMode(null);
    }

    public bool IsNotViewerMode
    {
        get
        {
            return !GameData.GameLogic.IsViewerMode;
        }
    }

    /// <summary>
    /// Grows the window by one label height per extra row. With label height h and Count 3, the
    /// background drops by h and its scale grows by 2h, and both buttons drop by 2h to stay under
    /// the taller panel. Count 1 restores the saved defaults.
    /// </summary>
    private void SetBenefitsCount(int Count)
    {
        upgradeBenefits.BenefitsCount = Count;
        windows_bk.transform.localPosition = defaultWindowBKPosition - new Vector3(0, upgradeBenefits.DefaultBenefitsLabelHight * (Count - 1) / 2);
        windows_bk.transform.localScale = defaultWindowBKScale + new Vector3(0, upgradeBenefits.DefaultBenefitsLabelHight * (Count - 1));
        btn_demolish.transform.localPosition = defaultDemolishPosition - new Vector3(0, upgradeBenefits.DefaultBenefitsLabelHight * (Count - 1));
        btn_upgrade.transform.localPosition = defaultUpgradePosition - new Vector3(0, upgradeBenefits.DefaultBenefitsLabelHight * (Count - 1));
    }

    /// <summary>
    /// Same fall-through as UpdateBuildingBenefits for up to three strings; with none or more than
    /// three it shows a single blank row.
    /// </summary>
    protected void SetBenefits(params string[] value)
    {
        switch (value.Length)
        {
            case 3:
                upgradeBenefits.benefits2 = value[2];
                goto case 2;
            case 2:
                upgradeBenefits.benefits1 = value[1];
                goto case 1;
            case 1:
                upgradeBenefits.benefits0 = value[0];
                SetBenefitsCount(value.Length);
                break;

            default:
                SetBenefitsCount(1);
                upgradeBenefits.benefits0 = string.Empty;
                break;
        }
    }

    protected string[] Benefits
    {
        set
        {
            // Null or empty leaves the current rows unchanged, unlike SetBenefits with no
            // arguments, which blanks them.
            if (value == null || value.Length == 0)
            {
                return;
            }
            else
            {
                SetBenefits(value);
            }
        }
    }

    void OnShowTips(object obj, UIMouseClick.ClickArgs args)
    {
        // Reads the item the next level requires to fill its tooltip; clicking again while the tip
        // is visible hides it.
        Data_BuildingLevelUp result = GameData.Instance.FindBuildingLevelUpInList(building.GetBuildingType(), building.GetBuildingLevel() + 1);
        string key = GameData.GameLogic.mUser.mSession.GetItemKey(result.ItemID);
        var tip = UIWindowManager.Singleton.CreateWindow<UI_PopupInformationTip>(UIWindowManager.Anchor.TopLeft);
        if (!tip.IsVisible)
            tip.InitTips(UIToolkits.FindChild(mUIObject.transform, "item").FindChild("type"), TipStatus.SpecialResources, 370, 110, key);
        else
            tip.HideWindow();
    }

    private void OnClickUpgrade(object sender, UIMouseClick.ClickArgs args)
    {
        // An upgrade already in progress isn't requested again; the window closes either way.
        if (building != null)
        {
            if (!ShowUpgrading)
            {
                building.RequestUpGrade();
            }
        }

        HideWindow();
    }

    protected virtual void OnDemolish(object sender, UIMouseClick.ClickArgs args)
    {
        if (building == null)
        {
            HideWindow();
            return;
        }



        // This window hides before the confirmation box opens.
        HideWindow();

        if (ShowUpgrading)
        {
            UI_MessageBox2.ShowWindow(GameData.Language["TEXTID_BUTTON_Cancel"], string.Format(GameData.Language["TEXTID_LABEL_ConfirmBuildCancel"],
                          GameData.Language[building.GetDisplayName()]), context =>
                          {
                              building.CancelProgress();
                              HideWindow();
                          }, context =>
                          {
                              HideWindow();
                          });
        }
        else
        {
            UI_MessageBox2.ShowWindow(GameData.Language["TEXTID_BUTTON_Demolish"], string.Format(GameData.Language["TEXTID_LABEL_ConfirmBuildDemolish"],
                GameData.Language[building.GetDisplayName()]), context =>
            {
                building.Demolish();
                HideWindow();
                // Demolishing the FortressKnightsHall also switches to the world view of the
                // current territory.
                if (building.mUnion.mData.Type == BuildingType.FortressKnightsHall)
                {
                    GameState.Instance.GotoWorld(GameData.GameLogic.CurrentTerritory);
                }
            }, context =>
            {
                HideWindow();
            });
        }
    }

    protected void OnSpeed(object sender , UIMouseClick.ClickArgs args)
    {
        if (building == null)
        {
            return;
        }
        if (building.mUnion == null)
            return;

        if (building.mUnion.BeUpgrading())
        {
            float leftTime = building.mUnion.mUpgrading.GetLeftTime();
            // Default threshold, replaced by the configured one when config is loaded. With a
            // threshold of 60, 45 left sends a quick speed-up request directly, while 300 left
            // opens the item window.
            float quickTimeLine = 60;
            if (GameData.Config != null)
            {
                quickTimeLine = GameData.Config.QuickTimeLine;
            }

            if (leftTime > quickTimeLine)
            {
                // The item window is reused if it exists; each handler is removed before being
                // added, so this form never subscribes twice.
                var window = UIWindowManager.Singleton.GetUIWindow<UI_UseItem>();
                if (window == null)
                {
                    window = UIWindowManager.Singleton.CreateWindow<UI_UseItem>();
                }
                window.Init(ItemCategory.SpeedUp, ItemEffectType.TimeSpeed, building.ID);
                window.Title.text = "Speed Up";
                window.ShowAsChildWindow(false);
                window.OnItemBuyClick -= OnItemBuyClick;
                window.OnItemBuyClick += OnItemBuyClick;
                window.OnItemUseClick -= OnItemUseClick;
                window.OnItemUseClick += OnItemUseClick;
                window.OnClose -= OnItemClose;
                window.OnClose += OnItemClose;
            }
            else {
                GameData.GameLogic.CurrentTerritory.Session.Request
                           (new TerritoryMessage.RPC_C2GS_BuildingQuickSpeedUp() { buildingId = building.mUnion.mData.ID });
            }
        }
    }

    /// <summary>
    /// Unsubscribes this form from the item window when it closes, so a later reuse of that window
    /// doesn't call back into here.
    /// </summary>
    protected void OnItemClose(object ssender, EventArgs se)
    {
        var sender = ssender as UI_UseItem;
        sender.OnItemBuyClick -= OnItemBuyClick;
        sender.OnItemUseClick -= OnItemUseClick;
        sender.OnClose -= OnItemClose;
    }

    protected void OnItemUseClick(object ssender, UI_UseItem.ItemClickArgs es)
    {
        // Applies the chosen item to this building, then closes the item window; buying below
        // leaves the window open so the item can be used next.
        GameData.GameLogic.CurrentTerritory.Session.UseItemForBuildingUpgradeSpeedUp(es.Data.Data.ItemID, building.ID);
        (ssender as UI_UseItem).HideWindow();
    }

    protected void OnItemBuyClick(object ssender, UI_UseItem.ItemClickArgs es)
    {
        GameData.GameLogic.mUser.mSession.BuyMarketItem(es.Data.Data.ItemID, es.Data);
    }

    private void OnClose(object sender, UIMouseClick.ClickArgs args)
    {
        HideWindow();
    }
}
