/*
 * Runs the war institute building window, which lists up to three campaign rows and opens the
 * send, join and quit windows. OnCreate builds the widgets, and OnShow asks the session for the
 * territory list. UpdateUIData fills the header limits, the upgrade gain and the rows from the
 * user's campaign territories, and marks leftover rows as open or locked by building level.
 * UpdateUI then refreshes every row from the player's outgoing convoy records, choosing between an
 * idle row and a countdown bar. A row's declare click opens UI_SendConvoy with the current convoy
 * limit.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using Object = UnityEngine.Object;

//军事学院窗口类
public class UI_WarInstitute : UI_FormBase
{
    /// <summary>
    /// Pool of row widgets; its Count is set to mConquestNumber before any row is indexed.
    /// </summary>
    public UITableItemManager<Conquest> mConquest = new UITableItemManager<Conquest>();//战役控件

    protected UILabel lbl_title;//军事学院标题
    protected UILabel lbl_maxconvoy;//最大派兵量
    protected UILabel lbl_maxconquest;//最大可参战数
    protected UILabel lbl_text_maxconvoy;//最大派兵数值
    protected UILabel lbl_text_maxconquest;//最大可参战数值
    protected UIImageButton btn_joinconquest;//加入战役
    protected Transform list_current_conquest;//列表
    protected UIGrid mCurrent;//参战列表

    /// <summary>
    /// Filled from mConquestLimit by building level; it becomes 0 when the level has no entry,
    /// because TryGetValue writes the default.
    /// </summary>
    protected int mCanJoinCampain;//当前等级可参战数
    private ConquestLimit mConquestLimit = new ConquestLimit();//不同等级下可参战数

    /// <summary>
    /// Number of rows always shown; slots 0, 1 and 2 unlock at levels 1, 3 and 7, per the switch in
    /// Init_UI_Data.
    /// </summary>
    protected readonly int mConquestNumber = 3;//默认可参战数

    /// <summary>
    /// Added to a convoy's duration in UpdateConquest, both for its countdown and for the progress
    /// bar total.
    /// </summary>
    public static float mDelayTime = 30.0f;//回程时间（30秒）

    /// <summary>
    /// Looked up again on each access from the current building level; callers check the result for
    /// null.
    /// </summary>
    protected Data_WarInstituteConvoyLimit mConvoyLimit //最大派兵量,军事学院派兵量最大值
    {
        get
        {
            return GameData.Instance.GetWarInstituteConvoyLimit(building.GetBuildingLevel());
        }
    }
    /// <summary>
    /// One level above the current one; UpdateBenefits treats a null result as no further gain.
    /// </summary>
    protected Data_WarInstituteConvoyLimit mNextLimit //军事学院下一等级派兵量最大值
    {
        get
        {
            return GameData.Instance.GetWarInstituteConvoyLimit(building.GetBuildingLevel() + 1);
        }
    }

    public override void OnCreate()
    {
        //确定是一个关闭窗口后会自动删除的窗口
        DeleteAfterHideInSmallMemMode = true;
        CreateBenefits(-210);
        base.OnCreate();
        DeleteAfterHideInSmallMemMode = true;

        Init_UI_Form();
    }
    public override void OnShow()
    {
        base.OnShow();
        // Requests fresh territory data each time the window opens; Init_UI_Data builds the rows
        // from mTerritoryDistributeList.
        GameData.GameLogic.mUser.mSession.QueryTerritoryList();
    }
    public override void UpdateUIData()
    {
        base.UpdateUIData();
        Init_UI_Data();
    }

    protected override void UpdateUI()
    {
        base.UpdateUI();
        UpdateConquest();
    }
    protected void Init_UI_Form()
    {
        lbl_title = this.GetChildComponent<UILabel>("lbl_title");
        lbl_maxconvoy = this.GetChildComponent<UILabel>("lbl_maxconvoy");
        lbl_maxconquest = this.GetChildComponent<UILabel>("lbl_maxconquest");
        lbl_text_maxconvoy = this.GetChildComponent<UILabel>("lbl_text_maxconvoy");
        lbl_text_maxconquest = this.GetChildComponent<UILabel>("lbl_text_maxconquest");
        btn_joinconquest = this.GetChildComponent<UIImageButton>("btn_joinconquest");
        list_current_conquest = UIToolkits.FindChild(mUIObject.transform, "list_current_conquest");
        mCurrent = list_current_conquest.transform.FindChild("current").GetComponent<UIGrid>();

        AddChildComponentMouseClick("btn_joinconquest", OnJoinConquest);//加入战役
        AddChildComponentMouseClick("btn_quit", OnQuit); //退出战役按钮

        // Rows are cloned from the pvp_map child of the grid.
        mConquest.Init(mCurrent.transform.FindChild("pvp_map"));
        mConquestLimit.Init();      
    }
    protected void Init_UI_Data()
    {
        //获取当前军事学院等级状态可参战数
        mConquestLimit.mConquestLimit.TryGetValue(building.GetBuildingLevel(), out mCanJoinCampain);

        lbl_maxconvoy.text = string.Format("{0}:", GameData.Language["TEXTID_LABEL_MaxConvoyCapacity"]);
        lbl_maxconquest.text = string.Format("{0}:", GameData.Language["TEXTID_LABEL_MaxWarCampaigns"]);
        btn_joinconquest.Text(string.Format(GameData.Language["TEXTID_LABEL_JoinWarCampaign"]));
        lbl_text_maxconquest.text = string.Format(mCanJoinCampain.ToString());
        if (mConvoyLimit != null)
        {
            lbl_text_maxconvoy.text = Global_Func.FormatNumber(mConvoyLimit.Limit);
        }
        lbl_text_maxconquest.Left(lbl_maxconquest.Right() + 5);
        lbl_text_maxconvoy.Left(lbl_maxconvoy.Right() + 5);

        list_current_conquest.gameObject.SetActiveRecursively(true);
        UpdateBenefits();

        //显示所有参与战役
        mConquest.Count = mConquestNumber;
        // i counts the filled rows; the loop skips entries that are not campaigns or whose
        // territory is not loaded, and stops once all three rows are used.
        int i = 0;
        foreach (var server in GameData.GameLogic.mUser.mTerritoryDistributeList)
        {
            //战役类型的区域
            if (server.Type != DistributeType.Campaign) continue;
            Territory territory = GameData.GameLogic.GetTerritoryByID(server.ID);
            if (null == territory)
                continue;
            
            if (i > mConquestNumber - 1) break;
            mConquest[i].mConquestPic = "Campaign_icon";
            mConquest[i].mConquestName = UIConditionManager.CutString(server.Name, 15);
            mConquest[i].JoinConquest = true;
            mConquest[i].mID = territory.ID;
            mConquest[i].mStart = server.Start;
            mConquest[i].mPlayerNumber = new Vector2(server.Joins, server.Limit);
            mConquest[i].mStatus = server.Status;
            mConquest[i].Convoy = ClickConvoy;
            mConquest[i].mIsConvoyRecordMessageToClient = false;
            // Rank is one plus the number of players with more victory points, so two players
            // ahead gives rank 3; if the player is not in the list, MorePoint stays empty and rank
            // 1 is shown.
            var me = territory.PlayerList.Find(p => p.PlayerID == GameData.GameLogic.mUser.mPlayer);
            List<Data_PlayerSimple> MorePoint = new List<Data_PlayerSimple>();
            if (null != me)
                MorePoint = territory.PlayerList.FindAll(p => p.VictoryPoint > me.VictoryPoint);
            if (null != MorePoint && MorePoint.Count >= 0)
            {
                mConquest[i].mRank = MorePoint.Count + 1;
            }
            else
            {
                mConquest[i].mRank = 0;
            }
            i++;
        }
        //初始化可战役信息
        for (int j = 0; j < mConquestNumber; j++)
        {
            // Rows after the filled ones become open slots while j is below the allowed count,
            // otherwise locked slots naming their unlock level; with one joined campaign and
            // mCanJoinCampain 2, row 1 is open and row 2 names level 7.
            if (j >= i)
            {
                if (j < mCanJoinCampain)
                {
                    // Empty rows take their slot index as ID.
                    mConquest[j].mID = j;
                    mConquest[j].mConquestDescribe = string.Format(GameData.Language["UI_WarInstitute_Open"]);
                    mConquest[j].JoinConquest = false;
                }
                else
                {
                    int level = 0;
                    switch (j)
                    {
                        case 0: level = 1; break;
                        case 1: level = 3; break;
                        case 2: level = 7; break;
                    }
                    mConquest[j].mID = j;
                    mConquest[j].mConquestDescribe = string.Format(GameData.Language["UI_WarInstitute_Unlocked"], level);
                    mConquest[j].JoinConquest = false; 
                }
            }
        }
        // Lays the grid out again after rows change which children are visible.
        mCurrent.Reposition();
        ResetWidget();
    }
    protected void ClickConvoy(Conquest item)
    {
        // Opens the send window for the clicked row with the current level's convoy limit.
        UI_SendConvoy con = UIWindowManager.Singleton.CreateWindow<UI_SendConvoy>(UIWindowManager.Anchor.Left);
        con.InitData(mConvoyLimit, item, 90);
        con.ShowAsChildWindow(false, this);
    }
    private void UpdateBenefits()
    {
        //用下一等级的派兵最大值减去当前等级的派兵最大值得出升级后派兵数量
        int temp = 0;
        // The upgrade gain is the next limit minus the current one: 5000 now and 8000 next shows
        // 3000; with no next-level entry it shows 0.
        if (mNextLimit != null && mConvoyLimit != null)
            temp = mNextLimit.Limit - mConvoyLimit.Limit;
        else
            temp = 0;

        string str0 = string.Format(GameData.Language["TEXTID_LABEL_WarInstitute_UpgradeBenefits"], Global_Func.FormatNumber(temp));
        SetBenefits(new string[] { str0 });
    }
    protected void UpdateConquest()
    {
        // Runs on every UI refresh: each row is matched to the player's outgoing record for its
        // territory to choose between the idle layout and the progress bar.
        foreach (Conquest item in mConquest)
        {
            Conquest temp = item;
            if (null == temp) continue;

            //得到到出征时间
            Data_ConveyMessage mConquestLessTime = new Data_ConveyMessage();
            //得到当前出征战役消息
            mConquestLessTime = GameData.Instance.mOutRecordMessageList.Find(i => i.InTerritory == temp.mID && i.InPlayer == GameData.GameLogic.mUser.mPlayer);
            //当前出征战役消息是否为空，为null则显示出征按钮
            if (mConquestLessTime == null)
            {
                if (temp.mIsConvoyRecordMessageToClient)//是否记录过战役
                {
                    temp.mIsConvoy = false;
                }
                else
                {
                    temp.mIsConvoy = true;
                }
            }
            else
            {
                // Seconds until the convoy is back: send time plus duration plus the 30 s delay,
                // minus the current game time; sent at 100 with duration 60, at time 150 this
                // leaves 40.
                double Time = mConquestLessTime.Duration + mConquestLessTime.DateTime + mDelayTime - UnityEngine.Time.time;
                // A record now exists, so the pending flag is cleared.
                if (temp.mIsConvoyRecordMessageToClient)
                {
                    temp.mIsConvoyRecordMessageToClient = false;
                }
                if (Time >= 0)
                {
                    temp.mAllSendTime = (float)mConquestLessTime.TotalTime + mDelayTime;
                    temp.mSendTime = (float)Time;
                    temp.mIsConvoy = false;
                }
                else//距离回程时间截止，显示出征按钮
                {
                    temp.mIsConvoy = true;
                }
            }
            temp.UpdataConquest();
            ResetWidget();
        }
    }

    protected void OnJoinConquest(object obj, UIMouseClick.ClickArgs args)
    {
        UI_WarInstitute_JoinConquest ui = UIWindowManager.Singleton.CreateWindow<UI_WarInstitute_JoinConquest>(UIWindowManager.Anchor.Left);
        ui.CanJoinCampain = mCanJoinCampain;
        ui.ShowAsChildWindow();
    }

    protected override void OnDemolish(object sender, UIMouseClick.ClickArgs args)
    {
        if (building == null) { return; }
        
        // While the world view is shown and no upgrade display is active, demolishing is replaced
        // by a message box whose callback shows this window again; otherwise the base demolish
        // runs.
        if (UIConditionManager.isShowWorld() && !ShowUpgrading)
        {
            UI_MessageBox.ShowWindow(500, GameData.Language["UI_WarInstitute_Quit"], () =>
                {
                    ShowWindow();
                });
        }
        else
        {
            base.OnDemolish(sender, args);
        }
        
    }
    //退出战役按钮
    protected void OnQuit(object obj, UIMouseClick.ClickArgs args)
    {
        UI_WarInstitute_QuitConquest ui = UIWindowManager.Singleton.CreateWindow<UI_WarInstitute_QuitConquest>();
        // Shows the quit window only if it is not already visible.
        if (ui.IsVisible == false)
        {
            ui.ShowAsChildWindow();
        }
    }
}
