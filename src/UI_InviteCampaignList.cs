/*
 * Window that lets the player pick one of their campaign territories and invite another player to
 * it. OnShow asks the session for the territory list. When UI data is refreshed, Init_UI_Data
 * builds one Campaign row per campaign-type entry whose territory is known locally, computes the
 * player's rank and wires each row's Click to ClickCampaign. The choice is kept in SelectID and
 * SelectName. OnOK then sends the invitation for the player in InvitePlayerID.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

// UI_InviteCampaignList
public class UI_InviteCampaignList : UIGameWindow
{
    private const int MaxDisplayCount = 3;

    private UIPanel pvp_list;
    private UIGrid table;


    /// <summary>
    /// 选中的战役
    /// </summary>
    public int SelectID { get; set; }


    /// <summary>
    /// 被邀请的玩家ID
    /// </summary>
    public int InvitePlayerID { get; set; }

    /// <summary>
    /// 战役对象
    /// </summary>
    private UITableItemManager<Campaign> mCampaign = new UITableItemManager<Campaign>();

    public UI_InviteCampaignList()
    {
        // -1 means nothing is selected; ClickCampaign and OnOK act only on IDs above zero.
        SelectID = -1;
    }

    public override void OnCreate()
    {
        base.OnCreate();
        DeleteAfterHideInSmallMemMode = true;
        pvp_list = this.mNGUIPanel.transform.FindChild("pvp_list").GetComponent<UIPanel>();
        table = pvp_list.transform.FindChild("table").GetComponent<UIGrid>();
        AddChildComponentMouseClick("btn_ok", OnOK);
        AddChildComponentMouseClick("btn_cancel", OnClose);
        mCampaign.Init(table.transform.FindChild("pvp_map"));
    }

    public override void OnShow()
    {
        base.OnShow();
        GameData.GameLogic.mUser.mSession.QueryTerritoryList();
    }


    public override void UpdateUIData()
    {
        base.UpdateUIData();
        Init_UI_Data();
    }

    public void OnClose(object obj, UIMouseClick.ClickArgs args)
    {
        this.HideWindow();
    }
    public float mTimer = 0;

    public void UpdateUI()
    {
        
        for (int i = 0; i < mCampaign.Count; i++)
        {
            // Looks for an outgoing record message that the current player sent into this row's
            // territory.
            Data_ConveyMessage message = GameData.Instance.mOutRecordMessageList.Find(currMsg => currMsg.InTerritory == mCampaign[i].ID && currMsg.InPlayer == GameData.GameLogic.mUser.mPlayer);

            if (message != null)
            {
                // Remaining seconds are mTimer plus the message Duration minus the current time,
                // truncated to int. For example, mTimer 100 and Duration 60 at Time.time 130.7
                // give 29.
                int RemainTime = (int)(mTimer + (float)message.Duration - Time.time);//由于各种计时不准及误差  mTimer最好只被赋值 1 次
                if (RemainTime > 0)
                {
                    mCampaign[i].SendTime = RemainTime;
                    mCampaign[i].IsEnable = false;
                }
                else
                {
                    // Once the time has run out, the row's Time is set to the localized NULL text.
                    mCampaign[i].Time = GameData.Language["NULL"];
                    mCampaign[i].IsEnable = false;
                }
            }
            else
            {
                mCampaign[i].IsEnable = false;
            }

            OperatorDisplay(i);
        }

    }

    public void Init_UI_Data()
    {
        // The first pass only counts entries that pass the same filter as the second pass. This
        // sizes the row pool before any index is written, so the fill loop never goes past
        // Count-1.
        int count = 0;
        foreach (Data_Distribute_TerritoryAndServer territoryDistribute in GameData.GameLogic.mUser.mTerritoryDistributeList)
        {
            if (territoryDistribute.Type != DistributeType.Campaign)
            {
                continue;
            }


            Territory territory = GameData.GameLogic.GetTerritoryByID(territoryDistribute.ID);
            if (territory == null)
            {
                continue;
            }

            count++;
        }
        mCampaign.Count = count;

        int index = 0;
        foreach (Data_Distribute_TerritoryAndServer territoryDistribute in GameData.GameLogic.mUser.mTerritoryDistributeList)
        {
            if (territoryDistribute.Type != DistributeType.Campaign)
            {
                continue;
            }


            Territory territory = GameData.GameLogic.GetTerritoryByID(territoryDistribute.ID);
            if (territory == null)
            {
                continue;
            }
            mCampaign[index].ID = territoryDistribute.ID;
            mCampaign[index].Active = territoryDistribute.Active;
            mCampaign[index].Joins = territoryDistribute.Joins;
            mCampaign[index].Limit = territoryDistribute.Limit;
            mCampaign[index].Name = (territoryDistribute as Data_Distribute_TerritoryAndServer).Name;
            mCampaign[index].Territory = territoryDistribute;

            // Rank is the number of players with strictly more victory points, plus one, so tied
            // players share a rank. For example, scores of 90, 70 and 70 give a 70-point player
            // rank 2.
            var currPlayer = territory.PlayerList.Find(i => i.PlayerID == GameData.GameLogic.mUser.mPlayer);
            List<Data_PlayerSimple> list = new List<Data_PlayerSimple>();
            
            if (currPlayer != null)
            {
                list = territory.PlayerList.FindAll(i => i.VictoryPoint > currPlayer.VictoryPoint);

            }

            if (list != null && list.Count >= 0)
            {
                mCampaign[index].PlayerRank  = list.Count+1;
            }
            else
            {
                mCampaign[index].PlayerRank = 0;
            }

            // Rows start unselected; ClickCampaign later shows the highlight only on the chosen
            // row.
            UI_Extensions.Visible(mCampaign[index].sprite_select, false);
            mCampaign[index].sprite_icon.spriteName = GameData.Language["Campaign_icon"];
            mCampaign[index].lbl_name.text = (territoryDistribute as Data_Distribute_TerritoryAndServer).Name;
            mCampaign[index].Click = ClickCampaign;
            OperatorDisplay(index);
            index++;
        }
        table.Reposition();
    }

    private void OperatorDisplay(int index)
    {
        // Before the territory's Start, compared with the current UTC time, the row shows only the
        // joined/limit count. From Start onward it also shows the rank label and value.
        if (mCampaign[index].Territory.Start > DateTime.UtcNow)//战役未开始
        {
            mCampaign[index].lbl_rank_data.gameObject.SetActiveRecursively(false);
            mCampaign[index].lbl_player_data.text = string.Format("{0}/{1}", mCampaign[index].Joins, mCampaign[index].Limit);
        }
        else
        {
            mCampaign[index].lbl_rank_data.gameObject.SetActiveRecursively(true);
            mCampaign[index].lbl_rank.text = GameData.Language["TEXTID_LABEL_WARIN_Ranks"];
            
            if (mCampaign[index].PlayerRank > mCampaign[index].Joins) //OTM功能增加 修改显示bug
            {
                // Joins is raised to the rank when the rank is larger, so the count never reads
                // lower than the rank; e.g. rank 8 with Joins 5 shows 8/Limit. The new value is
                // stored on the row and kept for later calls.
                mCampaign[index].Joins = mCampaign[index].PlayerRank;
            }
            
            mCampaign[index].lbl_rank_data.text = string.Format("{0}", mCampaign[index].PlayerRank);
            mCampaign[index].lbl_player_data.text = string.Format("{0}/{1}", mCampaign[index].Joins, mCampaign[index].Limit);
        }
    }

    private void ClickCampaign(Campaign campaign)
    {
        if (campaign.ID > 0)
        {
            SelectID = campaign.ID;
            SelectName = campaign.Name;
            // Every row is scanned because the highlight is matched by ID, not by the clicked
            // instance.
            for (int i = 0; i < mCampaign.Count; i++)
            {
                if (mCampaign[i].ID == SelectID)
                {
                    UI_Extensions.Visible(mCampaign[i].sprite_select,true);
                }
                else
                {
                    UI_Extensions.Visible(mCampaign[i].sprite_select, false);
                }
            }
        }

    }

    private string SelectName { get; set; }

    private void OnOK(object obj, UIMouseClick.ClickArgs args)
    {
        if (SelectID > 0)
        {
            // The payload joins the ID and the name with a bar, e.g. 12|Name. The window hides at
            // once, and the success message appears only when the callback runs.
            GameData.GameLogic.mUser.mSession.InviteCampaign(InvitePlayerID,SelectID + "|" + SelectName,success=> {
                TUI.Msg(GameData.Language["Text_Invite_Campaign_Success"]);
            });
            this.HideWindow();
        }
    }
}
