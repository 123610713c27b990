/// <summary>
/// Ignore is 0 and the others follow implicitly, so TeleportBuilding is 11 and UpgradeAlliance 13.
/// </summary>
public enum ItemEffectType
{
    Ignore = 0,
    RareItem,
    TimeSpeed,
    Resource,
    RefreshKnight,
    RefreshMarket,
    RenameKnight,
    RenameFortress,
    RenamePlayer,
    InstantScout,
    HideWhenScout,
    TeleportBuilding,  // 立即迁移城占用地块
    FormAlliance,	   // 创建联盟
    UpgradeAlliance	   // 联盟升级，必须是快速联盟
}
