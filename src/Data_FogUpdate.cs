/// <summary>
/// Change to a single map cell's fog byte, applied at position Pos.
/// </summary>
public class Data_FogUpdate
{
    public Data_FogUpdate()
    { }

    /// <summary>
    /// 地图格子位置
    /// </summary>
    public int Pos;

    /// <summary>
    /// 获得更新的值
    /// </summary>
    public byte Mask;

}
