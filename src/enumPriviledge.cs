    /// <summary>
    /// 权限
    /// </summary>
    internal enum enumPriviledge
    {
        /// <summary>
        /// 无权限
        /// </summary>
        None,

        /// <summary>
        /// 允许修改
        /// </summary>
        Edit,
        
        /// <summary>
        /// 允许使用cheat
        /// </summary>
        Cheat,
    }
