/// <summary>
/// 军队类型
/// </summary>
public enum Enum_MilitaryType
{
    Unknown = 0,

    Swordsmen = 1,
    Halbert = 2,
    Archers = 3,
    Crossbow = 4,
    Cavalry = 5,
    Knights = 6,
    Cannons = 7,
    Barbarians = 8,

    /// <summary>
    /// First aliases Swordsmen (1); Count is Last minus First, 9 − 1 = 8.
    /// </summary>
    First = 1,
    Last = 9,
    Count = Last - First
}
