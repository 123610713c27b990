public enum FriendType
{
    /// <summary>
    /// 添加好友请求单
    /// </summary>
    Add,

    /// <summary>
    /// 申请请求单
    /// </summary>
    Invite,

    /// <summary>
    /// Search is 2, after Add at 0 and Invite at 1.
    /// </summary>
    Search
}
