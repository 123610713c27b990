/// <summary>
/// 皇国相关的属性类型，税率，资源总上限
/// </summary>
public enum Enum_PlayerPropertyType
{
    TaxRate = 0, //税率
    MaxLimitWood = 1,//木材
    MaxLimitFood = 2,//粮食
    MaxLimitOre = 3,//铁矿
    MaxLimitPreciousStone = 4,//宝石
    MaxLimitPopulation = 5, //人口
    WoodGrowSpeed = 6,//木材生产效率
    FoodGrowSpeed = 7,//粮食
    OreGrowSpeed = 8,//铁矿
    PreciousStoneGrowSpeed = 9,//宝石
    PopulationGrowSpeed = 10,//人口生长速度
    /// <summary>
    /// KingdomName has no explicit value, so it takes 11, after PopulationGrowSpeed = 10.
    /// </summary>
    KingdomName
}
