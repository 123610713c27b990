namespace Report
{
    /// <summary>
    /// 报告的状态
    /// </summary>
    public enum ReportStatus
    {
        /// <summary>
        /// 新订单
        /// </summary>
        New = 1,

        /// <summary>
        /// 已被读取
        /// </summary>
        Readed
    }
}
