/*
 * Plain record of the number of workers for a building type at a given level.
 */
using UnityEngine;

public class Data_Building_Workers
{
    public Data_Building_Workers()
    { }

    public int BuildingType { get; set; }
    public int Level { get; set; }
    public int Workers { get; set; }
}
