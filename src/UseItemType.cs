/// <summary>
/// 道具详情的使用按钮类型
/// </summary>
public enum UseItemType
{
    /// <summary>
    /// 只显示使用
    /// </summary>
    Building = 1,
}
