using UnityEngine;
using Report;

/// <summary>
/// Base of the windows that show one report's text. InitContent takes the report the server sent
/// (RPC_GS2C_ReportData) and keeps it with its header; the derived window fills its widgets from
/// it. Until a report arrives InitUI leaves the window in its empty state.
/// </summary>
public class ReportContentBase : UIGameWindow
{
    // The window object the report was drawn into; a window rebuilt after a small-memory hide
    // draws the report again on its next show.
    private GameObject mContentObject;

    /// <summary>
    /// The territory whose report list the report was opened from; UI_Reports sets it.
    /// </summary>
    public static int SelectedTerritory { get; set; }

    /// <summary>
    /// The report shown, or null before the first one.
    /// </summary>
    public Data_ReportData Report { get; private set; }

    /// <summary>
    /// The shown report's header: its type and when it was written.
    /// </summary>
    public Data_ReportTitle ReportTitle { get; private set; }

    public ReportContentBase()
        : base()
    {
    }

    public override void OnShow()
    {
        base.OnShow();

        if (Report == null)
        {
            InitUI();
        }
        else if (mContentObject != mUIObject)
        {
            InitContent(Report);
        }
    }

    /// <summary>
    /// The state with no report; derived windows hide their body here.
    /// </summary>
    public virtual void InitUI()
    {
    }

    /// <summary>
    /// Keeps the report and its header; derived windows call this first and then draw it.
    /// </summary>
    public virtual void InitContent(Data_ReportData report)
    {
        Report = report;
        ReportTitle = new Data_ReportTitle()
        {
            Index = report.Index,
            Type = report.Type,
            Status = ReportStatus.Readed,
            Location = report.Location,
            TargetID = report.TargetID,
            CreateTime = report.CreateTime
        };
        mContentObject = mUIObject;
    }
}
