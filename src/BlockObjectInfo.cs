/// <summary>
/// A large terrain block of the world map: its model name, ground piece and the cells it spans.
/// </summary>
public class BlockObjectInfo
{
    public string name;
    public string GroundPiece;
    public int xGridMin;
    public int yGridMin;
    public int xGridMax;
    public int yGridMax;
}
