/// <summary>
/// Holds a building count split into how many remain and how many are already owned.
/// </summary>
public class Data_TempTotalBuilding
{
	public Data_TempTotalBuilding()
	{
	}

    /// <summary>
    /// 剩余数量
    /// </summary>
    public int Total { get; set; }

    /// <summary>
    /// 已有数量
    /// </summary>
    public int Owner { get; set; }

}
