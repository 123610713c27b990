/*
 * Building effect record for a storage cap on one resource, tagged as effect type 3, which the
 * constructor stores in EffectType and GetEffectType also returns.
 */
using UnityEngine;

public class Data_BuildingEffectResourceLimit : Data_BuildingEffect
{
    public const int Type = 3;

    public Data_BuildingEffectResourceLimit()
        : base()
    {
        EffectType = Type;
    }
    public override int GetEffectType()
    {
        return Type;
    }
    public override string ToString()
    {
        // For example, resource type 2 with a cap of 500 adds " ResourceType:2 LimitNumber:500"
        // after the base text.
        return base.ToString() + " ResourceType:" + ResourceType + " LimitNumber:" + LimitNumber;
    }

    //资源类型 BuildingTypeValue.ResoureTypeCount
    public int ResourceType { get; set; }
    //容量数量
    public int LimitNumber { get; set; }
}
