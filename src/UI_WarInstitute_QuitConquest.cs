/*
 * Builds a window that lists up to three campaign territories the user takes part in and lets the
 * user leave one of them, and also defines a separate table row type that shows a territory's
 * players, rank and timers. Showing the window asks the sessions for the territory list and
 * outgoing records, then fills the rows from the user's distribute list. Once the show effect
 * ends, the selection is cleared and the quit button is disabled until a row is clicked. Each
 * frame UpdataConquest refreshes the timers from the outgoing convoy records, and re-enables
 * quitting for the selected row when no convoy into it remains. Quitting first asks for
 * confirmation, then moves the player to the empire castle if they are in that territory, and
 * sends a pull-out request on the territory's session.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class UI_WarInstitute_QuitConquest : UIGameWindow
{
    protected UILabel lbl_title;
    protected UILabel lbl_content;
    protected UILabel lbl_warning;

    protected UIImageButton btn_quit;

    protected UIGrid current;

    /// <summary>
    /// Row items under the pvp_map child; Init_UI_Data sets its Count to mConquestNumber and
    /// indexes rows from 0 to Count-1.
    /// </summary>
    private UITableItemManager<QuitConquest> mQuitConquest = new UITableItemManager<QuitConquest>();

    /// <summary>
    /// The currently chosen row, compared by reference in UpdataConquest; OnShowEffectPlayOver
    /// replaces it with a fresh instance so that no listed row matches.
    /// </summary>
    protected QuitConquest mSelectConquest = new QuitConquest();
    /// <summary>
    /// Init_UI_Data stops filling after this many campaigns and deactivates the remaining rows.
    /// </summary>
    protected readonly int mConquestNumber = 3;

    protected UILabel lbl_tex_message; 
    protected UISprite message_notice;
    protected UISlicedSprite message_bk;

    /// <summary>
    /// When true, Init_UI_Interface hides the notice panel; when false, it shows strError in the
    /// panel.
    /// </summary>
    protected bool isVisable = true;
    protected string strError = string.Empty;
    protected Transform messagePanel;

    public override void OnCreate()
    {
        base.OnCreate();

        DeleteAfterHideInSmallMemMode = true;

        lbl_title = GetChildComponent<UILabel>("lbl_title");
        lbl_content = GetChildComponent<UILabel>("lbl_content");
        lbl_warning = GetChildComponent<UILabel>("lbl_warning");

        btn_quit = GetChildComponent<UIImageButton>("btn_quit");

        current = GetChildComponent<UIGrid>("current");

        lbl_tex_message = GetChildComponent<UILabel>("lbl_tex_message");
        message_notice = GetChildComponent<UISprite>("message_notice");
        message_bk = GetChildComponent<UISlicedSprite>("message_bk");
        messagePanel = UIToolkits.FindChild(mUIObject.transform, "messagePanel");

        AddChildComponentMouseClick("close", OnClose);
        AddChildComponentMouseClick("btn_quit", OnQuit);

        // Binds the row manager to the pvp_map child; this must happen before Init_UI_Data indexes
        // rows.
        mQuitConquest.Init(UIToolkits.FindChild(mUIObject.transform, "pvp_map"));
    }

    public override void OnShow()
    {
        base.OnShow();

        // Requests a fresh territory list and outgoing records; Init_UI_Data below reads whatever
        // data is held at this moment, and UpdateUIData runs it again later.
        GameData.GameLogic.mUser.mSession.QueryTerritoryList();
        GameData.GameLogic.CurrentTerritory.Session.GetOutRecord();

        Init_UI_Data();
    }

    public override void OnShowEffectPlayOver()
    {
        base.OnShowEffectPlayOver();

        // Resets the selection, shows the select prompt, and keeps quitting disabled until
        // ClickConquest picks a row.
        mSelectConquest = new QuitConquest();
        isVisable = false;
        strError = GameData.Language["UI_WarInstitute_QuitConquest_Notice_Select"];
        btn_quit.Enable(false);

        Init_UI_Interface();
    }

    public override void UpdateUIData()
    {
        base.UpdateUIData();

        Init_UI_Data();
    }

    public override void OnUpdate()
    {
        base.OnUpdate();

        // Runs every frame so convoy countdowns and elapsed times keep ticking.
        UpdataConquest();
    }

    #region Init_UI_Data
    /// <summary>
    /// 數據層初始化
    /// </summary>
    protected void Init_UI_Data()
    {
        lbl_title.text = GameData.Language["UI_WarInstitute_QuitConquest_Title"];

        lbl_content.text = GameData.Language["UI_WarInstitute_QuitConquest_Content"];

        lbl_warning.text = GameData.Language["UI_WarInstitute_QuitConquest_Warning"];
        mQuitConquest.Count = mConquestNumber;

        int cont = 0;
        foreach (Data_Distribute_TerritoryAndServer territoryAndServer in GameData.GameLogic.mUser.mTerritoryDistributeList)
        {
            // Only Campaign entries whose territory is known locally take a row; the rest are
            // skipped without using a slot.
            if (territoryAndServer.Type == DistributeType.Campaign)
            {
                Territory campaign = GameData.GameLogic.GetTerritoryByID(territoryAndServer.ID);
                if (campaign == null)
                {
                    continue;
                }

                // Checked after the null test, so unknown territories never use up one of the
                // slots.
                if (cont > mConquestNumber - 1)
                    break;

                mQuitConquest[cont].sprite_icon.spriteName = "Campaign_icon";
                mQuitConquest[cont].sprite_select.spriteName = string.Format("Option_Window_frame_language_selected");
                mQuitConquest[cont].lbl_name.text = territoryAndServer.Name;
                mQuitConquest[cont].lbl_rank.text = GameData.Language["TEXTID_LABEL_WARIN_Ranks"];
                mQuitConquest[cont].lbl_player.text = GameData.Language["TEXTID_LABEL_Players"];
                mQuitConquest[cont].mID = territoryAndServer.ID;
                mQuitConquest[cont].mStatus = territoryAndServer.Status;
                mQuitConquest[cont].mIndex = cont;
                mQuitConquest[cont].mStart = territoryAndServer.Start;
                mQuitConquest[cont].mJoins = territoryAndServer.Joins;
                mQuitConquest[cont].mLimit = territoryAndServer.Limit;
                mQuitConquest[cont].Visible = false;
                mQuitConquest[cont].Click = ClickConquest;
                Data_PlayerSimple playerSimple = campaign.PlayerList.Find(i => i.PlayerID == GameData.GameLogic.mUser.mPlayer);
                List<Data_PlayerSimple> playerList = new List<Data_PlayerSimple>();
                if (playerSimple != null)
                {
                    playerList = campaign.PlayerList.FindAll(i => i.VictoryPoint > playerSimple.VictoryPoint);
                }

                // Rank is one plus the number of players with strictly more victory points, so
                // ties share a rank: with points 80, 60, 50 and 50, a user at 50 gets 2+1 = 3. If
                // the user is missing from the list, playerList stays empty and the rank shows 1.
                if (playerList != null && playerList.Count >= 0)
                {
                    mQuitConquest[cont].mRank = playerList.Count + 1;
                }
                else
                {
                    mQuitConquest[cont].mRank = 0;
                }
                mQuitConquest[cont].lbl_rank_data.text = mQuitConquest[cont].mRank.ToString();
                mQuitConquest[cont].lbl_player_data.text = string.Format("{0}/{1}", territoryAndServer.Joins, territoryAndServer.Limit);

                // Status 0 counts down to Active before that time and counts up from Active after
                // it, e.g. 1 day 3 h 5 min shows 01d:03h:05m; any other status shows finished. For
                // status 0 rows, UpdataConquest overwrites this text every frame and measures from
                // mStart instead.
                if (territoryAndServer.Status == 0)
                {
                    if (territoryAndServer.Active > DateTime.UtcNow)
                    {
                        mQuitConquest[cont].lbl_time.text = GameData.Language["TEXTID_LABEL_TimeToStart"];
                        TimeSpan leftTime = territoryAndServer.Active - DateTime.UtcNow;
                        mQuitConquest[cont].lbl_time_data.text = string.Format("{0:00}d:{1:00}h:{2:00}m", leftTime.Days, leftTime.Hours, leftTime.Minutes);
                    }
                    else
                    {
                        mQuitConquest[cont].lbl_time.text = GameData.Language["TEXTID_LABEL_WARIN_ElapsedTime"];
                        TimeSpan leftTime = DateTime.UtcNow - territoryAndServer.Active;
                        mQuitConquest[cont].lbl_time_data.text = string.Format("{0:00}d:{1:00}h:{2:00}m", leftTime.Days, leftTime.Hours, leftTime.Minutes);
                    }
                }
                else
                {
                    mQuitConquest[cont].lbl_time.text = string.Format("{0}:", GameData.Language["Status"]);
                    mQuitConquest[cont].lbl_time_data.text = GameData.Language["TEXTID_LABEL_Finished"];
                }
                cont++;
            }
        }

        // Rows past the last filled index are deactivated so unused slots do not show; Reposition
        // then lays the grid out around the active rows.
        for(var i=0 ; i < mConquestNumber;i++)
        {
            if ( i >= cont)
                mQuitConquest[i].gameObject.SetActiveRecursively(false);
        }
        current.Reposition();
    }

    /// <summary>
    /// Turns isVisable and strError into the notice panel, so callers set both before calling.
    /// </summary>
    protected void Init_UI_Interface()
    {
        if (isVisable == true)
        {
            messagePanel.gameObject.SetActiveRecursively(false);
        }
        else
        {
            lbl_tex_message.text = strError;

            float tempSlicedSprite = 0f;
            Vector3 tempscale = new Vector3();
            // The background width is the label's scaled width plus 60. The icon sits 10 units
            // inside the background's left edge, and the label sits 30 units right of the icon.
            // With a 200-wide label and the background at x 0, the width is 260, the icon is at
            // -130+10 = -120 and the label is at -90. Each step reads the previous result, so the
            // order matters.
            tempSlicedSprite = lbl_tex_message.gameObject.transform.localScale.x * lbl_tex_message.relativeSize.x + 60;
            tempscale = message_bk.gameObject.transform.localScale;
            tempscale = new Vector3(tempSlicedSprite, tempscale.y, tempscale.z);
            message_bk.gameObject.transform.localScale = tempscale;

            tempSlicedSprite = -tempSlicedSprite / 2 + message_bk.gameObject.transform.localPosition.x + 10;
            tempscale = message_notice.gameObject.transform.localPosition;
            tempscale = new Vector3(tempSlicedSprite, tempscale.y, tempscale.z);
            message_notice.gameObject.transform.localPosition = tempscale;

            tempSlicedSprite = message_notice.gameObject.transform.localPosition.x + 30;
            tempscale = lbl_tex_message.gameObject.transform.localPosition;
            tempscale = new Vector3(tempSlicedSprite, tempscale.y, tempscale.z);
            lbl_tex_message.gameObject.transform.localPosition = tempscale;

            messagePanel.gameObject.SetActiveRecursively(true);
        }
    }

    #endregion

    #region UpdataConquest
    protected void UpdataConquest()
    {
        // Rows past the filled count are visited too; only rows with status 0 are refreshed.
        foreach (QuitConquest temp in mQuitConquest)
        {
            if (temp == null)
                continue;

            if (temp.mStatus == 0)
            {
                TimeSpan leftTime;

                Data_ConveyMessage conveyMessage = new Data_ConveyMessage();
                // Looks for an outgoing convoy record from this user into this row's territory.
                conveyMessage = GameData.Instance.mOutRecordMessageList.Find(i => i.InTerritory == temp.mID && i.InPlayer == GameData.GameLogic.mUser.mPlayer);

                if (conveyMessage != null)
                {
                    // Seconds left are the record's Duration plus its DateTime plus
                    // UI_WarInstitute.mDelayTime, minus Unity's Time.time; for example, 100 + 50 +
                    // 2 - 130 = 22 shows 00:00:22. Only the hour, minute and second parts are
                    // printed.
                    double time = conveyMessage.Duration + conveyMessage.DateTime + UI_WarInstitute.mDelayTime - Time.time;
                    if (time >= 0)
                    {
                        temp.mSendTime = (float)time;
                        temp.lbl_time.text = GameData.Language["TEXTID_LABEL_ConvoyArrival"];
                        leftTime = TimeSpan.FromSeconds(temp.mSendTime);
                        temp.lbl_time_data.text = string.Format("{0:00}:{1:00}:{2:00}", leftTime.Hours, leftTime.Minutes, leftTime.Seconds);
                    }
                    else
                    {
                        // Once the countdown passes zero while the record still exists, the row
                        // shows elapsed time, but the quit button is left as it was.
                        temp.lbl_time.text = GameData.Language["TEXTID_LABEL_WARIN_ElapsedTime"];
                        leftTime = DateTime.UtcNow - temp.mStart;
                        temp.lbl_time_data.text = string.Format("{0:00}d:{1:00}h:{2:00}m", leftTime.Days, leftTime.Hours, leftTime.Minutes);
                    }
                }
                else
                {
                    temp.lbl_time.text = GameData.Language["TEXTID_LABEL_WARIN_ElapsedTime"];
                    leftTime = DateTime.UtcNow - temp.mStart;
                    temp.lbl_time_data.text = string.Format("{0:00}d:{1:00}h:{2:00}m", leftTime.Days, leftTime.Hours, leftTime.Minutes);
                    // With no convoy record left, the selected row becomes quittable again. This
                    // repeats every frame while the row stays selected, so the notice panel is
                    // rebuilt each frame.
                    if (mSelectConquest == temp)
                    {
                        isVisable = true;
                        strError = string.Empty;
                        btn_quit.Enable(true);

                        Init_UI_Interface();
                    }
                }

                // Places each value label 5 units right of its caption, because caption widths
                // vary with the language text.
                temp.lbl_rank_data.Left(temp.lbl_rank.Right() + 5);
                temp.lbl_player_data.Left(temp.lbl_player.Right() + 5);
                temp.lbl_time_data.Left(temp.lbl_time.Right() + 5);
            }
        }
    }
    #endregion

    #region Click event

    /// <summary>
    /// Selects the clicked row and enables quitting, unless this user has an outgoing convoy record
    /// into that territory; in that case the convoy-in-progress notice shows and quitting is
    /// disabled.
    /// </summary>
    protected void ClickConquest(QuitConquest item)
    {
        mSelectConquest = item;
        isVisable = true;
        strError = string.Empty;
        btn_quit.Enable(true);

        Data_ConveyMessage conveyMessage = new Data_ConveyMessage();
        conveyMessage = GameData.Instance.mOutRecordMessageList.Find(i => i.InTerritory == item.mID && i.InPlayer == GameData.GameLogic.mUser.mPlayer);

        if (conveyMessage != null)
        {
            if (mSelectConquest == item)
            {
                isVisable = false;
                strError = GameData.Language["UI_WarInstitute_QuitConquest_Notice_ConcoyProgress"];
                btn_quit.Enable(false);
            }
            else
                btn_quit.Enable(true);
        }
        else
            btn_quit.Enable(true);

        // Only the row matching both ID and index gets Visible set; all others are cleared, so one
        // row is marked at a time.
        foreach (QuitConquest temp in mQuitConquest)
        {
            if (temp.mID == item.mID && temp.mIndex == item.mIndex)
            {
                temp.Visible = true;
            }
            else
            {
                temp.Visible = false;
            }
        }
        // Rebuilds the notice panel from the flags set above.
        Init_UI_Interface();
    }

    protected void OnClose(object obj, UIMouseClick.ClickArgs args)
    {
        Close();
    }

    /// <summary>
    /// Looks up the selected territory and the empire before asking for confirmation. A missing
    /// territory shows a message, and a missing empire returns silently. ExitTerritory runs only
    /// from the confirm callback.
    /// </summary>
    protected void OnQuit(object obj, UIMouseClick.ClickArgs args)
    {

        Territory territoryData = GameData.GameLogic.GetTerritoryByID(mSelectConquest.mID);
        if (territoryData == null)
        {
            TUI.Msg("Quit Conquest  fault, territoryData is null ");
            return;
        }

        Territory empire = GameData.GameLogic.GetEmpire();
        if (empire == null)
            return;

        UI_MessageBox2.ShowWindow(GameData.Language["TEXTID_LABEL_ConfirmExitTerritory"], "",
            content =>
            {
                ExitTerritory(territoryData);
            },
            null);
    }
    #endregion

    /// <summary>
    /// If the player is in the territory being left, they are moved to the empire castle first; the
    /// pull-out request is sent on that territory's own session in both cases.
    /// </summary>
    void ExitTerritory(Territory territoryData)
    {

        if (GameData.GameLogic.CurrentTerritory.ID == territoryData.ID)
        {
            GameState.Instance.GotoCastle(GameData.GameLogic.GetEmpire());
        }
            Debug.Log("RPC_C2GS_PullOutPlayer");
            territoryData.Session.Request(new TerritoryMessage.RPC_C2GS_PullOutPlayer());
    }

    void Close()
    {
        HideWindow();
    }

}


/// <summary>
/// Table row showing one territory's players or rank, plus a start, elapsed or convoy timer; its
/// owner assigns the fields and Territory, then calls Update.
/// </summary>
class WorldTerritoryList : UITableItem
{
    public UISlicedSprite sprite_select;
    public UISprite sprite_icon;
    public UILabel lbl_name;
    public UILabel lbl_rank;
    public UILabel lbl_rank_data;
    public UILabel lbl_arrival;
    public UILabel lbl_arrival_data;

    public Action<WorldTerritoryList> Click;

    public int ID { get; set; }  			            //疆域編號

    public int mStatus { get; set; }

    public string Time { get; set; }

    public float SendTime { get; set; }

    public DateTime mStart { get; set; }

    public int Joins { get; set; }					            //當前人數

    public int Limit { get; set; }

    public int PlayerRank { get; set; }

    public bool IsEnable { get; set; }

    public override void OnCreate(Transform trans)
    {
        base.OnCreate(trans);

        sprite_select = transform.FindChild("sprite_select").GetComponent<UISlicedSprite>();
        sprite_icon = transform.FindChild("sprite_icon").GetComponent<UISprite>();
        lbl_name = transform.FindChild("lbl_name").GetComponent<UILabel>();
        lbl_rank = transform.FindChild("lbl_rank").GetComponent<UILabel>();
        lbl_rank_data = transform.FindChild("lbl_rank_data").GetComponent<UILabel>();
        lbl_arrival = transform.FindChild("lbl_arrival").GetComponent<UILabel>();
        lbl_arrival_data = transform.FindChild("lbl_arrival_data").GetComponent<UILabel>();

        UITouchClick uiClick = gameObject.GetComponent<UITouchClick>();
        if (null == uiClick)
        {
            uiClick = gameObject.AddComponent<UITouchClick>();
        }

        // Removing the handler before adding it keeps a single subscription even if OnCreate runs
        // again on the same object.
        uiClick.Click -= OnClick;
        uiClick.Click += OnClick;
    }

    /// <summary>
    /// Forwards the touch to the owner's Click callback with this row; nothing happens if no
    /// callback is set.
    /// </summary>
    void OnClick(object sender, UITouchClick.ClickArgs args)
    {
        if (Click != null)
            Click(this);
    }

    /// <summary>
    /// Must be set before Update, which reads its Status.
    /// </summary>
    public Data_Distribute_TerritoryAndServer    Territory    { get; set; }

    /// <summary>
    /// Before mStart, the row shows joined/limit players; after mStart, it shows rank out of
    /// joined. IsEnable chooses between the start or elapsed timer and a convoy countdown from
    /// SendTime, and any status other than 0 shows finished.
    /// </summary>
    public void Update()
    { 
        if (Territory.Status == 0)
        {
            TimeSpan leftTime;
            if (mStart > DateTime.UtcNow)
            {
                lbl_rank.text = GameData.Language["TEXTID_LABEL_Players"];
                lbl_rank_data.text = string.Format("{0}/{1}", Joins, Limit);

                if (IsEnable)
                {
                    lbl_arrival.text = GameData.Language["TEXTID_LABEL_TimeToStart"];
                    leftTime = mStart - DateTime.UtcNow;
                    lbl_arrival_data.text = string.Format("{0:00}d:{1:00}h:{2:00}m", leftTime.Days, leftTime.Hours, leftTime.Minutes);
                }
                else
                {
                    lbl_arrival.text = GameData.Language["TEXTID_LABEL_ConvoyArrival"];
                    // SendTime is read as seconds remaining, so 3725 shows 01:02:05.
                    leftTime = TimeSpan.FromSeconds(SendTime);
                    lbl_arrival_data.text = string.Format("{0:00}:{1:00}:{2:00}", leftTime.Hours, leftTime.Minutes, leftTime.Seconds);
                }
            }
            else
            {
                lbl_rank.text = GameData.Language["TEXTID_LABEL_WARIN_Ranks"];

                // Joins is raised to the rank so the rank never exceeds the total: rank 12 with 10
                // joined shows 12/12, and Joins stays 12 afterwards.
                if (PlayerRank > Joins)
                    Joins = PlayerRank;
                lbl_rank_data.text = string.Format("{0}/{1}", PlayerRank, Joins);

                if (IsEnable)
                {
                    lbl_arrival.text = GameData.Language["TEXTID_LABEL_WARIN_ElapsedTime"];
                    leftTime = DateTime.UtcNow - mStart;
                    lbl_arrival_data.text = string.Format("{0:00}d:{1:00}h:{2:00}m", leftTime.Days, leftTime.Hours, leftTime.Minutes);
                }
                else
                {
                    lbl_arrival.text = GameData.Language["TEXTID_LABEL_ConvoyArrival"];
                    leftTime = TimeSpan.FromSeconds(SendTime);
                    lbl_arrival_data.text = string.Format("{0:00}:{1:00}:{2:00}", leftTime.Hours, leftTime.Minutes, leftTime.Seconds);
                }
            }
        }
        else
        {
            lbl_arrival.text = string.Format("{0}:", GameData.Language["Status"]);
            lbl_arrival_data.text = GameData.Language["TEXTID_LABEL_Finished"];
        }
    }
}
