    /// <summary>
    /// 游戏地图显示界面
    /// </summary>
    public enum InGameStateEnum
    {
        /// <summary>
        /// Values run 0 to 3 in order: Castle, Province, World, Fortress.
        /// </summary>
        InGameState_Castle,
        InGameState_Province,
        InGameState_World,
        InGameState_Fortress,
    }
