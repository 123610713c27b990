    /// <summary>
    /// 等待列表的状态
    /// </summary>
    public enum WaitingState
    {
        /// <summary>
        /// Implicit values run 0 to 3, with NoProductList as the default.
        /// </summary>
        NoProductList,
        WaitingProductListFromWeb,
        WaitingProductListFromApple,
        HasProductList
    }
