    /// <summary>
    /// 对象类型
    /// </summary>
    public enum ObjType
    {
        /// <summary>
        /// Implicit values run from ResourceType 0 to ResourceStash 11, so moving a member shifts
        /// every later value.
        /// </summary>
        ResourceType,
        PlayerPropertyType,
        SceneType,
        BuildingType,
        MilitaryType,
        NpcType,
        Item,
        Crowns,
        Knight,
        Solider,
        TreasureStash,
        ResourceStash
    }
