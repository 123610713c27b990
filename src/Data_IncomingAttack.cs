/*
 * Plain record of one incoming attack: the arrival time, the attacker's id and name, the target
 * building type and its X and Y location, the knight level, and the count of each troop type.
 */
using UnityEngine;

public class Data_IncomingAttack 
{
    public Data_IncomingAttack()
    { }

    public float ETATime { get; set; }
    public int PlayerID { get; set; }
    public string PlayerName { get; set; }
    public int BuildingType { get; set; }
    public int LocationX { get; set; }
    public int LocationY { get; set; }
    public int KnightLevel { get; set; }
    public int Swordsmen { get; set; }
    public int Archers { get; set; }
    public int Crossbow { get; set; }
    public int Cavalry { get; set; }
    public int Halbert { get; set; }
    public int Knights { get; set; }
    public int Cannons { get; set; }
    public int Barbarians { get; set; }
}
