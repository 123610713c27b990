/*
 * Stores one winner record: alliance, player and territory IDs, an integer type and a begin date.
 */
using System;

public class Data_Winers
{
    public Data_Winers()
	{
	}

    public int ID { get; set; }
    public int AllianceID { get; set; }
    public int PlayerID { get; set; }
    public int TerritoryID { get; set; }
    public int Type { get; set; }
    public DateTime BeginDate { get; set; }
}
