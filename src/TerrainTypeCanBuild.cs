using System.Collections.Generic;

/// <summary>
/// A terrain type and the building types (BuildingType values) that may stand on it.
/// </summary>
public class TerrainTypeCanBuild
{
    public int terrainTypeID;
    public string terrainTypeName;
    public string terrainTypeColor;
    public List<int> canBuildList = new List<int>();
}
