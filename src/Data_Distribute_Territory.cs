/*
 * Plain record naming a territory with its distribution type, status and server id.
 */
using UnityEngine;

public class Data_Distribute_Territory
{
    public Data_Distribute_Territory()
    { }

    //ID
    public int ID { get; set; }
    //类型 玩家
    public DistributeType Type { get; set; }
    //名称
    public string Name { get; set; }
    //状态
    public int Status { get; set; }
    //服务器域
    public int Server { get; set; }

    public override string ToString()
    {
        // For example, ID 5 named A on server 1 gives "Data_Distribute_Territory
        // ID=5,Type=…,Name=A,Status=…,Server=1".
        return "Data_Distribute_Territory ID=" + ID + ",Type=" + Type + ",Name=" + Name + ",Status="
        + Status + ",Server=" + Server;
    }
}
