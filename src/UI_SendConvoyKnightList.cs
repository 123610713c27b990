/*
 * Lets the player pick one knight for a convoy from the knights stationed in the current
 * territory, and hands the pick back through ClickAction. While the window is shown, it installs
 * OnClickKnight as the static click hook of UI_KnightsHall.KnightItem and removes it on hide.
 * UpdateCurrentKnight rebuilds the list and restores the previous pick by knight ID. When no
 * knight qualifies, it shows a notice panel sized to its text. OK passes the selected knight to
 * ClickAction, and both OK and Cancel clear ClickAction before hiding.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class UI_SendConvoyKnightList : UIGameWindow
{
    UILabel lbl_knight;

    UIImageButton btn_ok;

    UIImageButton btn_cancel;

    UIImageButton close;

    UIPanel panel;

    UIGrid table;

    protected UILabel lbl_tex_message;

    protected UISprite message_notice;

    protected UISlicedSprite message_bk;

    protected Transform messagePanel;

    public override void OnCreate()
    {
        UIToolkits.ChangePositionZ(mNGUIPanel.transform, -100);

        base.OnCreate();

        DeleteAfterHideInSmallMemMode = true;

        lbl_knight = mNGUIPanel.transform.FindChild<UILabel>("lbl_knight");
        btn_ok = mNGUIPanel.transform.FindChild<UIImageButton>("btn_ok");
        btn_cancel = mNGUIPanel.transform.FindChild<UIImageButton>("btn_cancel");
        close = mNGUIPanel.transform.FindChild<UIImageButton>("close");

        panel = mNGUIPanel.transform.FindChild<UIPanel>("panel");
        table = panel.transform.FindChild<UIGrid>("table");

        // messagePanel is searched from the window root, not from mNGUIPanel like the other
        // widgets.
        messagePanel = UIToolkits.FindChild(mUIObject.transform, "messagePanel");
        lbl_tex_message = messagePanel.FindChild<UILabel>("lbl_tex_message");
        message_notice = messagePanel.FindChild<UISprite>("message_notice");
        message_bk = messagePanel.FindChild<UISlicedSprite>("message_bk");

        knightListControl.Init(table.transform.FindChild("KnightItem"));


        btn_ok.TouchClick(OnOK);
        btn_cancel.TouchClick(OnClose);
        close.TouchClick(OnClose);
    }

    public override void OnShow()
    {
        base.OnShow();
        this.SetTopWindow();

        // Static hook shared by all KnightItem rows; it is set here and cleared in OnHide, so it
        // points at this window only while it is shown.
        UI_KnightsHall.KnightItem.Action = OnClickKnight;
    }

    public override void OnHide()
    {
        base.OnHide();

        UI_KnightsHall.KnightItem.Action = null;
        // Deselecting on hide also drops the remembered pick, so the next UpdateCurrentKnight
        // finds no ID to restore.
        if (lastSelectKnight != null)
        {
            lastSelectKnight.Select = false;
            lastSelectKnight = null;
        }
    }

    public override void OnShowEffectPlayOver()
    {
        base.OnShowEffectPlayOver();

        UpdateCurrentKnight();
    }

    public override void UpdateUIData()
    {
        UpdateCurrentKnight();
    }

    public override void UpdateLanguage()
    {
        base.UpdateLanguage();

        lbl_knight.UI_Extensions().Text(GameData.Language["SelectKnight"]);
    }

    void UpdateCurrentKnight()
    {
        // ID 0 means no previous pick; otherwise the selected knight's ID is kept so the selection
        // survives the rebuild.
        int lastSelectID = 0;
        if (lastSelectKnight != null)
        {
            lastSelectKnight.Select = false;
            lastSelectID = lastSelectKnight.Knight.ID;
            lastSelectKnight = null;
        }
        //filter
        mKnightList.Clear();
        foreach (var i in GameData.GameLogic.CurrentTerritory.KnightList)
        {
            if (i.OriginalTerritory == 0 && i.Status == Enum_KnightStatus.BeQuartered) //驻守 && 本领地骑士
                mKnightList.Add(i);
        }
        //display
        knightListControl.Count = mKnightList.Count;
        // Rows are reused by index, so the old highlight is matched by knight ID, not by row
        // object.
        for (int i = 0; i < mKnightList.Count; ++i)
        {
            knightListControl[i].Knight = mKnightList[i];
            if (knightListControl[i].Knight.ID == lastSelectID)
            {
                lastSelectKnight = knightListControl[i];
                lastSelectKnight.Select = true;
            }
        }
        //reset grid position to top
        table.Reposition();

        //重置窗体
        ResetWidget();
        // OK stays enabled only when the previous pick was found again.
        btn_ok.UI_Extensions().Enable(lastSelectKnight != null);

        UIConditionManager.ConditionInfo result = new UIConditionManager.ConditionInfo();
        result.isVisable = true;
        result.strError = string.Empty;

        // The notice stays hidden while at least one knight qualifies; with an empty list it shows
        // the locked-knight text.
        if (mKnightList.Count <= 0)
        {
            result.isVisable = false;
            result.strError = GameData.Language["TEXTID_Convey_LockKnight"];
        }

        if (result.isVisable)
        {
            messagePanel.gameObject.SetActiveRecursively(false);
        }
        else
        {
            lbl_tex_message.text = result.strError;

            float width_Text = 0f;

            Vector3 temp;
            temp = new Vector3();
            // Background width is the label's x scale times its relative width plus 60; the icon
            // sits 10 units inside the background's left edge and the text 30 units right of the
            // icon. Example: scale 20, relative width 10 and background at x 0 give width 260,
            // icon at -120 and text at -90.
            width_Text = (lbl_tex_message.gameObject.transform.localScale.x) * lbl_tex_message.relativeSize.x + 60f;
            temp = message_bk.gameObject.transform.localScale;
            temp = new Vector3(width_Text, temp.y, temp.z);
            message_bk.gameObject.transform.localScale = temp;

            width_Text = -width_Text / 2 + message_bk.gameObject.transform.localPosition.x + 10f;
            temp = message_notice.gameObject.transform.localPosition;
            temp = new Vector3(width_Text, temp.y, temp.z);
            message_notice.gameObject.transform.localPosition = temp;

            width_Text = message_notice.gameObject.transform.localPosition.x + 30f;
            temp = lbl_tex_message.gameObject.transform.localPosition;
            temp = new Vector3(width_Text, temp.y, temp.z);
            lbl_tex_message.gameObject.transform.localPosition = temp;
            messagePanel.gameObject.SetActiveRecursively(true);
        }
    }

    public System.Action<Data_Knight> ClickAction { get; set; }

    UI_KnightsHall.KnightItem lastSelectKnight = null;

    UITableItemManager<UI_KnightsHall.KnightItem> knightListControl = new UITableItemManager<UI_KnightsHall.KnightItem>();

    List<Data_Knight> mKnightList = new List<Data_Knight>();

    void OnClickKnight(UI_KnightsHall.KnightItem knight)
    {
        // OK is enabled for any non-null click; clicking the row that is already selected returns
        // before the highlights are touched.
        btn_ok.UI_Extensions().Enable(knight == null ? false : true);
        if (lastSelectKnight == knight)
            return;
        if (lastSelectKnight != null)
            lastSelectKnight.Select = false;
        lastSelectKnight = knight;

        if (lastSelectKnight == null)
            return;
        lastSelectKnight.Select = true;
    }

    void OnOK(object sender, UITouchClick.ClickArgs args)
    {
        // ClickAction runs only when a knight is selected, and both OK and close clear it, so each
        // opening needs a new callback.
        if (lastSelectKnight != null && ClickAction != null)
            ClickAction(lastSelectKnight.Knight);
        ClickAction = null;
        HideWindow();
    }

    void OnClose(object sender, UITouchClick.ClickArgs args)
    {
        ClickAction = null;
        HideWindow();
    }
}
