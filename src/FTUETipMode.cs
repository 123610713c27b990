/// <summary>
/// ftue模式
/// </summary>
public enum FTUETipMode
{
    /// <summary>
    /// 对白
    /// </summary>
    NPCDialog,

    /// <summary>
    /// 黑洞
    /// </summary>
    BlackHole,

    /// <summary>
    /// 横图
    /// </summary>
    TutorialPicture,
    Normal
}
