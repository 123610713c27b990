/// <summary>
/// A terrain type with its display colour name.
/// </summary>
public class DataTerrainType
{
    public int ID;
    public string Name;
    public string color;
}
