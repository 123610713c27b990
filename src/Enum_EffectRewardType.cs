/// <summary>
/// 效果奖励类型
/// </summary>
public enum Enum_EffectRewardType
{
    /// <summary>
    /// Numbering differs from Enum_ResourceType, so map between the two by name, not by cast.
    /// </summary>
    Wood = 0,
    Ore,
    Food,
    Gold,
    PreciousStone
}
