public enum GRIDTYPE
{
    /// <summary>
    /// cnbuilt is the only negative value, and canbuilt = 0 is the default.
    /// </summary>
    cnbuilt = -1,//不能占用
    canbuilt = 0,//可以建造
    PreciousstoneMine = 1,//宝石矿
    LumberMill = 2,//伐木场
    Ore = 3,//铁矿
    Corn = 4,//玉米
    Decorate = 5,//装饰
    Fortress = 6,//要塞
    SHAMBLES = 7,//屠宰场
    Encounter = 8//资源聚集点
}
