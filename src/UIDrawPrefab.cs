/// <summary>
/// Implicit values run 0 to 6 in listed order: DefaultLabel 0, BaseSpriteCommonAtlas 4,
/// BaseAvatarSpriteAtlas 6.
/// </summary>
public enum UIDrawPrefab
{
    /// <summary>
    /// 默认字体Label
    /// </summary>
    DefaultLabel,

    /// <summary>
    /// 默认描边字体
    /// </summary>
    OutlineTextLabel,


    /// <summary>
    /// 默认阴影字体
    /// </summary>
    ShadowTextLabel,


    /// <summary>
    /// 大阴影字体
    /// </summary>
    BigOutlineTextLabel,



    /// <summary>
    /// 默认公共单张图
    /// </summary>
    BaseSpriteCommonAtlas,

    /// <summary>
    /// 默认公共组合图
    /// </summary>
    BaseSpliceSpriteCommonAtlas,

    /// <summary>
    /// 默认公共头像
    /// </summary>
    BaseAvatarSpriteAtlas,
}
