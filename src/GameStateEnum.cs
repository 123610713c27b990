    /// <summary>
    /// 游戏状态
    /// </summary>
    public enum GameStateEnum
    {
        /// <summary>
        /// GameState_Login is 0, so it is the default value.
        /// </summary>
        GameState_Login,
        GameState_Game
    }
