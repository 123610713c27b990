/// <summary>
/// Common part of the building effect rows (military, resource grow, resource limit): which
/// building type and level of which numerical model the effect belongs to, and its effect code.
/// </summary>
public abstract class Data_BuildingEffect
{
    public Data_BuildingEffect()
    { }

    //数值模版ID
    public int NumericalModel { get; set; }
    //建筑类型
    public BuildingType BuildingType { get; set; }
    //建筑等级
    public int BuildingLevel { get; set; }
    //效果类型, the subclass's Type code (BuildingEffectType values)
    public int EffectType { get; set; }

    public abstract int GetEffectType();

    public override string ToString()
    {
        return "NumericalModel:" + NumericalModel + " BuildingType:" + BuildingType + " BuildingLevel:" + BuildingLevel + " EffectType:" + EffectType;
    }
}
