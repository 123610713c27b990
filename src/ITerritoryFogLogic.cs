/// <summary>
/// Fog-of-war look-up of a territory, used by the terrain grid.
/// </summary>
public interface ITerritoryFogLogic
{
    /// <summary>
    /// True while the cell (x, z) of the scene is fogged.
    /// </summary>
    bool GetGridFogStatus(int scene, int x, int z);
}
