namespace Report
{
    /// <summary>
    ///     战斗单位类型
    /// </summary>
	public enum BattleUnitType
	{
        /// <summary>
        ///     贵族
        /// </summary>
        Noble = 1, //贵族
        /// <summary>
        ///     骑士
        /// </summary>
        Knight, //骑士
        /// <summary>
        ///     剑士
        /// </summary>
        Swordsmen, //剑士
        /// <summary>
        ///     枪兵
        /// </summary>
        Halbertmen, //枪兵
        /// <summary>
        ///     弓箭手
        /// </summary>
        Archers, //弓箭手
        /// <summary>
        ///     架弩兵
        /// </summary>
        Cavarly,	//架弩兵
        /// <summary>
        ///     骑兵
        /// </summary>
        Lancers, //骑兵
        /// <summary>
        ///     炮兵
        /// </summary>
        Cannons,	//炮兵
        /// <summary>
        ///     野蛮人
        /// </summary>
        Barbarians, //野蛮人
        /// <summary>
        ///     外来人
        /// </summary>
        Default,
	}
}
