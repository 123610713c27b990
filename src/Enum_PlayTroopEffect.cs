/// <summary>
/// 部队播放效果
/// </summary>
public enum Enum_PlayTroopEffect
{
    /// <summary>
    /// Values are explicit from 0 to 5, and Default is 0.
    /// </summary>
    Default = 0,
    Appear = 1,
    Forward = 2,
    Finish = 3,
    Return = 4,
    Target = 5
}
