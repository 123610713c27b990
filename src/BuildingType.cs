/// <summary>
/// Every member has an explicit value, so members can be reordered without changing any number.
/// None = 0 is also default(BuildingType). Values 1 to 27 form one run, and 100 to 106 form a
/// separate band.
/// </summary>
public enum BuildingType
{
    /// <summary>
    /// 未知（仅用于表示错误情况）
    /// </summary>
    None = 0,
   
    /// <summary>
    /// 兵营
    /// </summary>
    Barracks = 1,

    /// <summary>
    /// 市场
    /// </summary>
    Market = 2,

    LumberMill = 3,

    /// <summary>
    /// 防御墙
    /// </summary>
    Wall = 4,

    Mine = 5,

    /// <summary>
    /// 帝国办公厅
    /// </summary>
    TownCenter = 6,

    House = 7,

    /// <summary>
    /// 弓箭兵营
    /// </summary>
    ArcheryRange = 8,

    /// <summary>
    /// 马厩
    /// </summary>
    Stables = 9,

    /// <summary>
    /// 粮食仓库
    /// </summary>
    Food_Warehouse = 10,

    /// <summary>
    /// 木材仓库
    /// </summary>
    Wood_Warehouse = 11,

    /// <summary>
    /// 铁矿仓库
    /// </summary>
    Ore_Warehouse = 12,

    /// <summary>
    /// 宝石仓库
    /// </summary>
    Preciousstone_Warehouse = 13,

    /// <summary>
    /// 农田
    /// </summary>
    CropField = 14,

    /// <summary>
    /// 宝石矿
    /// </summary>
    PreciousstoneMine = 15,

    /// <summary>
    /// 酒馆
    /// </summary>
    Tavern = 16,

    /// <summary>
    /// 庙宇
    /// </summary>
    Temple = 17,

    /// <summary>
    /// 铁匠铺
    /// </summary>
    Blacksmith = 18,

    /// <summary>
    /// 学院
    /// </summary>
    Academy = 19,

    /// <summary>
    /// 使馆
    /// </summary>
    Embassy = 20,

    /// <summary>
    /// 军事学院
    /// </summary>
    WarInstitute = 21,

    /// <summary>
    /// 骑士大厅（英雄小屋）
    /// </summary>
    KnightsHall = 22,

    /// <summary>
    /// 野蛮人村落
    /// </summary>
    BarbarianVillage = 23,

    /// <summary>
    /// 废弃的村庄
    /// </summary>
    DesertedVillage = 24,

    /// <summary>
    /// 堡垒
    /// </summary>
    Fortress = 25,

    /// <summary>
    /// TownCenter_pro and FortressKnightsHall end the 1 to 27 run. Values 28 to 99 are unassigned,
    /// and the next member jumps to 100.
    /// </summary>
    TownCenter_pro = 26,

    FortressKnightsHall = 27,

    /// <summary>
    /// 资源仓库
    /// </summary>
    ResourceStash = 100,

    /// <summary>
    /// 宝藏仓库
    /// </summary>
    TreasureStash = 101,

    /// <summary>
    /// 跌落骑士
    /// </summary>
    FallenKnight = 102,

    /// <summary>
    /// 隐藏的村庄
    /// </summary>
    HiddenVillage = 103,

    /// <summary>
    /// 黑暗的洞穴
    /// </summary>
    DarkCave = 104,

    /// <summary>
    /// 神秘的空地
    /// </summary>
    HiddenGlade = 105,

    /// <summary>
    /// 旅行者雇佣兵
    /// </summary>
    TravellingMercenaries = 106,
}
