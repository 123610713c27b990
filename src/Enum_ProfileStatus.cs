/// <summary>
/// 个人信息页面状态
/// </summary>
public enum Enum_ProfileStatus
{
    /// <summary>
    /// 显示自己的信息
    /// </summary>
    Mine=1,

    /// <summary>
    /// 显示好友的信息
    /// </summary>
    Friends,

    /// <summary>
    /// 显示其他玩家的信息
    /// </summary>
    Public
}
