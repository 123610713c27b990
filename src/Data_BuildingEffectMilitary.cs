/*
 * Building effect record for military buildings that carries a bed count and is tagged as effect
 * type 2, both in the stored EffectType and in what GetEffectType returns.
 */
using UnityEngine;

public class Data_BuildingEffectMilitary : Data_BuildingEffect
{
    public const int Type = 2;

    public Data_BuildingEffectMilitary()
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
        return base.ToString() + " BedNumber:" + BedNumber;
    }

    //床位数量
    public int BedNumber { get; set; }
}
