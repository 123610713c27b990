    /// <summary>
    /// 窗口打开标志
    /// </summary>
    public enum GameWindowFlag
    {
        /// <summary>
        /// 空，正常打开
        /// </summary>
        None = 0,
        /// <summary>
        /// 建筑窗口
        /// </summary>
        BuildingWindow = 1,
        /// <summary>
        /// 侧边窗口
        /// </summary>
        SideWindow = 2,
        /// <summary>
        /// 居中窗口(事件广播时 调整窗口到中心的位置)
        /// </summary>
        Center = 4,
        /// <summary>
        /// 是否全局关闭
        /// </summary>
        CloseAble = 8,
    }
