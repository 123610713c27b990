/*
 * Building effect record for resource production, tagged as effect type 1. The constructor writes
 * that tag into the base EffectType so the stored value matches what GetEffectType returns.
 */
using UnityEngine;

public class Data_BuildingEffectResourceGrow : Data_BuildingEffect
{
    public const int Type = 1;

    public Data_BuildingEffectResourceGrow() : base()
    {
        EffectType = Type;
    }
    public override int GetEffectType()
    {
        return Type;
    }
    public override string ToString()
    {
        // Adds the resource type id and the growth speed after the base text.
        return base.ToString() + " ResourceType:" + ResourceType + " GrowSpeed:" + GrowSpeed;
    }

    //资源类型 BuildingTypeValue.ResoureTypeCount
    public int ResourceType { get; set; }
    //资源采集速度
    public float GrowSpeed { get; set; }
}
