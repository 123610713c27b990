using System;
using System.Collections.Generic;
using UnityEngine;
using Report;

/// <summary>
/// The report list: the headers of every report in the territories the player is in, newest
/// first. Showing it asks each territory for its headers again; clicking a row asks for that
/// report, which RPC_GS2C_ReportData opens in its content window; a row's delete button removes
/// the report.
/// </summary>
public class UI_Reports : UIGameWindow
{
    /// <summary>
    /// One header with the territory it belongs to.
    /// </summary>
    public class ReportEntry
    {
        public Territory Territory { get; set; }

        public Data_ReportTitle Title { get; set; }
    }

    /// <summary>
    /// A list row: subject, territory, date and the new mark.
    /// </summary>
    public class ReportItem : UITableItem
    {
        private UILabel lb_subject;
        private UILabel lb_territory;
        private UILabel lb_datetime;
        private UISprite sp_new;
        private ReportEntry mEntry;

        public Action<ReportItem> Click;
        public Action<ReportItem> Delete;

        public override void OnCreate(Transform trans)
        {
            base.OnCreate(trans);

            lb_subject = transform.FindChild<UILabel>("lb_subject");
            lb_territory = transform.FindChild<UILabel>("lb_territory");
            lb_datetime = transform.FindChild<UILabel>("lb_datetime");
            sp_new = transform.FindChild<UISprite>("sp_new");

            UIToolkits.AddChildComponentMouseClick(gameObject, (s, e) =>
            {
                if (Click != null)
                {
                    Click(this);
                }
            });
            UIToolkits.AddChildComponentMouseClick(transform.FindChild("btn_delete").gameObject, (s, e) =>
            {
                if (Delete != null)
                {
                    Delete(this);
                }
            });
        }

        public ReportEntry Entry
        {
            get
            {
                return mEntry;
            }
            set
            {
                mEntry = value;

                lb_subject.text = GetSubject(value.Title.Type);
                lb_territory.text = GameData.GameLogic.mUser.GetTerritoryName(value.Territory.ID);
                lb_datetime.text = string.Format("{0:yyyy/MM/dd HH:mm:ss}", value.Title.CreateTime);
                sp_new.enabled = value.Title.Status == ReportStatus.New;
            }
        }
    }

    private UILabel Title;
    private UILabel lb_empty;
    private UIGrid table;
    private UITableItemManager<ReportItem> mReportTable = new UITableItemManager<ReportItem>();

    public UI_Reports()
        : base()
    {
    }

    /// <summary>
    /// The subject shown for a report type.
    /// </summary>
    public static string GetSubject(ReportType type)
    {
        return GameData.Language[string.Format("TEXTID_Report_Subject_{0}", type)];
    }

    /// <summary>
    /// A map cell index as "row,column" in the current territory.
    /// </summary>
    public static string GetPosition(int position)
    {
        return GameData.GameLogic.GetCoordinate(position);
    }

    public override void OnCreate()
    {
        base.OnCreate();
        DeleteAfterHideInSmallMemMode = true;

        Title = GetChildComponent<UILabel>("Title");
        lb_empty = GetChildComponent<UILabel>("lb_empty");
        table = GetChildComponent<UIGrid>("table");

        mReportTable.Init(table.transform.FindChild("ReportItem"));
        mReportTable.Count = 0;

        AddChildComponentMouseClick("Close", (sender, e) =>
        {
            HideWindow();
        });
    }

    public override void OnShow()
    {
        base.OnShow();

        UpdateLanguage();
        UpdateUIData();

        // The replies replace each territory's list and redraw this window through UpdateUIData.
        foreach (Territory territory in GameData.GameLogic.BrowseTerritory)
        {
            if (territory.Session != null)
            {
                territory.Session.RPC_C2GS_QueryReportTitle();
            }
        }
    }

    public override void UpdateLanguage()
    {
        base.UpdateLanguage();

        Title.text = GameData.Language["TEXTID_LABEL_Reports"];
        lb_empty.text = GameData.Language["TEXTID_LABEL_NoReports"];
    }

    public override void UpdateUIData()
    {
        base.UpdateUIData();

        List<ReportEntry> entries = new List<ReportEntry>();
        foreach (Territory territory in GameData.GameLogic.BrowseTerritory)
        {
            if (territory.ReportTitleList == null)
            {
                continue;
            }

            foreach (Data_ReportTitle title in territory.ReportTitleList)
            {
                entries.Add(new ReportEntry() { Territory = territory, Title = title });
            }
        }

        // Newest first; reports written in the same second keep the server's order by index.
        entries.Sort((l, r) =>
        {
            int order = r.Title.CreateTime.CompareTo(l.Title.CreateTime);
            return order != 0 ? order : r.Title.Index.CompareTo(l.Title.Index);
        });

        mReportTable.Count = entries.Count;
        for (int i = 0; i < entries.Count; i++)
        {
            mReportTable[i].Entry = entries[i];
            mReportTable[i].Click = OnClickReport;
            mReportTable[i].Delete = OnDeleteReport;
        }

        lb_empty.enabled = entries.Count == 0;
        table.Reposition();
        ResetWidget();
    }

    private void OnClickReport(ReportItem item)
    {
        ReportEntry entry = item.Entry;

        ReportContentBase.SelectedTerritory = entry.Territory.ID;
        entry.Title.Status = ReportStatus.Readed;
        item.Entry = entry;

        entry.Territory.Session.RPC_C2GS_QueryReportData(entry.Title.Index);
    }

    private void OnDeleteReport(ReportItem item)
    {
        ReportEntry entry = item.Entry;

        entry.Territory.Session.RPC_C2GS_RemoveReport(entry.Title.Index);
        entry.Territory.ReportTitleList.Remove(entry.Title);
        UpdateUIData();
    }
}
