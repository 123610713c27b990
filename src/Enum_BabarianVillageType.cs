/// <summary>
/// 野蛮人军队类型
/// </summary>
public enum Enum_BabarianVillageType
{
    /// <summary>
    /// 步兵
    /// </summary>
    FootMan,

    /// <summary>
    /// 射手
    /// </summary>
    Archer,

    /// <summary>
    /// 炮车
    /// </summary>
    Horse,

    /// <summary>
    /// 特殊兵种
    /// </summary>
    Special
}
