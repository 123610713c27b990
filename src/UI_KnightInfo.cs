/*
 * Shows one knight's attributes in a pop-up window and lets the player rename, recall or dismiss
 * that knight. OnCreate binds the prefab's child widgets and click handlers. Assigning Knight or
 * calling UpdateUIData fills every label from mKnight, while button states are set only once the
 * show effect ends. Renaming chains two more windows: an item-use window first, then a rename
 * window opened from its use event, whose OK callback sends the rename request. Recall and dismiss
 * send session requests and hide this window, and each handler reads mKnight.
 */
using System;

using UnityEngine;


/// <summary>
/// 骑士属性窗口
/// </summary>
class UI_KnightInfo : UIGameWindow
{
    UIImageButton btn_change;
    UIImageButton btn_recall;
    UIImageButton btn_dismiss;
    UIImageButton close;
    UILabel lbl_attack;
    UILabel lbl_location;
    UILabel lbl_experience;
    UILabel lbl_speed;
    UILabel lbl_defense;
    UILabel lbl_status;
    UILabel lbl_upkeep;
    UILabel lbl_loyalty;
    UILabel lbl_cp;
    UILabel name;
    UIImageButton btn_reward;
    KnightAvatar avatar = new KnightAvatar();

    Transform process;
    UILabel process_label;
    UISlider slider;

    public override void OnCreate()
    {
        UIToolkits.ChangePositionZ(this, -50);
        base.OnCreate();
        DeleteAfterHideInSmallMemMode = true;

        // Each lookup needs a child with exactly this name under the panel. FindChild returns null
        // for a missing child and GetComponent on it then throws, so renaming a prefab child means
        // changing it here too.
        btn_change = mNGUIPanel.transform.FindChild("btn_change").GetComponent<UIImageButton>();
        btn_recall = mNGUIPanel.transform.FindChild("btn_recall").GetComponent<UIImageButton>();
        btn_dismiss = mNGUIPanel.transform.FindChild("btn_dismiss").GetComponent<UIImageButton>();
        close = mNGUIPanel.transform.FindChild("close").GetComponent<UIImageButton>();

        lbl_attack = mNGUIPanel.transform.FindChild("lbl_attack").GetComponent<UILabel>();
        lbl_location = mNGUIPanel.transform.FindChild("lbl_location").GetComponent<UILabel>();
        lbl_experience = mNGUIPanel.transform.FindChild("lbl_experience").GetComponent<UILabel>();
        // The avatar helper binds to the knight_avatar child here and receives the knight each
        // time UpdateKnightInfo runs.
        avatar.OnCreate(mNGUIPanel.transform.FindChild("knight_avatar"));
        lbl_speed = mNGUIPanel.transform.FindChild("lbl_speed").GetComponent<UILabel>();
        lbl_defense = mNGUIPanel.transform.FindChild("lbl_defense").GetComponent<UILabel>();
        lbl_status = mNGUIPanel.transform.FindChild("lbl_status").GetComponent<UILabel>();
        lbl_upkeep = mNGUIPanel.transform.FindChild("lbl_upkeep").GetComponent<UILabel>();
        lbl_loyalty = mNGUIPanel.transform.FindChild("lbl_loyalty").GetComponent<UILabel>();
        lbl_cp = mNGUIPanel.transform.FindChild("lbl_cp").GetComponent<UILabel>();
        name = mNGUIPanel.transform.FindChild("name").GetComponent<UILabel>();
        btn_reward = mNGUIPanel.transform.FindChild("btn_reward").GetComponent<UIImageButton>();

        process_label = mNGUIPanel.transform.FindChild("process_label").GetComponent<UILabel>();
        slider = mNGUIPanel.transform.FindChild("slider").GetComponent<UISlider>();

        btn_change.MouseClick(OnChange);
        btn_recall.MouseClick(OnRecall);
        btn_dismiss.MouseClick(OnDismiss);
        close.MouseClick(OnClose);
        btn_reward.MouseClick(OnReward);
    }

    /// <summary>
    /// Button states depend on mKnight and are computed here, after the show animation, rather than
    /// in UpdateKnightInfo.
    /// </summary>
    public override void OnShowEffectPlayOver()
    {
        base.OnShowEffectPlayOver();
        UpdataButtonStatus();
    }

    public override void UpdateUIData()
    {
        base.UpdateUIData();
        UpdateKnightInfo();
    }

    Data_Knight mKnight;
    /// <summary>
    /// 骑士信息
    /// </summary>
    public Data_Knight Knight
    {
        get
        {
            return mKnight;
        }
        // Assigning refreshes every label at once, so it must happen after OnCreate has bound
        // them.
        set
        {
            mKnight = value;
            UpdateKnightInfo();
        }
    }

    void UpdateKnightInfo()
    {
        // Attack, speed and defense always read 100%; no knight field feeds them. The [cbfafa]
        // prefix is NGUI colour markup for the value part.
        lbl_attack.text = string.Format("{0}: [cbfafa]{1}%",
           GameData.Language["KNIGHT_ATTRIBUTE_Attack"], 100);
        lbl_experience.text = GameData.Language["KNIGHT_ATTRIBUTE_Experience"] + ": [cbfafa]" +
           Global_Func.FormatNumber(mKnight.Experience);
        avatar.Knight = mKnight;
        lbl_speed.text = string.Format("{0}: [cbfafa]{1}%",
          GameData.Language["KNIGHT_ATTRIBUTE_Speed"], 100);
        lbl_defense.text = string.Format("{0}: [cbfafa]{1}%",
          GameData.Language["KNIGHT_ATTRIBUTE_Defense"], 100);
        // Upkeep is scaled by 3600 to a per-hour figure and truncated by the int cast: an Upkeep
        // of 0.25 shows 900, and 0.0004 shows 1.
        lbl_upkeep.text = GameData.Language["KNIGHT_ATTRIBUTE_Upkeep"] + ": [cbfafa]" +
           (int)(mKnight.Upkeep * 3600) + " [-]Gold/Hour";
        lbl_loyalty.text = GameData.Language["KNIGHT_ATTRIBUTE_Loyalty"] + ": [cbfafa]" +
           Global_Func.FormatNumber(mKnight.Loyalty);
        lbl_cp.text = GameData.Language["KNIGHT_ATTRIBUTE_CP"] + ": [cbfafa]" +
           Global_Func.FormatNumber(mKnight.CommandPoint);
        // The status caption is a language key built from the enum name, such as
        // KnightStatus_Defense, so each status value needs a matching entry.
        lbl_status.text = GameData.Language["KNIGHT_ATTRIBUTE_Available"] + ": [cbfafa]" +
           GameData.Language["KnightStatus_" + mKnight.Status];
        // The rename flow later reads this cut-down label text as the starting name.
        name.text = UIConditionManager.CutString(mKnight.Name,10);
        lbl_location.text = GameData.Language["TEXTID_LABEL_Location"] + ": [cbfafa]" +
          Global_Func.GetKnightLocation(mKnight);
        // Progress is measured against the experience needed for the next level: 450 experience
        // with a next-level EXP of 1000 gives 0.45, so the label shows 45% and the slider sits at
        // 0.45. With no next-level entry both show zero.
        Data_KnightLevelUp levelUpData = GameData.Instance.FindKnightLevelUpByLevel(mKnight.Level + 1);
        float value = levelUpData != null ? (float)mKnight.Experience / levelUpData.EXP : 0;
        // Adding 0.25 before flooring keeps float error from losing a point: 0.29 times 100 can
        // come out as 28.99…, which still floors to 29.
        process_label.text = string.Format("{0}%", Mathf.FloorToInt(value * 100 + 0.25f));
        slider.sliderValue = value;

        // These run after the texts are set because each takes the previous label's Right() plus
        // 10, which depends on the new text; defense follows attack, then speed follows defense.
        lbl_defense.Left(lbl_attack.Right() + 10);
        lbl_speed.Left(lbl_defense.Right() + 10);
    }

    void UpdataButtonStatus()
    {
        // Recall is disabled for a quartered or PVP knight, and also when the territory has an
        // expedition for this knight with Status 2. Dismiss is enabled only for a quartered
        // knight, and reward is never enabled.
        Data_Expedition expedition = GameData.GameLogic.CurrentTerritory.FindExpedition(mKnight.ID);
        if (expedition == null)
        {
            if (mKnight.Status == Enum_KnightStatus.BeQuartered ||
                 mKnight.Status == Enum_KnightStatus.PVP)
                btn_recall.Enable(false);
            else
                btn_recall.Enable(true);
        }
        else
        {
            if (mKnight.Status == Enum_KnightStatus.BeQuartered ||
                 mKnight.Status == Enum_KnightStatus.PVP ||
                 expedition.Status == 2)
                btn_recall.Enable(false);
            else
                btn_recall.Enable(true);
        }
        btn_dismiss.Enable(mKnight.Status == Enum_KnightStatus.BeQuartered);
        btn_reward.Enable(false);
    }

    //关闭窗口
    void OnClose(object sender, UIMouseClick.ClickArgs args)
    {
        HideWindow();
    }

    void OnChange(object sender, UIMouseClick.ClickArgs args)
    {
        // An open UI_UseItem is reused if one exists; otherwise a new one is created, then it is
        // set up to offer rename items.
        UI_UseItem uItemUseTip = UIWindowManager.Singleton.GetUIWindow<UI_UseItem>();
        if (uItemUseTip == null)
            uItemUseTip = UIWindowManager.Singleton.CreateWindow<UI_UseItem>();

        uItemUseTip.Init(ItemCategory.Misc, ItemEffectType.RenameKnight, null);
        // Removing each handler before adding it keeps a reused window from calling this one
        // twice; removing a handler that was never added does nothing in C#.
        uItemUseTip.OnClose -= OnClose;
        uItemUseTip.OnItemBuyClick -= OnItemBuyClick;
        uItemUseTip.OnItemUseClick -= OnItemUseClick;

        uItemUseTip.OnClose += OnClose;
        uItemUseTip.OnItemBuyClick += OnItemBuyClick;
        uItemUseTip.OnItemUseClick += OnItemUseClick;
        uItemUseTip.ShowAsChildWindow(false);

        uItemUseTip.Title.text = "Rename Knight";

        var pos = uItemUseTip.mUIObject.gameObject.GetComponent<AocTweenPosition>();
        if (pos == null)
            return;
        pos.to = new Vector3(0, 0, -100);
    }

    /// <summary>
    /// Runs when the item-use window closes and detaches all three handlers, so the next OnChange
    /// starts from a clean subscription. The sender must be that UI_UseItem.
    /// </summary>
    void OnClose(object ssender, EventArgs se)
    {
        UI_UseItem uItemUseTip = ssender as UI_UseItem;
        uItemUseTip.OnItemBuyClick -= OnItemBuyClick;
        uItemUseTip.OnItemUseClick -= OnItemUseClick;
        uItemUseTip.OnClose -= OnClose;
    }

    void OnItemUseClick(object ssender, UI_UseItem.ItemClickArgs es)
    {
        UI_Rename rename = UIWindowManager.Singleton.CreateWindow<UI_Rename>();

        AocTweenPosition pos = rename.mUIObject.gameObject.GetComponent<AocTweenPosition>();
        // From and to are both z -200, so the tween leaves the rename window's depth fixed at
        // -200.
        pos.from = new Vector3(0, 0, -200);
        pos.to = new Vector3(0, 0, -200);

        rename.Name = name.text;
        // A rename request is sent only when the text differs from the knight's name and passes
        // IsPermitKnightName. A rejected name shows a tip and returns early, leaving the rename
        // window open, while an unchanged name just closes it.
        rename.OK = (value) =>
        {
            if (value != mKnight.Name)
            {
                if(Global_Func.IsPermitKnightName(value))
                        GameData.GameLogic.CurrentTerritory.Session.RPC_C2GS_RenameKnight(mKnight.ID, value);
                else
                {
                    TUI.MsgBottom(GameData.Language["KnightRenameTips"]);
                    return;
                }
            }
            rename.HideWindow();
        };

        rename.ShowAsChildWindow(false, this);

        (ssender as UI_UseItem).HideWindow();
    }

    void OnItemBuyClick(object ssender, UI_UseItem.ItemClickArgs es)
    {
        GameData.GameLogic.mUser.mSession.BuyMarketItem(es.Data.Data.ItemID, es.Data);
    }

    /// <summary>
    /// Reward only closes the window; its button is disabled in UpdataButtonStatus.
    /// </summary>
    void OnReward(object sender, UIMouseClick.ClickArgs args)
    {
        HideWindow();
    }

    //召回
    void OnRecall(object sender, UIMouseClick.ClickArgs args)
    {
        // A defending knight is recalled with DeDefense, any other knight by the SchemaAction of
        // its expedition in GameData. Actions outside the five listed cases send nothing, and a
        // missing expedition only logs a warning. The window hides in every case except a null
        // knight.
        if (mKnight == null)
            return;

        int pos = -1;
        if (mKnight.BelongScene == 0)
        {
            Data_Building building = GameData.GameLogic.CurrentTerritory.GetBuildingByType(BuildingType.TownCenter_pro);
            if (building != null)
            {
                pos = building.Position;
            }
            else
            {
                pos = 630;
            }
        }
        else
        {
            Data_Building building = GameData.GameLogic.CurrentTerritory.GetBuildingByID((int)mKnight.BelongScene);
            pos = building.Position;
        }

        if (mKnight.Status == Enum_KnightStatus.Defense)
        {
            GameData.GameLogic.CurrentTerritory.Session.Request<TerritoryMessage.RPC_C2GS_RecallKnight>(
              new TerritoryMessage.RPC_C2GS_RecallKnight() { knight = mKnight.ID, schemaAction = (int)ExpeditionSchemaAction.DeDefense });
        }
        else
        {
            // The result of FindExpedition replaces the new object, so data is null when the
            // knight has no expedition.
            Data_Expedition data = new Data_Expedition();
            data = GameData.Instance.FindExpedition(mKnight.ID);
            if (data != null)
            {
                switch (data.SchemaAction)
                {
                    case ExpeditionSchemaAction.Battle: // 进攻
                        GameData.GameLogic.CurrentTerritory.Session.Request<TerritoryMessage.RPC_C2GS_RecallKnight>(
                            new TerritoryMessage.RPC_C2GS_RecallKnight() { knight = mKnight.ID, schemaAction = (int)ExpeditionSchemaAction.Battle });
                        break;
                    case ExpeditionSchemaAction.Build:  // 建筑
                        GameData.GameLogic.CurrentTerritory.Session.Request<TerritoryMessage.RPC_C2GS_RecallKnight>(
                             new TerritoryMessage.RPC_C2GS_RecallKnight() { knight = mKnight.ID, schemaAction = (int)ExpeditionSchemaAction.Build });
                        break;
                    case ExpeditionSchemaAction.Scout:  // 侦查
                        GameData.GameLogic.CurrentTerritory.Session.Request<TerritoryMessage.RPC_C2GS_RecallKnight>(
                              new TerritoryMessage.RPC_C2GS_RecallKnight() { knight = mKnight.ID, schemaAction = (int)ExpeditionSchemaAction.Scout });
                        break;
                    case ExpeditionSchemaAction.DeDefense:  // 防御
                        GameData.GameLogic.CurrentTerritory.Session.Request<TerritoryMessage.RPC_C2GS_RecallKnight>(
                             new TerritoryMessage.RPC_C2GS_RecallKnight() { knight = mKnight.ID, schemaAction = (int)ExpeditionSchemaAction.DeDefense });
                        break;
                    case ExpeditionSchemaAction.Expedition:  // 远征
                        GameData.GameLogic.CurrentTerritory.Session.Request<TerritoryMessage.RPC_C2GS_RecallKnight>(
                             new TerritoryMessage.RPC_C2GS_RecallKnight() { knight = mKnight.ID, schemaAction = (int)ExpeditionSchemaAction.Expedition });
                        break;
                }
            }
            else
                Debug.LogWarning(" Expedition is  NULL.");
        }
        HideWindow();
    }

    //解雇
    void OnDismiss(object sender, UIMouseClick.ClickArgs args)
    {
        // The ID is read before the confirmation box opens and captured by its callback, which
        // alone sends the dismiss request. This window hides at once, whether or not the player
        // confirms.
        int id = Knight.ID;
        string key = string.Empty;
        // The wording depends on TerritoryModel: 1 uses the dismiss text and 2 the sent-to-castle
        // text, with the knight's name formatted in.
        switch (GameData.GameLogic.CurrentTerritory.TerritoryData.TerritoryModel)
        {
            case 1:
                key = GameData.Language["TEXTID_KnightsHall_KnightInfo_Confirm_Dismiss"];
                break;
            case 2:
                key = GameData.Language["TEXTID_KnightsHall_KnightInfo_Confirm_SentCastle"];
                break;
        }
        UI_MessageBox2.ShowWindow(GameData.Language["TEXTID_KnightsHall_KnightInfo_Dismiss"],
            string.Format(key, Knight.Name), (e) =>
            {
                GameData.GameLogic.CurrentTerritory.Session.RPC_C2GS_DismissKnight(id);
            });
        HideWindow();
    }
}
