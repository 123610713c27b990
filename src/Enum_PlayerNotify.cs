/// <summary>
/// 玩家信息通知类型
/// </summary>
public enum Enum_PlayerNotify
{
    /// <summary>
    /// Values are fixed explicitly from 0 to 6, one per notification.
    /// </summary>
    Online = 0,
    Offline = 1,
    Quit = 2,
    JoinAlliance = 3,
    QuitAlliance=4,
    AuthorizedIntoAlliance=5,
    PeacePeriodTime=6
}
