using UnityEngine;

/// <summary>
/// Space each unit of a resource takes up when it is transferred.
/// </summary>
public class Data_ConveyResourcesLimit
{
    public Data_ConveyResourcesLimit()
    { }
    /// <summary>
    /// 资源名称 
    /// </summary>
    public string ResourcesName { get; set; }
    /// <summary>
    /// 资源单位（食物单位 每10食物 (Food/120)）
    /// </summary>
    public int Units { get; set; }
    /// <summary>
    /// 占用空间 Food资源占用空间 (2？)
    /// </summary>
    public int SpaceRequired { get; set; }
}
