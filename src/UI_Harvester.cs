/*
 * Displays the detail window for a resource-producing building. OnCreate finds the child widgets
 * and wires four button handlers. OnShow fills the labels from the building's type and level,
 * finds the knight quartered there and opens a companion scout window, which OnHide closes again.
 * While the window is shown, each UpdateUI pass refreshes the condition message and picks which
 * buttons are visible, depending on whether the building is upgrading and whether a knight is
 * quartered. mKnight is set in Init_UI_Data, so the update, recall and button-enable logic rely on
 * OnShow having run first.
 */
using UnityEngine;
using System;

public class UI_Harvester : UI_FormBase
{
    /// <summary>
    /// Knight whose Master is the building owner and whose QuarteredPosition is the building
    /// position; null when there is none, and looked up again on every show.
    /// </summary>
    protected Data_Knight mKnight;
    protected UILabel lbl_producing;
    protected UILabel lbl_workers;
    protected UILabel lbl_tex_producing;
    protected UILabel lbl_tex_productrate;
    protected UILabel lbl_tex_workers;
    protected UISprite pic_icon;
    //layout
    protected UILabel lbl_tex_message;
    protected UISprite message_notice;
    protected UISlicedSprite message_bk;
    //button group
    protected UIImageButton btn_recall;
    protected UIImageButton btn_defence;
    protected UIImageButton btn_speed;
    protected UIImageButton btn_pause;
    protected Transform messagePanel;


    public override void OnCreate()
    {
        CreateBenefits(400);

        base.OnCreate();
        DeleteAfterHideInSmallMemMode = true;
        Init_UI_Form();

    }

    public override void OnShow()
    {
        base.OnShow();
        Init_UI_Data();

        // The scout window is opened only after this window's labels are filled.
        ShowSoutInforUI();
       
    }

    public override void OnHide()
    {
        base.OnHide();
        // Closes the scout window opened in OnShow so it does not stay on screen after this window
        // hides.
        UIWindowManager.Singleton.TryToHideWindow<UI_ScoutInformation>();
    }

    protected void Init_UI_Form()
    {
        lbl_producing = GetChildComponent<UILabel>("lbl_producing");
        lbl_workers = GetChildComponent<UILabel>("lbl_workers");
        lbl_tex_producing = GetChildComponent<UILabel>("lbl_tex_producing");
        lbl_tex_productrate = GetChildComponent<UILabel>("lbl_tex_productrate");
        lbl_tex_workers = GetChildComponent<UILabel>("lbl_tex_workers");
        pic_icon = GetChildComponent<UISprite>("pic_icon");

        lbl_tex_message = GetChildComponent<UILabel>("lbl_tex_message");
        message_notice = GetChildComponent<UISprite>("message_notice");
        message_bk = GetChildComponent<UISlicedSprite>("message_bk");

        btn_recall = GetChildComponent<UIImageButton>("btn_recall");
        btn_defence = GetChildComponent<UIImageButton>("btn_defence");
        btn_speed = GetChildComponent<UIImageButton>("btn_speed");
        btn_pause = GetChildComponent<UIImageButton>("btn_pause");
        
        
        
        // The whole message panel is toggled through this Transform in Init_UI_Interface.
        messagePanel = UIToolkits.FindChild(mUIObject.transform, "messagePanel");


        AddChildComponentMouseClick("btn_recall", new System.EventHandler<UIMouseClick.ClickArgs>(OnRecall));
        AddChildComponentMouseClick("btn_defence", new System.EventHandler<UIMouseClick.ClickArgs>(OnDefence));
        AddChildComponentMouseClick("btn_speed", new System.EventHandler<UIMouseClick.ClickArgs>(OnSpeed));
        // The pause button is routed to OnCanceUpgrade, so pressing it asks to cancel the running
        // upgrade.
        AddChildComponentMouseClick("btn_pause", new System.EventHandler<UIMouseClick.ClickArgs>(OnCanceUpgrade));


    }

    protected void Init_UI_Data()
    {
        lbl_producing.text = GameData.Language["UI_Harvester_producing"];
        lbl_workers.text = GameData.Language["UI_Harvester_workers"];

        // Resource type code passed to GetHarvesterGrowSpeed; a building type that is not listed
        // below keeps 0, and pic_icon keeps its previous sprite.
        int type = 0;
        switch ((building as BuildingSuper).GetBuildingType())
        {
            case BuildingType.Mine: pic_icon.spriteName = "Icon_" + Enum_ResourceType.Ore.ToString(); type = 3; break;
            case BuildingType.LumberMill: pic_icon.spriteName = "Icon_" + Enum_ResourceType.Wood.ToString(); type = 1; break;
            case BuildingType.CropField: pic_icon.spriteName = "Icon_" + Enum_ResourceType.Food.ToString(); type = 2; break;
            case BuildingType.PreciousstoneMine: pic_icon.spriteName = "Icon_" + Enum_ResourceType.PreciousStone.ToString(); type = 5; break;
        }

        title.text = UIConditionManager.GetUITitleName(building);

        float workerRate = UIConditionManager.GetHarvesterWorkersRate();
        int maxWorkers = UIConditionManager.GetBuildingWorkers((building as BuildingSuper).GetBuildingType(), (building as BuildingSuper).GetBuildingLevel());
        // Production at the current level and at the next level, both passed through FixSpeed;
        // their difference feeds the benefit line below.
        int grow = UI_Resource.FixSpeed(UIConditionManager.GetHarvesterGrowSpeed((building as BuildingSuper).GetBuildingType(), (building as BuildingSuper).GetBuildingLevel(), type));
        int growNext = UI_Resource.FixSpeed(UIConditionManager.GetHarvesterGrowSpeed((building as BuildingSuper).GetBuildingType(), (building as BuildingSuper).GetBuildingLevel() + 1, type));

        // workerRate is a fraction that is scaled to a percentage and truncated. For example,
        // 0.985 gives 98.5, which is at most 99, so the text is a red "(98%)". A rate of 0.995
        // gives 99.5 and shows a plain "99%".
        lbl_tex_productrate.text = string.Format(workerRate * 100 <= 99 ? "([ff0000]{0}%[-])" : "{0}%", (int)(workerRate * 100));
        // The number of filled workers is (int)(maxWorkers * workerRate). For example, 10 workers
        // at a rate of 0.75 gives 7, so the text is a red 7 followed by "/10 (Increase your
        // population!)". A rate of 1 shows a plain "10/10".
        lbl_tex_workers.text = string.Format("{0}/{1}", string.Format((int)(maxWorkers * workerRate) < maxWorkers ? "[ff0000]{0}[-]" : "{0}", (int)(maxWorkers * workerRate)) ,maxWorkers) +
        ((int)(maxWorkers * workerRate) < maxWorkers ? " (Increase your population!)" : string.Empty);
        lbl_tex_producing.text = grow.ToString();

        // add is forced to 0 when either speed is 0. For example, grow 120 and growNext 150 give
        // "+30". When add is 0, SetBenefits is not called at all.
        int add = grow != 0 && growNext != 0 ? growNext - grow : 0;
        bool enable0 = add == 0;
        if (!enable0)
        {
            SetBenefits(new string[] { string.Format("+{0} {1}", Global_Func.FormatNumber(add), GameData.Language["UI_Harvester_producing"]) });
        }

        // Matches on both owner and position, so a knight belonging to the same owner but
        // quartered elsewhere is not picked.
        mKnight = GameData.GameLogic.CurrentTerritory.KnightList.Find(i => i.Master == building.mUnion.mData.Owner && i.QuarteredPosition == building.mUnion.mData.Position);

    }

    protected void ShowSoutInforUI()
    {
        // A scout window is created on every show and bound to this building in Harvest mode; it
        // is shown before SetData is called.
        UI_ScoutInformation dialog = UIWindowManager.Singleton.CreateWindow<UI_ScoutInformation>();
        dialog.ShowWindow();
        dialog.SetData(building, ScoutType.Harvest);
    }


    protected void Init_UI_Interface()
    {
        // While upgrading, the panel is hidden and the method returns early, which also skips the
        // recall-button enable step.
        if (building.mUnion.BeUpgrading())
        {
            messagePanel.gameObject.SetActiveRecursively(false);
            return;
        }

        // mCandition comes from the base form: when isVisable is true the panel is hidden,
        // otherwise strError is displayed in it.
        bool result = mCandition.isVisable;
        string message = mCandition.strError;
        if (result)
        {
            messagePanel.gameObject.SetActiveRecursively(false);
        }
        else
        {
            lbl_tex_message.text = message;
            float width = 0;
            Vector3 scaleVector;
            scaleVector = new Vector3();
            // The background width is the label's scaled width plus 60. For example, a scale x of
            // 20 and a relativeSize.x of 10 give 260. With message_bk at x 0, the notice moves to
            // -130 + 0 + 10 = -120 and the label moves to -120 + 30 = -90.
            width = lbl_tex_message.gameObject.transform.localScale.x * lbl_tex_message.relativeSize.x + 60;

            scaleVector = message_bk.gameObject.transform.localScale;
            scaleVector = new Vector3(width, scaleVector.y, scaleVector.z);
            message_bk.gameObject.transform.localScale = scaleVector;

            width = -width / 2 + message_bk.gameObject.transform.localPosition.x + 10.0f;
            scaleVector = message_notice.gameObject.transform.localPosition;
            scaleVector = new Vector3(width, scaleVector.y, scaleVector.z);
            message_notice.gameObject.transform.localPosition = scaleVector;

            width = message_notice.gameObject.transform.localPosition.x + 30;
            scaleVector = lbl_tex_message.gameObject.transform.localPosition;
            scaleVector = new Vector3(width, scaleVector.y, scaleVector.z);
            lbl_tex_message.gameObject.transform.localPosition = scaleVector;

            messagePanel.gameObject.SetActiveRecursively(true);
        }

        //Button
        if (mKnight != null)
        {
            // Recall is disabled while this knight has an expedition. When mKnight is null, the
            // button's enable state is left unchanged.
            Data_Expedition expedition = GameData.GameLogic.CurrentTerritory.FindExpedition(mKnight.ID);
            if (expedition != null)
            {
                UI_Extensions.Enable(btn_recall, false);
            }
            else UI_Extensions.Enable(btn_recall, true);
        }


    }

    protected override void UpdateUI()
    {
        base.UpdateUI();
        // Outside the Show state all six buttons are hidden, including btn_upgrade and
        // btn_demolish inherited from the base form.
        if (uiWindowState != UIWindowStateEnum.Show)
        {
            btn_pause.gameObject.SetActiveRecursively(false);
            btn_speed.gameObject.SetActiveRecursively(false);
            btn_recall.gameObject.SetActiveRecursively(false);
            btn_defence.gameObject.SetActiveRecursively(false);
            btn_upgrade.gameObject.SetActiveRecursively(false);
            btn_demolish.gameObject.SetActiveRecursively(false);
        }
        else
        {
            // Runs every update while the window is shown, so the message and recall state follow
            // changes in the game.
            Init_UI_Interface();

            // During an upgrade only pause and speed are offered.
            if (building.mUnion.BeUpgrading())
            {
                btn_pause.gameObject.SetActiveRecursively(true);
                btn_speed.gameObject.SetActiveRecursively(true);
                btn_recall.gameObject.SetActiveRecursively(false);
                btn_defence.gameObject.SetActiveRecursively(false);
                btn_upgrade.gameObject.SetActiveRecursively(false);
                btn_demolish.gameObject.SetActiveRecursively(false);
            }
            else
            {
                // Defence is offered when no knight is quartered here, and recall is offered when
                // one is.
                if (mKnight == null)
                {
                    btn_recall.gameObject.SetActiveRecursively(false);
                    btn_defence.gameObject.SetActiveRecursively(true);
                }
                else
                {
                    btn_recall.gameObject.SetActiveRecursively(true);
                    btn_defence.gameObject.SetActiveRecursively(false);
                }

                btn_upgrade.gameObject.SetActiveRecursively(true);
                btn_demolish.gameObject.SetActiveRecursively(true);
                btn_pause.gameObject.SetActiveRecursively(false);
                btn_speed.gameObject.SetActiveRecursively(false);
            }
        }
    }

    protected void OnRecall(object obj, UIMouseClick.ClickArgs args)
    {
        // With no knight the window stays open and nothing is sent.
        if (mKnight == null)
            return;

        //recall knight
        if (mKnight.Status == Enum_KnightStatus.Defense)
        {
            GameData.GameLogic.CurrentTerritory.Session.Request<TerritoryMessage.RPC_C2GS_RecallKnight>(
                new TerritoryMessage.RPC_C2GS_RecallKnight { knight = mKnight.ID, schemaAction = 4});
        }

        HideWindow();
    }

    protected void OnDefence(object obj, UIMouseClick.ClickArgs args)
    {
        // Closes this window, then opens knight selection in Defend mode for this building; the
        // chosen knight's ID arrives through KnightAction.
        HideWindow();
        UI_KnightBattleBase dialog = UIWindowManager.Singleton.CreateWindow<UI_KnightBattleBase>();
        dialog.SetBattleData(building, Enum_BattleAction.Defend, true);
        dialog.KnightAction = (int knightID) =>
        {
            // The building data is read when a knight is chosen, not when the dialog opens.
            Data_Building data = building.mUnion.mData;
            //dispatch knight
            GameData.GameLogic.CurrentTerritory.Session.Request<TerritoryMessage.RPC_C2GS_DispatchKnight>(
                    new TerritoryMessage.RPC_C2GS_DispatchKnight
                    {
                        knight = knightID,
                        targetPosition = data.Position,
                        schemaAction = 4
                    });
        };
        dialog.ShowDialogWindow();
    }

    protected void OnCanceUpgrade(object obj, UIMouseClick.ClickArgs args)
    {
        // Deactivates this window's objects while the confirmation box is up. Confirming cancels
        // the building's progress before hiding; both answers end in HideWindow.
        mUIObject.gameObject.SetActiveRecursively(false);

        UI_MessageBox2.ShowWindow(GameData.Language["TEXTID_BUTTON_Cancel"], string.Format(GameData.Language["TEXTID_LABEL_ConfirmBuildCancel"]
            , GameData.Language[building.GetDisplayName()]), (object context) =>
            {
                building.CancelProgress();
                HideWindow();
            }, delegate(object context)
            {
                HideWindow();
            });
    }
}
