/// <summary>
/// 模型类型
/// </summary>
public enum ModelType
{
    /// <summary>
    /// Terrain is 0 and is the default; GridType is 5.
    /// </summary>
    Terrain,
    Build,
    BuildUpgrading,
    GameObject,
    Effect,
    GridType
}
