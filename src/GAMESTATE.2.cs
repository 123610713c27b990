/// <summary>
/// 游戏界面类型
/// </summary>
public enum GAMESTATE
{
    /// <summary>
    /// NONE is -1, so LOGIN is 0 and default(GAMESTATE) is LOGIN, not NONE.
    /// </summary>
    NONE = -1,

    /// <summary>
    /// 登录
    /// </summary>
    LOGIN,

    /// <summary>
    /// 创建角色
    /// </summary>
    CREATEEMPIRE,

    /// <summary>
    /// 城堡中心界面
    /// </summary>
    CASTLE,

    /// <summary>
    /// 屯田界面
    /// </summary>
    PROVINCE,

    /// <summary>
    /// 世界地图界面
    /// </summary>
    WORLD,

    /// <summary>
    /// 领地界面
    /// </summary>
    FROTRESS,
}
