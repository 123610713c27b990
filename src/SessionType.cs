/// <summary>
/// 连接服务器的种类
/// </summary>
public enum SessionType
{
    /// <summary>
    /// 匿名连接
    /// </summary>
    AnonymousSession,

    /// <summary>
    /// 用户连接
    /// </summary>
    ViewSession,

    /// <summary>
    /// 登陆用户连接
    /// </summary>
    ActorSession
}
