/*
 * Ranking window for victory points. Each show reads the current territory map state's list, ranks
 * it, and rebuilds the table rows by cloning a hidden template. Data flows OnShow to UpdateUIData
 * to SetData to SetList to GetList. Clicking a row's name opens the player's profile, or the
 * alliance page when the row has an alliance. Closing that alliance page shows this window again.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class UI_PVPRank : UIGameWindow
{
    #region UIComponent

    private UIImageButton Close;
    private UILabel PageTitle;
    private UILabel VictoryPoint;
    private UILabel Name;
    private UILabel Rank;

    private UIPanel SubPanel;

    private UITable Table;
    private GameObject Item;
    #endregion

    #region Logic
    /// <summary>
    /// The last list passed to SetData; GetList ranks from it and it starts empty.
    /// </summary>
    private List<Data_VictoryPoint> vps = new List<Data_VictoryPoint>();
	#endregion

    #region UIMethod
    public override void OnCreate()
    {
        base.OnCreate();

        DeleteAfterHideInSmallMemMode = true;

        Close = mNGUIPanel.transform.FindChild("Close").GetComponent<UIImageButton>();
        PageTitle = mNGUIPanel.transform.FindChild("PageTitle").GetComponent<UILabel>();
        VictoryPoint = mNGUIPanel.transform.FindChild("VictoryPoint").GetComponent<UILabel>();
        Name = mNGUIPanel.transform.FindChild("Name").GetComponent<UILabel>();
        Rank = mNGUIPanel.transform.FindChild("Rank").GetComponent<UILabel>();
        SubPanel = mNGUIPanel.transform.FindChild("SubPanel").GetComponent<UIPanel>();
        Table = SubPanel.transform.FindChild("Table").GetComponent<UITable>();

        Item = Table.transform.FindChild("Item").gameObject;
        // The template row is moved out of the table, under the window and hidden, so clearing the
        // table in SetList never destroys it and it is never laid out as a row.
        Item.transform.parent = mNGUIPanel.transform;
        Item.SetActiveRecursively(false);

        AddChildComponentMouseClick("Close",(object s, UIMouseClick.ClickArgs e) => 
            {
                HideWindow();
            });
    }
    #endregion

    #region Method
    public void SetData(List<Data_VictoryPoint> data)
    {
        vps = data;
        SetList();
    }
    public override void UpdateUIData()
    {
        base.UpdateUIData();
        var map = GameData.GameLogic.CurrentTerritory.MapState;
        // Without a map state, SetData is skipped and the table keeps its previous rows.
        if (map != null)
            SetData(map.list);
    }

    public override void OnShow()
    {
        base.OnShow();
        // ShowWindow turns on the whole window, the template too, so it is hidden again.
        Item.SetActiveRecursively(false);
        UpdateUIData();
    }

    public override void OnHide()
    {
        base.OnHide();
    }
    /// <summary>
    /// A rank is one plus the number of entries with strictly more victory points, so ties share a
    /// rank and the next rank is skipped. For example, 50, 30, 30, 10 give ranks 1, 2, 2, 4. Each
    /// rank scans the whole list, so the cost grows with the square of its length.
    /// </summary>
    public List<Data_Rank> GetList()
    {
        List<Data_Rank> ret = new List<Data_Rank>();


        Data_Rank myVP = null;
        List<Data_Rank> dataList = new List<Data_Rank>();

        foreach (var item in vps)
        {
            var _item = item;
            int rank = 1;
            bool me = false;
            // If the lookup throws, the row is still added with rank 1.
            try{
                rank = vps.FindAll((index) => { return index.VictoryPoint > _item.VictoryPoint; }).Count + 1;
                me = GameData.GameLogic.mUser.mPlayer == _item.PlayerID;
                if (me)
                {
                    myVP = new Data_Rank
                    {
                        Name = _item.PlayerName,
                        PlayerID = _item.PlayerID,
                        VictoryPoint = _item.VictoryPoint,
                        VP = string.Format("{0}",Global_Func.FormatNumber((int)_item.VictoryPoint)),
                        Rank = rank,
                        R = rank.ToString(),
                        IsMe = me,
                        AllianceID = _item.AllianceID,
                    };
                }
            }catch{}
            dataList.Add(new Data_Rank
            {
                Name = _item.PlayerName,
                PlayerID = _item.PlayerID,
                VictoryPoint = _item.VictoryPoint,
                VP = string.Format("{0}", _item.VictoryPoint),
                Rank = rank,
                R = rank.ToString(),
                AllianceID = _item.AllianceID,
            });
        }
        if (myVP != null)
            ret.Add(myVP);

        // Rows end in ascending rank; List.Sort is not stable, so players sharing a rank may
        // appear in any order.
        dataList.Sort((Data_Rank t1, Data_Rank t2) =>
        {
            if (t1.Rank > t2.Rank)
                return 1;
            else if (t1.Rank < t2.Rank)
                return -1;
            else
                return 0;
        });

        return dataList;
    }
    public void SetList()
    {// Table

        // Children are gathered first because detaching them inside the loop would shift the child
        // indices.
        List<GameObject> objs = new List<GameObject>();
        for (int i = 0; i < Table.gameObject.transform.GetChildCount(); i++)
        {
            objs.Add(Table.gameObject.transform.GetChild(i).gameObject);
        }

        foreach (var item in objs)
        {
            // Unparenting removes old rows from the table at once, since Destroy only takes effect
            // at the end of the frame and the reposition below would otherwise still see them.
            item.transform.parent = null;
            UnityEngine.GameObject.Destroy(item);
        }

         var list = GetList();
        foreach (var item in list)
        {
            var obj = UnityEngine.GameObject.Instantiate(Item) as GameObject;
            obj.SetActiveRecursively(true);
            obj.transform.parent = Table.gameObject.transform;
            
            var Rank = obj.transform.FindChild("Rank").GetComponent<UILabel>();
            var VictoryPoint = obj.transform.FindChild("VictoryPoint").GetComponent<UILabel>();
            var Name = obj.transform.FindChild("Name").GetComponent<UILabel>();

            Rank.text = item.Rank.ToString();

            
            var AllianceLogo = obj.transform.FindChild("AllianceLogo").GetComponent<UISprite>();
            // The alliance logo shows only for rows whose AllianceID is above 0.
            AllianceLogo.gameObject.SetActiveRecursively(item.AllianceID>0);
            Name.text = item.Name;
            VictoryPoint.text = item.VP;

            UIToolkits.AddChildComponentMouseClick(
                Name.gameObject, 
                (object s, UIMouseClick.ClickArgs e) => 
            {
                // The row's Data_Rank travels as the click's UserState. Alliance ID 0 opens the
                // player profile; any other value opens the alliance page.
                var i = e.UserState as Data_Rank;
                if (i == null)
                    return;
                if(i.AllianceID == 0)
                    OpenPlayerInfo(i);
                else
                    OpenAllianceInfo(i.AllianceID);
            }).UserState = item;

        }
        // Asks the table to lay out the new rows.
        Table.repositionNow = true;
    }



    private void OpenPlayerInfo(Data_Rank rank){
        if (rank == null)
            return;
        var mUIWindow = UIWindowManager.Singleton.CreateWindow<UI_Profile>();
        // The profile tweens up by 120 and opens as a child of this window.
        AocTweenPosition tweenScript = mUIWindow.mUIObject.gameObject.GetComponent<AocTweenPosition>();
        tweenScript.from = new Vector3(0, 0, -1);
        tweenScript.to = new Vector3(0, 120, -1);
        mUIWindow.ID = rank.PlayerID;
        mUIWindow.ShowAsChildWindow(true,this);
    }

    public void OpenAllianceInfo(int allianceID)
    {
        // Reuses an existing alliance window. The close handler is removed before being added, so
        // repeated opens keep one subscription.
        UI_AllianceInfor mUIWindow = UIWindowManager.Singleton.GetUIWindow<UI_AllianceInfor>();
        if (mUIWindow == null)
            mUIWindow = UIWindowManager.Singleton.CreateWindow<UI_AllianceInfor>();
        mUIWindow.AllianceID = allianceID;
        mUIWindow.ShowAsChildWindow();
        mUIWindow.OnClose -= AllianceInfoPageClose;
        mUIWindow.OnClose += AllianceInfoPageClose;
    }

    private void AllianceInfoPageClose(object sender, EventArgs e)
    {
        // Shows the ranking window again once the alliance page closes.
        ShowWindow();
    }
    #endregion 
}
