    /// <summary>
    /// Callback that takes one untyped state object and returns nothing.
    /// </summary>
    public delegate void DelayInitTerritoryAction(object userState);
