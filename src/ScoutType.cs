/// <summary>
/// 侦察类型
/// </summary>
public enum ScoutType
{
    /// <summary>
    /// 野蛮人
    /// </summary>
    BarbarainVillage,

    /// <summary>
    /// 要塞
    /// </summary>
    Fortress,

    /// <summary>
    /// 皇国
    /// </summary>
    Castle,

    /// <summary>
    /// 猎物
    /// </summary>
    Harvest,
    NormalBuilding
}
