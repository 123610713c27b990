/// <summary>
/// 城建状态
/// 空闲，升级，工作
/// </summary>
public enum BuildingState
{
    /// <summary>
    /// Idel is 0, so an uninitialised BuildingState reads as Idel, not None.
    /// </summary>
    Idel,
    LevelUp,
    Work,
    Neglect,
	None,//已经建造完成，状态每帧获取时，还没返回值时
}
