/*
 * Plain record of a transfer between two territories and their players, with a duration, a total
 * time and a float time value.
 */
using UnityEngine;

public class Data_ConveyMessage
{
    public Data_ConveyMessage() { }
    public int OutTerritory { get; set; }
    public int OutPlayer { get; set; }
    public int InTerritory { get; set; }
    public int InPlayer { get; set; }
    public double Duration { get; set; }
    public double TotalTime { get; set; }

    public float DateTime { get; set; }
}
