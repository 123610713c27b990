/// <summary>
/// 王国战拿到的数据
/// </summary>
public  class Data_MapVictoryData
{
    /// <summary>
    /// The stats screen data from a kingdom war, read after the battle.
    /// </summary>
    public Data_MapVictoryData()
    {

    }

    /// <summary>
    /// 排名
    /// </summary>
    public int Rank { get; set; }

    /// <summary>
    /// 战区人数
    /// </summary>
    public int MemberTotal { get; set; }

    /// <summary>
    /// 声望
    /// </summary>
    public int Prestige { get; set; }

    /// <summary>
    /// 战区胜利点
    /// </summary>
    public float VictoryPoint { get; set; }
    /// <summary>
    /// 我的阵营积分
    /// </summary>
    public float AllianceVp { get; set; }

    /// <summary>
    /// 战斗时间,秒
    /// </summary>
    public double ElapsedTime { get; set; }

    /// <summary>
    /// 占据要塞数量
    /// </summary>
    public int FortressesHeld { get; set; }

    /// <summary>
    /// 占据收割器数量
    /// </summary>
    public int HarvestersHeld { get; set; }

    /// <summary>
    /// 击败敌人
    /// </summary>
    public int EnemiesVanquished { get; set; }

    /// <summary>
    /// 军队伤亡
    /// </summary>
    public int CasualtiesSuffered { get; set; }
}
