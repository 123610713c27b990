using UnityEngine;

/// <summary>
/// Troops stationed at one building in a territory.
/// </summary>
public class Data_Guards
{
    public Data_Guards()
    { }

    /// <summary>
    /// 领地
    /// </summary>
    public int Territory { get; set; }

    /// <summary>
    /// 建筑
    /// </summary>
    public int Building { get; set; }
    /// <summary>
    /// 剑士
    /// </summary>
    public int Swordsmen { get; set; }
    /// <summary>
    /// 弓箭手
    /// </summary>
    public int Archers { get; set; }
    /// <summary>
    /// 弩箭手
    /// </summary>
    public int Crossbow { get; set; }
    /// <summary>
    /// 骑兵
    /// </summary>
    public int Cavalry { get; set; }
    /// <summary>
    /// 枪兵
    /// </summary>
    public int Halbert { get; set; }
    /// <summary>
    /// 骑士
    /// </summary>
    public int Knights { get; set; }
    /// <summary>
    /// 火炮
    /// </summary>
    public int Cannons { get; set; }
    /// <summary>
    /// 蛮族战士
    /// </summary>
    public int Barbarians { get; set; }
}
