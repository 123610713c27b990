/// <summary>
/// Implicit values are Home 0, Campaign 1 and FriendHome 2, so Home is the default. World and
/// Random are the names GameUser.LoadTerritory gives the player's own first territory and the
/// campaigns after it.
/// </summary>
public enum DistributeType
{
    /// <summary>
    /// 自己驻军
    /// </summary>
    Home,

    /// <summary>
    /// 自己驻军到sgk
    /// </summary>
    Campaign,

    /// <summary>
    /// 好友驻军
    /// </summary>
    FriendHome,
    Random = Campaign,
    World = Home,
}
