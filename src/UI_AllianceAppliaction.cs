/*
 * A window listing pending applications to join the player's current alliance, with accept and
 * reject on each row. OnCreate finds the table and its row template and moves the template out of
 * the table. Every show fetches the list through the AllianceApplyList request and passes it to
 * SetData, which rebuilds the rows from the template. A row's buttons call DoProcess, which sends
 * AllianceApplyAuthorize and then reloads the list. Every hide raises OnClose.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using org.vxwo.csharp.json;
using SessionMessage;

public class UI_AllianceAppliaction : UIGameWindow
{
    private JsonSyn.AllianceApplyListResult Result { get; set; }

    public GameObject ListItem;
    private UIPanel SubPanel;
    private UITable Table;
    private UILabel PageTitle;

    /// <summary>
    /// Raised on every hide, including the one caused by a failed list request.
    /// </summary>
    public event EventHandler OnClose;

    public override void OnShow()
    {
        base.OnShow();
        // ShowWindow turns on the whole window, the template too, so it is hidden again.
        ListItem.SetActiveRecursively(false);

        // Set on every show rather than once in OnCreate.
        this.DeleteAfterHideInSmallMemMode = true;
        this.InitData();
    }

    private void InitData()
    {
        // The request is keyed on the protagonist's AllianceID. On success the rows are rebuilt;
        // on failure the window closes itself.
        GSRequester requester = new GSRequester("AllianceApplyList", GameData.GameLogic.CurrentTerritory.Session);
        requester.Paramater.AddParam("AllianceID", GameData.GameLogic.CurrentTerritory.mProtagonist.mData.AllianceID.ToString());
        requester.Completed += delegate(object sender, RequestCompletedArgs e)
        {
            if (e.Success)
            {
                JsonSyn.AllianceApplyListResult result = JsonTool.Deserialize<JsonSyn.AllianceApplyListResult>(e.JsonValue);
                this.SetData(result);
            }
            else
            {
                this.HideWindow();
            }
        };
        requester.Request();
    }

    public override void OnHide()
    {
        base.OnHide();
        if (this.OnClose != null)
        {
            this.OnClose(this, new EventArgs());
        }
    }

    public override void OnCreate()
    {
        base.OnCreate();
        SubPanel = GetChildComponent<UIPanel>("SubPanel");
        // Table sits under SubPanel, and its child Item is the row template that every row is
        // cloned from.
        Table = SubPanel.gameObject.transform.FindChild("Table").gameObject.GetComponent<UITable>();
        ListItem = Table.gameObject.transform.FindChild("Item").gameObject;
        PageTitle = UI_Extensions.FindChild<UILabel>(this.mNGUIPanel.transform, "PageTitle");
        // Moving the template out of the table, under the window and hidden, keeps SetData's
        // clear-out loop from destroying it and it is not shown as a row.
        ListItem.transform.parent = this.mNGUIPanel.transform;
        ListItem.SetActiveRecursively(false);
        this.AddChildComponentMouseClick("OK", (object s, UIMouseClick.ClickArgs e) =>
            {
                this.HideWindow();
            });
        this.AddChildComponentMouseClick("Close", (object s, UIMouseClick.ClickArgs e) =>
            {
                this.HideWindow();
            });
        UpdateLanguage();
    }

    public void SetData(JsonSyn.AllianceApplyListResult result)
    {
        List<GameObject> list = new List<GameObject>();
        // Children are collected first and destroyed afterwards, because unparenting inside the
        // index loop would shift the indices and skip rows.
        for (int i = 0; i < Table.gameObject.transform.GetChildCount(); i++)
        {
            list.Add(Table.gameObject.transform.GetChild(i).gameObject);
        }
        foreach (var item in list)
        {
            // Rows are detached before Destroy because Unity destroys at frame end. Without this,
            // the reposition at the end of SetData would still lay out the old rows.
            item.transform.parent = null;
            GameObject.Destroy(item);
        }
        foreach (var item in result.AllianceApplyList)
        {
            // Each clone is activated explicitly, since the template it copies is kept inactive.
            GameObject go = GameObject.Instantiate(this.ListItem) as GameObject;
            go.SetActiveRecursively(true);
            go.transform.parent = this.Table.gameObject.transform;
            // Scale is reset after reparenting so the row keeps its template size inside the
            // table.
            go.transform.localScale = Vector3.one;
            go.transform.localPosition = this.ListItem.transform.position;
            UILabel lbApplicant, lbApplyTime, lbSponsor;
            lbApplicant = go.transform.FindChild("Applicant").gameObject.GetComponent<UILabel>();
            lbApplyTime = go.transform.FindChild("Date").gameObject.GetComponent<UILabel>();
            lbSponsor = go.transform.FindChild("Sponser").gameObject.GetComponent<UILabel>();

            // The applicant is stored as the click's UserState and read back in the handler, so
            // each row's button acts on its own applicant. Operation 1 means accept and 2 means
            // reject.
            UIToolkits.AddChildComponentMouseClick(go.transform.FindChild("Accept").gameObject, new EventHandler<UIMouseClick.ClickArgs>((object s, UIMouseClick.ClickArgs e) =>
                {
                    JsonSyn.AllianceApplyListResult.ApplyMember applyMember = e.UserState as JsonSyn.AllianceApplyListResult.ApplyMember;
                    this.DoProcess(applyMember, 1);
                })).UserState = item;
            UIToolkits.AddChildComponentMouseClick(go.transform.FindChild("Reject").gameObject, new EventHandler<UIMouseClick.ClickArgs>((object s, UIMouseClick.ClickArgs e) =>
                {
                    JsonSyn.AllianceApplyListResult.ApplyMember applyMember = e.UserState as JsonSyn.AllianceApplyListResult.ApplyMember;
                    this.DoProcess(applyMember, 2);
                })).UserState = item;

            lbApplicant.text = item.PlayerName;
            // Shows date and time down to minutes; seconds are dropped.
            lbApplyTime.text = string.Format("{0:yyyy-MM-dd HH:mm}", item.ApplyTime);
            lbSponsor.text = item.SponserName;
        }
        // Asks the UITable to lay out the new rows again.
        this.Table.repositionNow = true;
    }

    private void DoProcess(JsonSyn.AllianceApplyListResult.ApplyMember applyMember, int operation)
    {
        GSRequester requester = new GSRequester("AllianceApplyAuthorize", GameData.GameLogic.CurrentTerritory.Session);
        // The operation code goes as text, "1" or "2", together with the applicant's PlayerID.
        requester.Paramater.AddParam("AllianceID", GameData.GameLogic.CurrentTerritory.mProtagonist.mData.AllianceID.ToString())
            .AddParam("Operation", operation.ToString())
            .AddParam("ApplicantID", applyMember.PlayerID.ToString());
        requester.Completed += delegate(object s, RequestCompletedArgs re)
        {
            // On failure nothing on screen changes and the row stays.
            if (re.Success)
            {
                // The list is fetched again so the rows reflect the change.
                this.InitData();
                // A message to the applicant is sent only on accept, and only when the alliance
                // main page data is loaded, because its Name fills both the subject and content
                // format strings.
                if (operation == 1 && GameData.GameLogic.CurrentTerritory.AllianceData != null && GameData.GameLogic.CurrentTerritory.AllianceData.MainPageResult != null)
                {
                    int playerID = applyMember.PlayerID;
                    string subject = string.Format(GameData.Language["TEXT_Alliance_approved_subject"], GameData.GameLogic.CurrentTerritory.AllianceData.MainPageResult.Name);
                    string content = string.Format(GameData.Language["TEXT_Alliance_approved_content"], GameData.GameLogic.CurrentTerritory.AllianceData.MainPageResult.Name);
                    GameData.GameLogic.mUser.mSession.ComposeMessage(playerID, subject, content);
                }
            }
        };
        requester.Request();
    }

    public override void UpdateLanguage()
    {
        base.UpdateLanguage();
        // The title is set from the language table here, and OnCreate calls this at creation time.
        PageTitle.text = GameData.Language["TEXT_PendingApplications_Title"];
    }
}
