using System.Collections.Generic;

/// <summary>
/// The world map's terrain blocks (Config/WORLD_BlockObjectList).
/// </summary>
public class BlockObjectList
{
    public List<BlockObjectInfo> list = new List<BlockObjectInfo>();
}
