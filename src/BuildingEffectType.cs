/// <summary>
/// 建筑效果类型
/// </summary>
public enum BuildingEffectType
{
    None,
    /// <summary>
    /// 资源产量/生长速度
    /// </summary>
    ResourceGrow,

    /// <summary>
    /// 军队产量加成
    /// </summary>
    MilitaryProduct,
    /// <summary>
    /// ResourceLimit and UnitFend get 3 and 4 from their position.
    /// </summary>
    ResourceLimit,
    UnitFend,
}
