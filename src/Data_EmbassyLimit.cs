using UnityEngine;

/// <summary>
/// Per-level embassy allowance for actions, bounties and harvesters.
/// </summary>
public class Data_EmbassyLimit
{
    public Data_EmbassyLimit()
    { }

    /// <summary>
    /// 等级
    /// </summary>
    public int Level { get; set; }
    /// <summary>
    /// 行动
    /// </summary>
    public int Actions { get; set; }
    /// <summary>
    /// 赏金
    /// </summary>
    public int Bounties { get; set; }
    /// <summary>
    /// 收获指挥官
    /// </summary>
    public int Harvesters { get; set; }
}
