/// <summary>
/// Sets how many candidate knights the tavern offers at each level.
/// </summary>
public class Data_TavernLimit
{
	public Data_TavernLimit()
	{
	}

    /// <summary>
    /// 等级
    /// </summary>
    public int Level { get; set; }

    /// <summary>
    /// 候选将领数量
    /// </summary>
    public int CandidateNumber { get; set; }

}
