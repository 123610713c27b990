using System;

/// <summary>
/// Describes one territory. Type, TerritoryModel, Status and VictoryType are plain ints, so their
/// values must match the codes listed in the comments on each field.
/// </summary>
public class Data_Territory
{
	public Data_Territory()
	{
	}
    public int ID { get; set; }
    /// <summary>
    /// 类型:新手， 中立， PVE， PVP， 哨站
    /// </summary>
    /// <value>The type.</value>
    public int Type { get; set; }
    /// <summary>
    /// 模型类型:森林，草原，沼泽，雪地
    /// </summary>
    public int TerritoryModel { get; set; }
    /// <summary>
    /// 占领状态
    /// </summary>
    public int Status { get; set; }
    /// <summary>
    /// 占领开始时间
    /// </summary>
    /// <value>The start time.</value>
    public DateTime StartTime { get; set; }
    /// <summary>
    /// 占领类型：临时、永久
    /// </summary>
    public int VictoryType { get; set; }

    public override string ToString()
    {
        // Writes only the ID, type and model. Status, StartTime and VictoryType are left out.
        string str = "Data_Territory ID=" + this.ID + ",Type=" + this.Type + ",TerritoryModel=" + this.TerritoryModel;
        return str;
    }
}
