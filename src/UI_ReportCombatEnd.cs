/*
 * Renders the end-of-match standings report. InitContent deserializes the report's JSON content
 * and scans every player entry for the highest fort and harvester totals. It then writes the
 * summary and the report's player standing, and fills a ranking table. PlayerPlace selects the
 * winner or loser wording, with places up to 5 treated as winners. OnCreate must run first to
 * resolve widgets and bind the rank table to its template row, and InitUI hides the body until
 * InitContent shows it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Report;

public class UI_ReportCombatEnd : ReportContentBase
{
    //body
    private UIPanel BodyPanel;
    private Transform Body;

    // 1
    private Transform _1_SumaryPanel;
    private UILabel Sumary;
    private UILabel Detail;
    private UILabel PlayTime;
    private UILabel Information;
    private UILabel PlayerCount;
    private UILabel Date;

    // 2
    private Transform _2_PlayerStandPanel;
    private UILabel Rank;
    private UILabel TotalFort;
    private UILabel PrestigePoint;
    private UILabel FinalVictoryPoint;
    private UILabel TotalHarverster;
    private UILabel PlayerStandDetail;
    private UILabel PlayStand;

    // 3
    private Transform _3_PlayerRankAndState;
    private UILabel MostFort;
    private UILabel MostHarverster;
    private UITable TableRank;


    //title
    private UILabel Title;


    //table
    public UITableItemManager<RankItem> UIRankTable = new UITableItemManager<RankItem>();

    public UI_ReportCombatEnd()
    {
    }

    public override void OnCreate()
    {
        base.OnCreate();

        DeleteAfterHideInSmallMemMode = true;

        BodyPanel = mNGUIPanel.transform.FindChild<UIPanel>("BodyPanel");
        Body = BodyPanel.transform.FindChild("Body");

        // 1
        _1_SumaryPanel = Body.transform.FindChild("_1_SumaryPanel");
        Sumary = _1_SumaryPanel.transform.FindChild<UILabel>("Sumary");
        Detail = _1_SumaryPanel.transform.FindChild<UILabel>("Detail");
        PlayTime = _1_SumaryPanel.transform.FindChild<UILabel>("PlayTime");
        Information = _1_SumaryPanel.transform.FindChild<UILabel>("Information");
        PlayerCount = _1_SumaryPanel.transform.FindChild<UILabel>("PlayerCount");
        Date = _1_SumaryPanel.transform.FindChild<UILabel>("Date");

        // 2
        _2_PlayerStandPanel = Body.transform.FindChild("_2_PlayerStandPanel");
        Rank = _2_PlayerStandPanel.transform.FindChild<UILabel>("Rank");
        TotalFort = _2_PlayerStandPanel.transform.FindChild<UILabel>("TotalFort");
        PrestigePoint = _2_PlayerStandPanel.transform.FindChild<UILabel>("PrestigePoint");
        FinalVictoryPoint = _2_PlayerStandPanel.transform.FindChild<UILabel>("FinalVictoryPoint");
        TotalHarverster = _2_PlayerStandPanel.transform.FindChild<UILabel>("TotalHarverster");
        PlayerStandDetail = _2_PlayerStandPanel.transform.FindChild<UILabel>("PlayerStandDetail");
        PlayStand = _2_PlayerStandPanel.transform.FindChild<UILabel>("PlayStand");

        // 3
        _3_PlayerRankAndState = Body.transform.FindChild("_3_PlayerRankAndState");
        MostFort = _3_PlayerRankAndState.transform.FindChild<UILabel>("MostFort");
        MostHarverster = _3_PlayerRankAndState.transform.FindChild<UILabel>("MostHarverster");
        TableRank = _3_PlayerRankAndState.transform.FindChild<UITable>("TableRank");

        // The rank table is bound to its RankItem template and emptied, so no placeholder rows
        // show.
        UIRankTable.Init(TableRank.transform.FindChild("RankItem"));
        UIRankTable.Count = 0;

        Title = mNGUIPanel.transform.FindChild<UILabel>("Title");

        AddChildComponentMouseClick("Close", (sender, e) =>
        {
            HideWindow();
        });
    }




    public override void InitContent(Report.Data_ReportData report)
    {
        base.InitContent(report);

        // Old rows are cleared before the body is shown again.
        UIRankTable.Count = 0;

        BodyPanel.gameObject.SetActiveRecursively(true);


        Report.Data_ReportPlayerCombatEnd end = org.vxwo.csharp.json.JsonTool.Deserialize<Data_ReportPlayerCombatEnd>(report.Content);


        string mostFortName = string.Empty;
        string mostHarverstName = string.Empty;
        int fortMax = 0;
        int harverstMax = 0;

        // Strict greater-than keeps the first of tied players, and a name stays empty when every
        // total is zero. All entries are scanned here, including those of any Type the ranking
        // table later leaves out.
        foreach (var e in end.Data)
        {
            if (e.FortressTotal > fortMax)
            {
                fortMax = e.FortressTotal;
                mostFortName = e.PlayerName;
            }

            if (e.HarvesterTotal > harverstMax)
            {
                harverstMax = e.HarvesterTotal;
                mostHarverstName = e.PlayerName;
            }
        }


        Rank.text = string.Format("Rank: [ffffff]{0}", end.PlayerPlace);
        TotalFort.text = string.Format("Total Forts: [ffffff]{0}", Global_Func.FormatNumber(end.FortressNumber));
        TotalHarverster.text = string.Format("Total Harversters: [ffffff]{0}", Global_Func.FormatNumber(end.HarvesterNumber));
        // Prestige points are always shown as zero.
        PrestigePoint.text = string.Format("Prestige Points Earned: [ffffff]{0}", Global_Func.FormatNumber(0));
        FinalVictoryPoint.text = string.Format("Final Victory Point: [ffffff]{0}", Global_Func.FormatNumber((int)end.Point));
        PlayerCount.text = string.Format("Final Player Count: [ffffff]{0}", Global_Func.FormatNumber(end.Data.Count));

        // DurationTime is read as TimeSpan ticks of 100 ns. For example, 936,000,000,000 ticks is
        // 26 hours and shows as 1d:2h:0m:0s.
        var timespan = TimeSpan.FromTicks(end.DurationTime);
        PlayTime.text = string.Format("Play Time:[ffffff] {0}", string.Format("{0}d:{1}h:{2}m:{3}s", timespan.Days, timespan.Hours, timespan.Minutes, timespan.Seconds));

        // Places 1 to 5 get the winner title, and any higher place gets the loser title.
        Title.text = end.PlayerPlace <= 5 ? GameData.Language["UI_ReportCombatEnd_Title_Winner"] : GameData.Language["UI_ReportCombatEnd_Title_Loser"];
        Sumary.text = GameData.Language["UI_ReportCombatEnd_Summary"];
        Date.text = string.Format("{0:yyyy/MM/dd HH:mm:ss}", ReportTitle.CreateTime);

        // Place 1 and places 2 to 5 both resolve to the winner detail text.
        Detail.text = end.PlayerPlace == 1 ? GameData.Language["UI_ReportCombatEnd_DetailResult_Winner"] :
            end.PlayerPlace <= 5 ? GameData.Language["UI_ReportCombatEnd_DetailResult_Winner"] : GameData.Language["UI_ReportCombatEnd_DetailResult_Loser"];

        string time = string.Empty;

        // A formatting failure leaves the date empty instead of aborting the report.
        try
        {
            time = string.Format("{0:MM/dd/yyyy}", end.EndTime);
        }
        catch { }

        // The winner information text receives the end date joined to the winner's name, plus the
        // territory name; other places get a fixed loser text.
        Information.text = end.PlayerPlace <= 5 ? string.Format(GameData.Language["UI_ReportCombatEnd_Information_Winner"],
                                                    time + " " + end.WinnerName, end.TerritoryName) : GameData.Language["UI_ReportCombatEnd_Information_Loser"];

        MostFort.text = string.Format("Most Fort: [ffffff]{0}", mostFortName);
        MostHarverster.text = string.Format("Most Harverster: [ffffff]{0}", mostHarverstName);
        // Three tiers: place 1, places 2 to 5, and every other place.
        PlayerStandDetail.text = end.PlayerPlace == 1 ? GameData.Language["UI_ReportCombatEnd_PlayerStandDetail_Winner"] :
            end.PlayerPlace <= 5 ? GameData.Language["UI_ReportCombatEnd_PlayerStandDetail_Middle"] : GameData.Language["UI_ReportCombatEnd_PlayerStandDetail_Loser"];

        PlayStand.text = GameData.Language["UI_ReportCombatEnd_PlayStand"];


        InitPlayerRank(end.Data);
    }

    /// <summary>
    /// Shows at most ten entries whose Type is 0, in ascending place order. It then lays the table
    /// out and resets the widget, so this call finishes InitContent.
    /// </summary>
    void InitPlayerRank(List<Data_PvpCombatData> rank)
    {
        var source = rank.FindAll((t) =>
        {
            return t.Type == 0;
        });

        // The entries are ordered by place before the first ten are taken.
        var datas = source.OrderBy(t => t.PlayerPlace).Take(10).ToList();

        // The list is already ordered by place, so this comparison keeps that order; entries that
        // share a place may swap.
        datas.Sort((r, l) =>
        {
            if (r.PlayerPlace > l.PlayerPlace)
            {
                return 1;
            }
            else if (r.PlayerPlace < l.PlayerPlace)
            {
                return -1;
            }

            return 0;
        });


        int i = 0;

        // Count is set before indexing, so UIRankTable[i] exists for every entry.
        UIRankTable.Count = datas.Count;

        foreach (var e in datas)
        {
            UIRankTable[i].Item = e;
            i++;
        }

        TableRank.repositionNow = true;

        ResetWidget();
    }

    public override void InitUI()
    {
        base.InitUI();



        BodyPanel.gameObject.SetActiveRecursively(false);
    }


    /// <summary>
    /// One ranking row; assigning Item redraws it at once.
    /// </summary>
    public class RankItem : UITableItem
    {
        private Data_PvpCombatData _item;

        public Data_PvpCombatData Item
        {
            get
            {
                return _item;
            }
            set
            {
                _item = value;


                Init();
            }
        }

        /// <summary>
        /// Child widgets are found by name on every redraw. The alliance emblem is shown only when
        /// AllianceID is positive, and Point is cast to int before formatting.
        /// </summary>
        void Init()
        {
            Data_PvpCombatData data = _item;

            GameObject gameObj = this.transform.gameObject;

            UILabel lb_FortTotal = gameObj.transform.FindChild<UILabel>("FortTotal");
            UILabel lb_HarversterTotal = gameObj.transform.FindChild<UILabel>("HarversterTotal");
            UILabel lb_PlayerName = gameObj.transform.FindChild<UILabel>("PlayerName");
            UILabel lb_Rank = gameObj.transform.FindChild<UILabel>("Rank");
            UILabel lb_TotalVp = gameObj.transform.FindChild<UILabel>("TotalVp");

            UISprite _allianceLog = gameObj.transform.FindChild<UISprite>("AllianceLog");

            lb_FortTotal.text = Global_Func.FormatNumber(data.FortressTotal);
            lb_HarversterTotal.text = Global_Func.FormatNumber(data.HarvesterTotal);
            lb_PlayerName.text = data.PlayerName;
            lb_Rank.text = data.PlayerPlace.ToString();
            lb_TotalVp.text = Global_Func.FormatNumber((int)data.Point);

            _allianceLog.gameObject.SetActiveRecursively(data.AllianceID > 0);
        }
    }
}
