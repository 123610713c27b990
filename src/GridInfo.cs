/// <summary>
/// One grid entry of a map: its id (x * map height + z), terrain state (-1 open land), the town
/// center level needed to build there, and its cells.
/// </summary>
public class GridInfo
{
    public int id;
    public int state;
    public int buildShouldLevel;
    public POSINFO posinfo = new POSINFO();
}
