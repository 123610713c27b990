/// <summary>
/// 骑士状态
/// </summary>
public enum Enum_KnightStatus
{
    /// <summary>
    /// None状态
    /// </summary>
    None = 0,

    /// <summary>
    /// 闲置
    /// </summary>
    Free,

    /// <summary>
    /// 候选
    /// </summary>
    Candidate,

    /// <summary>
    /// 驻扎
    /// </summary>
    BeQuartered,

    /// <summary>
    /// 出征
    /// </summary>
    Expedition,

    /// <summary>
    /// 返回
    /// </summary>
    Return,

    /// <summary>
    /// 宣言
    /// </summary>
    PVP,

    /// <summary>
    /// 建造或升级
    /// </summary>
    Construct,
    
    /// <summary>
    /// 侦查
    /// </summary>
    KnightScout,

    /// <summary>
    /// 防御
    /// </summary>
    Defense
}

/// <summary>
/// 更新状态
/// </summary>
public enum Enum_RefreshStatus
{
    /// <summary>
    /// 自然刷新
    /// </summary>
    NormalRefresh = 1,

    /// <summary>
    /// 花费宝石刷新
    /// </summary>
    PayCostRefresh = 2
}
