    /// <summary>
    /// 检查key type
    /// </summary>
    public enum Judge
    {
        /// <summary>
        /// 创建
        /// </summary>
        Create,
        
        /// <summary>
        /// 创建账号
        /// </summary>
        CreateAs,
        
        /// <summary>
        /// 查看属性
        /// </summary>
        Detail,
    }
