/*
 * Plain record that joins a territory's identity and status to its server: the server's name, IP
 * and port, its limit and join count, victory points, the Active and Start times, and a full flag.
 */
using UnityEngine;
using System;

public class Data_Distribute_TerritoryAndServer
{
    public Data_Distribute_TerritoryAndServer()
    { }

    public int ID { get; set; }

    public DistributeType Type { get; set; }

    public string Name { get; set; }

    public int Status { get; set; }

    public string ServerName { get; set; }

    public string IP { get; set; }

    public int Port { get; set; }

    public int Limit { get; set; }

    public int Joins { get; set; }

    public float VictoryPoint { get; set; }

    public DateTime Active { get; set; }
    
    public bool IsFull { get; set; }

    public DateTime Start { get; set; }

    public override string ToString()
    {
        // Only the ID, type, name, status and server name go into the text. The IP, port, limit,
        // joins, points and times are left out.
        return "Data_Distribute_TerritoryAndServer ID=" + ID + ",Type=" + Type + ",Name=" + Name + ",Status="
        + Status + ",Server=" + ServerName;
    }
}
