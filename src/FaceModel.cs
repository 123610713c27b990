/// <summary>
/// ResourceStash is 0, so an uninitialised FaceModel reads as ResourceStash.
/// </summary>
public enum FaceModel
{
    /// <summary>
    /// 资源仓库类
    /// </summary>
    ResourceStash,

    /// <summary>
    /// 未占领的区域类
    /// </summary>
    UnchartedRgion
}
