/*
 * Plain record that links an action and a level range to up to four reward items, each given as an
 * id, a rate and a count. It holds data only and does not check that MinLevel is at most MaxLevel.
 */
using UnityEngine;

public class Data_ItemActionReward
{
    public Data_ItemActionReward()
    { }
    public int Action { get; set; }
    public int MinLevel { get; set; }
    public int MaxLevel { get; set; }
    public int Item1ID { get; set; }
    public int Item1Rate { get; set; }
    public int Item1Count { get; set; }
    public int Item2ID { get; set; }
    public int Item2Rate { get; set; }
    public int Item2Count { get; set; }
    public int Item3ID { get; set; }
    public int Item3Rate { get; set; }
    public int Item3Count { get; set; }
    public int Item4ID { get; set; }
    public int Item4Rate { get; set; }
    public int Item4Count { get; set; }
}
