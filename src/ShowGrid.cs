using UnityEngine;

/// <summary>
/// Component on a map's terrain giving the area it shows: start offset, size in cells and cell
/// size.
/// </summary>
public class ShowGrid : MonoBehaviour
{
    public int mapStartX;
    public int mapStartZ;
    public int mapWidth;
    public int mapHeight;
    public int mapGridSize;
}
