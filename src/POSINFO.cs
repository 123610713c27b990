/// <summary>
/// A grid cell (posx, posz) and, for a grid entry, the cells it covers.
/// </summary>
public class POSINFO
{
    public int posx;
    public int posz;
    public int lengthx;
    public int lengthz;
}
