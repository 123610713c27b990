/// <summary>
/// 场景
/// </summary>
namespace TerritoryMessage
{
	public enum Enum_Scene
	{
        /// <summary>
        /// Error is -1 and None is 0; World, Castle and Province follow as 1, 2 and 3.
        /// </summary>
        Error = -1,
		None = 0,
		//世界地图
		World,
		//帝国的中心地图
		Castle,
		//帝国之外的省份地图
		Province
	}
}
