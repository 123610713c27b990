/// <summary>
/// Members are 0 to 2 in listed order, and CantoriaMTStd15 is the default.
/// </summary>
public enum FontSize
{
    /// <summary>
    /// UIRoot缩放后字体大小 对应的transform.localScale
    /// </summary>
    CantoriaMTStd15,

    /// <summary>
    /// UIRoot缩放后字体大小 对应的transform.localScale
    /// </summary>
    CantoriaMTStd18,

    /// <summary>
    /// UIRoot缩放后字体大小 对应的transform.localScale
    /// </summary>
    CantoriaMTStd20,
}
