using UnityEngine;

/// <summary>
/// Reward ranges for an encounter, one min and max pair per resource, citizens and experience.
/// </summary>
public class Table_EncounterReward
{
    public Table_EncounterReward()
    { }

    /// <summary>
    /// ID 值为0620定义的NStash ID
    /// </summary>
    public int ID { get; set; }
    /// <summary>
    /// 金币 MinGold
    /// </summary>
    public int MinGold { get; set; }
    /// <summary>
    /// 金币 MaxGold
    /// </summary>
    public int MaxGold { get; set; }
    /// <summary>
    /// 食物 MinFood
    /// </summary>
    public int MinFood { get; set; }
    /// <summary>
    /// 食物 MaxFood
    /// </summary>
    public int MaxFood { get; set; }
    /// <summary>
    /// 木头 MinWood
    /// </summary>
    public int MinWood { get; set; }
    /// <summary>
    /// 木头 MaxWood
    /// </summary>
    public int MaxWood { get; set; }
    /// <summary>
    /// 矿石 MinOre
    /// </summary>
    public int MinOre { get; set; }
    /// <summary>
    /// 矿石 MaxOre
    /// </summary>
    public int MaxOre { get; set; }
    /// <summary>
    /// 宝石 MinPreciousStone
    /// </summary>
    public int MinPreciousStone { get; set; }
    /// <summary>
    /// 宝石 MaxPreciousStone
    /// </summary>
    public int MaxPreciousStone { get; set; }
    /// <summary>
    /// MinCitizen
    /// </summary>
    public int MinCitizen { get; set; }
    /// <summary>
    /// MaxCitizen
    /// </summary>
    public int MaxCitizen { get; set; }
    /// <summary>
    /// MinExperience
    /// </summary>
    public int MinExperience { get; set; }
    /// <summary>
    /// MaxExperience
    /// </summary>
    public int MaxExperience { get; set; }
}
