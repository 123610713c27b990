using UnityEngine;
using System;

/// <summary>
/// One building upgrade in progress; BeginTime plus Duration gives when it finishes.
/// </summary>
public class Data_BuildingUpgrading
{
    public Data_BuildingUpgrading()
    { }

    /// <summary>
    /// 领地ID
    /// </summary>
    public int Territory { get; set; }
    /// <summary>
    /// 建筑ID
    /// </summary>
    public int Building { get; set; }
    /// <summary>
    /// 开始时间
    /// </summary>
    public DateTime BeginTime { get; set; }

    /// <summary>
    /// 持续时间
    /// </summary>
    public float Duration { get; set; }

    /// <summary>
    /// 之前建筑等级
    /// </summary>
    public int PreviousStatus { get; set; }
    /// <summary>
    /// 升级后建筑等级
    /// </summary>
    public int NextStatus { get; set; }

    public override string ToString()
    {
        // Debug text listing every field.
        return " Territory=" + Territory + " Building=" + Building + " BeginTime=" + BeginTime + " Duration=" + Duration + " PreviousStatus=" + PreviousStatus + " NextStatus=" + NextStatus;
    }

}
