/// <summary>
/// 玩家数据状态
/// </summary>
internal enum Enum_PlayerDataStatus
{
    /// <summary>
    /// 初始化完成 可以玩了
    /// </summary>
    Initialize,

    /// <summary>
    /// 刚创建账号 需要新手引导状态
    /// </summary>
    Normalize,

    /// <summary>
    /// 加入联盟状态
    /// </summary>
    Joined,

    /// <summary>
    /// 被击败 玩家数据初始化
    /// </summary>
    Defeated,
}
