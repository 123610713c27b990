/// <summary>
/// 部队状态
/// </summary>
public enum Enum_TroopState
{
    /// <summary>
    /// Default = 0 is what an unset field of this type holds.
    /// </summary>
    Default = 0,
    FirstDispatch = 1,
    SwitchingScene = 2, //场景切换中
    //部队返回完成
    ReturnComplete
}
