/// <summary>
/// Pairs a BuildingType value with an integer terrain type.
/// </summary>
public class Data_TerrainTypeForBuilding
{
public Data_TerrainTypeForBuilding()
	{
        
	}
    public BuildingType BuildingType { get; set; }

    public int TerrainType { get; set; }
}
