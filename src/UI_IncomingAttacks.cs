/*
 * Window that lists incoming attacks as a countdown table. SetData hands it a list of
 * Data_IncomingAttack. OnUpdate runs about once a second: it drops entries whose ETA has run out,
 * then InitList rebuilds one TroopsItem row per remaining entry and lowers each entry's ETA by
 * one, so the shown time counts down. Each row turns the raw record into the all-string
 * IncomingItem and writes those strings to its labels. OnShow clears the rows until the next
 * update fills them again.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 进攻事件摘要
/// </summary>
public class UI_IncomingAttacks : UIGameWindow
{

    #region Build in

    /// <summary>
    /// 面板内所有引用
    /// </summary>
    private UIPanel ListPanel = null;
    /// <summary>
    /// 容器
    /// </summary>
    private UITable ListTable = null;
    /// <summary>
    /// 单个项
    /// </summary>
    private Transform Item = null;

    private UILabel lb_listknight = null;
    private UILabel lb_listcrossbow = null;
    private UILabel lb_listcavalry = null;
    private UILabel lb_listcannons = null;
    private UILabel lb_listlocation = null;
    private UILabel lb_listeta = null;
    private UILabel lb_listknightlevel = null;
    private UILabel lb_listswordsmen = null;
    private UILabel lb_listplayer = null;
    private UILabel lb_listdes = null;
    private UILabel lb_listshalbert = null;
    private UILabel lb_listarchers = null;

    public class TroopsItem : UITableItem
    {
        private IncomingItem _item;

        public IncomingItem Item
        {
            get { return _item; }
            set
            {
                _item = value;
                Init();
            }
        }

        /// <summary>
        /// Labels are looked up by child name on every assignment rather than cached, so the row
        /// prefab must contain all twelve names.
        /// </summary>
        public void Init()
        {

            UILabel lb_listknight = transform.FindChild<UILabel>("lb_listknight");
            UILabel lb_listcrossbow = transform.FindChild<UILabel>("lb_listcrossbow");
            UILabel lb_listcavalry = transform.FindChild<UILabel>("lb_listcavalry");
            UILabel lb_listcannons = transform.FindChild<UILabel>("lb_listcannons");
            UILabel lb_listlocation = transform.FindChild<UILabel>("lb_listlocation");
            UILabel lb_listeta = transform.FindChild<UILabel>("lb_listeta");
            UILabel lb_listknightlevel = transform.FindChild<UILabel>("lb_listknightlevel");
            UILabel lb_listswordsmen = transform.FindChild<UILabel>("lb_listswordsmen");
            UILabel lb_listplayer = transform.FindChild<UILabel>("lb_listplayer");
            UILabel lb_listdes = transform.FindChild<UILabel>("lb_listdes");
            UILabel lb_listshalbert = transform.FindChild<UILabel>("lb_listshalbert");
            UILabel lb_listarchers = transform.FindChild<UILabel>("lb_listarchers");

            lb_listdes.text = _item.BuildingType;
            lb_listeta.text = _item.ETATime;
            lb_listknightlevel.text = _item.KnightLevel;
            lb_listarchers.text = _item.Archers;
            lb_listcannons.text = _item.Cannons;
            lb_listcavalry.text = _item.Cavalry;
            lb_listcrossbow.text = _item.Crossbow;
            lb_listknight.text = _item.Knights;
            lb_listlocation.text = string.Format("({0},{1})", _item.LocationX, _item.LocationY);
            lb_listplayer.text = _item.PlayerName;
            lb_listshalbert.text = _item.Halbert;
            lb_listswordsmen.text = _item.Swordsmen;
        }
    }

    public UITableItemManager<TroopsItem> TroopsTable = new UITableItemManager<TroopsItem>();

    public UI_IncomingAttacks(){
    }

    /// <summary>
    /// Display-ready copy of one attack; InitList formats every value into a string before it is
    /// assigned.
    /// </summary>
    public class IncomingItem
    {

        public string ETATime { get; set; }
        public string PlayerID { get; set; }
        public string PlayerName { get; set; }
        public string BuildingType { get; set; }
        public string LocationX { get; set; }
        public string LocationY { get; set; }
        public string KnightLevel { get; set; }
        public string Swordsmen { get; set; }
        public string Archers { get; set; }
        public string Crossbow { get; set; }
        public string Cavalry { get; set; }
        public string Halbert { get; set; }
        public string Knights { get; set; }
        public string Cannons { get; set; }
        public string Barbarians { get; set; }
    }

    public override void OnCreate()
    {
        base.OnCreate();
        DeleteAfterHideInSmallMemMode = true;
        // Item is the template row under ListTable; it is handed to TroopsTable.Init and destroyed
        // in OnDestory.
        ListPanel = mNGUIPanel.transform.FindChild<UIPanel>("ListPanel");
        ListTable = ListPanel.transform.FindChild<UITable>("ListTable");
        Item = ListTable.transform.FindChild("Item");
        AddChildComponentMouseClick("Close", (sender, e) =>
        {
            this.HideWindow();
        });

        TroopsTable = new UITableItemManager<TroopsItem>();
        TroopsTable.Init(Item);
        TroopsTable.Count = 0;
    }
    public override void OnDestory()
    {
        base.OnDestory();
        GameObject.Destroy(Item.gameObject);
        

    }
    #endregion
    public override void OnShow()
    {
        base.OnShow();

        // Rows are cleared on each show and come back on the next throttled OnUpdate once data has
        // been set.
        TroopsTable.Count = 0;
        
    }
    private List<Data_IncomingAttack> datas = null;

    /// <summary>
    /// Only the list reference is stored, not a copy. The removals in OnUpdate and the ETA
    /// decrements in InitList therefore change the caller's list too.
    /// </summary>
    public void SetData(List<Data_IncomingAttack> list)
    {
        this.datas = list;
    }

    /// <summary>
    /// 上次更新时间记录器
    /// </summary>
    private float lastUpdateTime=0;
    public override void OnUpdate()
    {
        base.OnUpdate();

        // A zero stamp means the first update: it records the time and falls through to refresh at
        // once. After that, a refresh happens only when at least one second has passed since the
        // last one.
        if (lastUpdateTime == 0)
        {
            lastUpdateTime = Time.time;
        }
        else
        {
            if (Time.time - lastUpdateTime >= 1f)
            {
                lastUpdateTime = Time.time;
            }
            else
            {
                return;
            }
        }

        if (datas == null)
        {
            return;
        }

        // Entries with less than one second left are removed before drawing. For example, an ETA
        // of 1 is shown as 00:00:01, drops to 0, and disappears on the next tick.
        datas.RemoveAll(i=>i.ETATime<1);

        InitList();
    }

    private void InitList()
    {
        int index=0;
        // The row pool is sized to the data first, so index stays within 0..Count-1 in the loop
        // below.
        TroopsTable.Count = datas.Count;
        foreach (var data in datas)
        {//把数据赋值到相应的项
            // The ETA is shown as hh:mm:ss of its absolute whole seconds, e.g. 3725 becomes
            // 01:02:05. The location pair is data.LocationX divided by 102 and its remainder, e.g.
            // 205 becomes (2,1).
            string buildingName = string.Empty;
            try
            {
                // If the building name lookup fails, the exception is swallowed and the
                // description label stays empty.
                buildingName = Global_Func.GetBuildingName(((BuildingType)data.BuildingType));
            }
            catch { }
            //把数据赋值到相应的项
            TroopsTable[index].Item = new IncomingItem()
            {
                Archers = data.Archers.ToString(),
                Barbarians = data.Barbarians.ToString(),
                BuildingType = buildingName,
                Cannons = data.Cannons.ToString(),
                Cavalry = data.Cavalry.ToString(),
                Crossbow = data.Crossbow.ToString(),
                ETATime = string.Format("{0:00}:{1:00}:{2:00}", Math.Abs((long)data.ETATime) / 3600, Math.Abs((long)data.ETATime) / 60 % 60, Math.Abs((long)data.ETATime) % 60),
                Halbert = data.Halbert.ToString(),
                KnightLevel = data.KnightLevel.ToString(),
                Knights = data.Knights.ToString(),
                LocationX = (data.LocationX / 102).ToString(),
                LocationY = (data.LocationX % 102).ToString(),
                PlayerID = data.PlayerID.ToString(),
                PlayerName = data.PlayerName,
                Swordsmen = data.Swordsmen.ToString()
            };
            // Each refresh shows the current ETA and then lowers it by one; with refreshes about a
            // second apart, the stored value works as a live countdown.
            data.ETATime--;
            index++;
        }
        // Flags the table to lay itself out again, because the number of rows may have changed.
        ListTable.repositionNow = true;
        ResetWidget();
    }
}
