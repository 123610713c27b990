namespace Report
{
    /// <summary>
    ///     战斗拼杀结果
    /// </summary>				
    public enum BattleResult
    {
        /// <summary>
        ///     绝对胜利
        /// </summary>
        AbsoluteVictory = 1, //绝对胜利
        /// <summary>
        ///     绝对失败
        /// </summary>
        AbsoluteDefeat, //绝对失败
        /// <summary>
        ///     轻微胜利
        /// </summary>
        MinorVictory, //轻微胜利
        /// <summary>
        ///     轻微失败
        /// </summary>
        MinorDefeat, //轻微失败
        /// <summary>
        ///     平局
        /// </summary>
        Draw, //平局
        /// <summary>
        ///     无战斗(类似错误情况)
        /// </summary>
        Default
    }
}
