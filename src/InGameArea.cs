    /// <summary>
    /// Five implicit values, from None at 0 through Fortress at 4.
    /// </summary>
    public enum InGameArea
    {
        None,
        Castle,
        /// <summary>
        /// 付属国界面
        /// </summary>
        Province,
        World,
        Fortress,
    }
