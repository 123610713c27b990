/// <summary>
/// 地图模式
/// </summary>
public enum TerritoryModel
{
    /// <summary>
    /// pve
    /// </summary>
    TerritoryModelPVE = 1,
    //pvp
    TerritoryModelPVP= 2
}
