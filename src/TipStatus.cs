/// <summary>
/// 弹出框状态
/// </summary>
public enum TipStatus
{
    /// <summary>
    /// 冻结人口 点击UI上提升按钮弹出
    /// </summary>
    Populatuion,

    /// <summary>
    /// 无敌天使保护 当玩家刚进帝国
    /// </summary>
    Peace,

    /// <summary>
    /// 特殊资源 城点建筑点击特殊资源
    /// </summary>
    SpecialResources
}
