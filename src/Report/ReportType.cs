/*
 * Report kinds are numbered implicitly from AttackReport = 1, so ScoutActivity is 13 and
 * PVPEndReport is 16.
 */
namespace Report
{
    /// <summary>
    /// 报告的类型
    /// </summary>
    public enum ReportType
    {
        /// <summary>
        /// No member is zero, so a default value names no report kind.
        /// </summary>
        AttackReport = 1,
        DefenseReport,
        HarversterLost,
        FortLost,
        FortCaptured,
        HarvesterCaptured,
        CollectedTreasure,
        CollectedStash,
        ArmyRelocatedAtFort,
        ArmyRelocatedAtHarvester,
        ConvoyArrival,
        ScoutReport,
        ScoutActivity
        ,TheConquestHasBegun
        ,VictoryPointChange
        ,PVPEndReport
    }
}
