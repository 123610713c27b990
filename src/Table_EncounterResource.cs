using UnityEngine;

/// <summary>
/// Random resource-stash encounter row: its resource type, amount range, lifetime and distance
/// range.
/// </summary>
public class Table_EncounterResource
{
    public Table_EncounterResource()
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
    /// 资源类型 ResourceType
    /// </summary>
    public int ResourceType { get; set; }
    /// <summary>
    /// 范围最小数量
    /// </summary>
    public int Min { get; set; }
    /// <summary>
    /// 范围最大数量
    /// </summary>
    public int Max { get; set; }
    /// <summary>
    /// 范围全部数量
    /// </summary>
    public int All { get; set; }
    /// <summary>
    /// 最小距离
    /// </summary>
    public int MinDistance { get; set; }
    /// <summary>
    /// 最大距离
    /// </summary>
    public int MaxDistance { get; set; }
}
