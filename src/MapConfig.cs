/// <summary>
/// Size of a map: grid width in world units, cell counts, and the start offset of the loaded area.
/// </summary>
public class MapConfig : BaseXML<MapConfig>
{
    public int grdwid;
    public int mapWidthCount;
    public int mapHeightCount;
    public int startX;
    public int startZ;
}
