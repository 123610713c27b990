/*
 * Plain record of a territory's starting state for a campaign. It holds the amount of each
 * resource, the population and the count of each troop type, all as integers that default to zero.
 */
using UnityEngine;

public class Data_CampaignInitialize
{
    public Data_CampaignInitialize()
    { }

    public int Territory { get; set; }
    public int Food { get; set; }
    public int Wood { get; set; }
    public int Ore { get; set; }
    public int PreciousStone { get; set; }
    public int Gold { get; set; }
    public int Population { get; set; }
    public int Swordsmen { get; set; }
    public int Archers { get; set; }
    public int Crossbow { get; set; }
    public int Cavalry { get; set; }
    public int Halbert { get; set; }
    public int Knights { get; set; }
    public int Cannons { get; set; }
}
