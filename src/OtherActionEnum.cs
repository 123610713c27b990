    /// <summary>
    /// 无ICON按钮的其他操作类型
    /// </summary>
    public enum OtherActionEnum
    {
        /// <summary>
        /// None is 0 and is the default; ShowPortraitFrm is 2.
        /// </summary>
        None,

        /// <summary>
        /// 显示改名界面
        /// </summary>
        ShowRenameFrm,
        ShowPortraitFrm
    }
