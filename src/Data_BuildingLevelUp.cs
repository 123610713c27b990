/*
 * Holds one row of build or upgrade data for a building type and level under a numerical template.
 * The row gives how long the step takes, the level the building starts at when it is done, and its
 * food, wood, ore, gold, stone, population and item costs. It has no behaviour, and every value
 * starts at its default until set.
 */
using UnityEngine;

public class Data_BuildingLevelUp
{
    public Data_BuildingLevelUp()
    { }

    //数值模版ID
    public int NumericalModel { get; set; }
    //建筑类型
    public BuildingType BuildingType { get; set; }
    //建筑等级
    public int Level { get; set; }
    //升级时间
    public float Duration { get; set; }
    //完成后初始化到的状态(等级)
    public int NextLevelInitialStatus { get; set; }
    //建造或者升级需要消耗的食物
    public int FoodCost { get; set; }
    //建造或者升级需要消耗的木头
    public int WoodCost { get; set; }
    //建造或者升级需要消耗的矿石
    public int OreCost { get; set; }
    //建造或者升级需要消耗的金币
    public int GoldCost { get; set; }
    //建造或者升级需要消耗的宝石
    public int PreciousStoneCost { get; set; }
    //建造或者升级工作贡献值
    public int PopulationCost { get; set; }
    //点数
    public float Point { get; set; }
    //消耗的材料ID
    public int ItemID { get; set; }
    //消耗的材料数量
    public int ItemCount { get; set; }
}
