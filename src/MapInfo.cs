using System.Collections.Generic;

/// <summary>
/// The configured grid entries of a map.
/// </summary>
public class MapInfo : BaseXML<MapInfo>
{
    public List<GridInfo> gridList = new List<GridInfo>();
}
