/// <summary>
/// 运输资源类型
/// </summary>
public enum Enum_ConveyResourcesName
{
    /// <summary>
    /// No member is zero, so a default-initialized value matches none of these thirteen names.
    /// </summary>
    Population = 1,
    Gold = 2,
    Food = 3,
    Wood = 4,
    Ore = 5,
    PreciousStone = 6,
    Archers = 7,
    Cannons = 8,
    Swordsmen = 9,
    Cavalry = 10,
    Crossbows = 11,
    Halbertmen = 12,
    Knights = 13
}
