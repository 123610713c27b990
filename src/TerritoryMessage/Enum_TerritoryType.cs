namespace TerritoryMessage
{
    /// <summary>
    /// Data_Territory.Type: a fief is the player's own land (1), a nation the contested
    /// conquest map (2).
    /// </summary>
    public enum Enum_TerritoryType
    {
        Enum_TerritoryType_FengShi = 1,
        Enum_TerritoryType_Nation = 2
    }
}
