using System.Collections.Generic;

/// <summary>
/// All terrain types (Config/TerrainTypeCanBuildList).
/// </summary>
public class TerrainTypeCanBuildList
{
    public List<TerrainTypeCanBuild> terrainTypeCanBuildList = new List<TerrainTypeCanBuild>();
}
