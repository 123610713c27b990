/// <summary>
/// One row per territory type: a building type at a level needs another building type at least at
/// a given level.
/// </summary>
public class Data_BuildingDependent
{
    public Data_BuildingDependent()
    { }

    //依赖建筑类型
    public int DependentBuildingType { get; set; }
    //依赖建筑等级
    public int DependentBuildingLevel { get; set; }
    //被依赖建筑类型
    public int DependOnBuildingType { get; set; }
    //被依赖建筑等级
    public int DependOnBuildingLevel { get; set; }
    //领地类型(数值模版)
    public int DependOnTerritoryType { get; set; }
}
