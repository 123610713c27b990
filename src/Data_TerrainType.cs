/// <summary>
/// Pairs an integer terrain-type ID with its name.
/// </summary>
public class Data_TerrainType
{
	public Data_TerrainType()
	{
	}
    public int ID { get; set; }

    public string Name { get; set; }
}
