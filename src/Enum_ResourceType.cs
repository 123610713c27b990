/// <summary>
/// 我的资源类型
/// </summary>
public enum Enum_ResourceType
{
    /// <summary>
    /// Unknown = 0 is the default, and real resources run 1 to 6.
    /// </summary>
    Unknown = 0,

    Wood = 1, //木材
    Food = 2, //粮食
    Ore = 3, //铁矿
    Gold = 4, //金币
    PreciousStone = 5, //宝石
    Population = 6 //人口
}
