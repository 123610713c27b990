/*
 * Plain record of a count rule under a numerical template: a maximum number for one building type,
 * tied to another building type and to that building's level.
 */
using UnityEngine;

public class Data_BuildingNumberLimit
{
    public Data_BuildingNumberLimit()
    { }

    //数值模版ID
    public int NumericalModel { get; set; }
    //依赖建筑类型
    public int DependentBuildingType { get; set; }
    //依赖建筑数量限制
    public int DependentBuildingMaxLimit { get; set; }
    //依赖具体建筑类型
    public int DependOnBuildingType { get; set; }
    //依赖具体建筑等级 小于数量的，等级无效，按数量来
    public int DependOnBuildingLevel { get; set; }
}
