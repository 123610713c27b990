/*
 * Plain data holders for one PvP map's state: victory-point entries, win condition, the winning
 * player and alliance IDs, a win time, a state code and a begin time, plus a ranking list of
 * Data_Rank rows.
 */
using System;
using System.Collections.Generic;

public class PvpMapState
{
    public List<Data_VictoryPoint> list { get; set; }
    public float WinCondition { get; set; }
    public int WinPlayerID { get; set; }
    public int WinAllianceID { get; set; }
    public int WinTime { get; set; }
    public int State { get; set; }
    public DateTime BeginTime { get; set; }
    public List<Data_Rank> Rank { get; set; }
}

public class Data_Rank
{
    public int Rank { get; set; }
    public string Name { get; set; }
    public float VictoryPoint { get; set; }
    public int PlayerID { get; set; }
    public string VP { get; set; }
    public string R { get; set; }
    // 是否是我
    public bool IsMe { get; set; }

    public int AllianceID { get; set; }
}
