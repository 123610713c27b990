using UnityEngine;

/// <summary>
/// Random barbarian encounter row: its chance, lifetime, level and distance ranges, and a min and
/// max for each troop kind.
/// </summary>
public class Table_EncounterBarbarian
{
    public Table_EncounterBarbarian()
    { }

    //自增ID
    public int ID { get; set; }
    /// <summary>
    /// 等级TTL产生的几率 
    /// </summary>
    public float LevelTTL { get; set; }
    /// <summary>
    /// TTL存活时间
    /// </summary>
    public float TTL { get; set; }
    /// <summary>
    /// 兵种数量最小
    /// </summary>
    public int Min { get; set; }
    /// <summary>
    /// 兵种数量最大
    /// </summary>
    public int Max { get; set; }
    /// <summary>
    /// 兵种数量全部
    /// </summary>
    public int All { get; set; }
    /// <summary>
    /// 最小等级
    /// </summary>
    public int MinLevel { get; set; }
    /// <summary>
    /// 最大等级
    /// </summary>
    public int MaxLevel { get; set; }
    /// <summary>
    /// 最小距离
    /// </summary>
    public int MinDistance { get; set; }
    /// <summary>
    /// 最大距离
    /// </summary>
    public int MaxDistance { get; set; }
    /// <summary>
    /// 斯沃德/剑士 最小数值
    /// </summary>
    public int MinSwordsmen { get; set; }
    /// <summary>
    /// 斯沃德/剑士 最大数值
    /// </summary>
    public int MaxSwordsmen { get; set; }
    /// <summary>
    /// 弓箭手 最小数值
    /// </summary>
    public int MinArchers { get; set; }
    /// <summary>
    /// 弓箭手 最大数值
    /// </summary>
    public int MaxArchers { get; set; }
    /// <summary>
    /// 弩箭手 最小数值
    /// </summary>
    public int MinCrossbow { get; set; }
    /// <summary>
    /// 弩箭手 最大数值
    /// </summary>
    public int MaxCrossbow { get; set; }
    /// <summary>
    /// 骑兵 最小数值
    /// </summary>
    public int MinCavalry { get; set; }
    /// <summary>
    /// 骑兵 最大数值
    /// </summary>
    public int MaxCavalry { get; set; }
    /// <summary>
    /// 枪手 最小数值
    /// </summary>
    public int MinHalbert { get; set; }
    /// <summary>
    /// 枪手 最大数值
    /// </summary>
    public int MaxHalbert { get; set; }
    /// <summary>
    /// 骑士 最小数值
    /// </summary>
    public int MinKnights { get; set; }
    /// <summary>
    /// 骑士 最大数值
    /// </summary>
    public int MaxKnights { get; set; }
    /// <summary>
    /// 大炮 最小数值
    /// </summary>
    public int MinCannons { get; set; }
    /// <summary>
    /// 大炮 最大数值
    /// </summary>
    public int MaxCannons { get; set; }
    /// <summary>
    /// 蛮族战士 最小数值
    /// </summary>
    public int MinBarbarians { get; set; }
    /// <summary>
    /// 蛮族战士 最大数值
    /// </summary>
    public int MaxBarbarians { get; set; }
}
