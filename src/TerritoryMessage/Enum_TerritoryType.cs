namespace TerritoryMessage
{
    /// <summary>
    /// Data_Territory.Type: a nation is the player's own land (1), whose province the game
    /// opens; a fief the contested conquest map (2), whose first join sends the resources.
    /// </summary>
    public enum Enum_TerritoryType
    {
        Enum_TerritoryType_FengShi = 2,
        Enum_TerritoryType_Nation = 1
    }
}
