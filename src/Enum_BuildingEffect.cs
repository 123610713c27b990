/// <summary>
/// Numbering starts at 1, so 0, the default value, names no member.
/// </summary>
public enum Enum_BuildingEffect
{
    BuildingProcess = 1, //建造时剩余时间
    UpgradingProcess = 2, //升级时剩余时间
    BuildingComplete = 3, //建造完成
    UpgradingComplete = 4, //升级完成
    UpgradingBegin = 5 //开始升级
}
