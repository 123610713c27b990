using UnityEngine;
using System;
using org.vxwo.csharp.json;

/// <summary>
/// One army march from an origin to a target position, with the resources and population it
/// carries.
/// </summary>
public class Data_Expedition
{
    public Data_Expedition()
    { }

    /// <summary>
    /// 领地编号
    /// </summary>
    public int Territory { get; set; }

    /// <summary>
    /// 场景
    /// </summary>
    public TerritoryMessage.Enum_Scene Scene { get; set; }

    /// <summary>
    /// 出征玩家
    /// </summary>
    public int PlayerID { get; set; }
    /// <summary>
    /// 出征部队
    /// </summary>
    public int Knight { get; set; }
    /// <summary>
    /// 出发地
    /// </summary>
    public int OriginPosition { get; set; }
    /// <summary>
    /// 目的地
    /// </summary>
    public int TargetPosition { get; set; }
    /// <summary>
    /// 持续时间
    /// </summary>
    public float Duration { get; set; }
    /// <summary>
    /// 延迟时间
    /// </summary>
    public float Delay { get; set; }
    /// <summary>
    /// 开始时间
    /// </summary>
    public DateTime BeginTime { get; set; }

    /// <summary>
    /// 开始时间(按客户端时间)
    /// </summary>
    [JsonIgnore]
    public float floatBeginTime
    {
        get
        {
            // Changes the territory's BeginTime into client time; it is worked out on each read,
            // so it tracks the territory clock and is never stored.
            return TerritoryTime.GetClientTime(Territory, BeginTime);
        }
    }
    
    /// <summary>
    /// 行动方案
    /// </summary>
    public ExpeditionSchemaAction SchemaAction { get; set; }
    /// <summary>
    /// 子行动编号
    /// </summary>
    public int ActionData { get; set; }
    /// <summary>
    /// 状态
    /// </summary>
    public int Status { get; set; }

    public int Gold { get; set; }
    public int Wood { get; set; }
    public int Food { get; set; }
    public int Ore { get; set; }
    public int PreciousStone { get; set; }
    public int Population { get; set; }

    public override string ToString()
    {
        // Debug text; scene, action, status and carried resources are left out.
        return "Data_Expedition PlayerID=" + PlayerID + ",Knight=" + Knight + ",OriginPosition=" + OriginPosition + ",TargetPosition=" + TargetPosition
        + ",Duration=" + Duration + ",Delay=" + Delay + ",BeginTime=" + BeginTime;
    }
}
