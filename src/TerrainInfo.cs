/// <summary>
/// Bounds (in cells) and grid size of the terrain being shown.
/// </summary>
public class TerrainInfo
{
    public int MinX;
    public int MinY;
    public int MaxX;
    public int MaxY;
    public int GridSize;

    /// <summary>
    /// Cells a column, which packs a cell into an id as x * Height + y.
    /// </summary>
    public int Height
    {
        get { return MaxY - MinY; }
    }
}
