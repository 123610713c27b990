namespace TerritoryMessage
{
    /// <summary>
    /// Every member has an explicit value from 0 to 15. Default is 7, not 0, so
    /// default(Enum_NotifyType) is DishandAlliance.
    /// </summary>
    public enum Enum_NotifyType
    {
        /// <summary>
        /// 解散联盟
        /// </summary>
        DishandAlliance=0,
        /// <summary>
        /// 联盟成员遭受攻击
        /// </summary>
        AllianceMemBeingAttacked=1,
        /// <summary>
        /// 联盟成员建筑占领
        /// </summary>
        AllianceMemBuildingCaptured=2,
        /// <summary>
        /// 联盟成员被击败
        /// </summary>
        AllianceMemDefeated=3,
        /// <summary>
        ///玩家达到胜利要求
        /// </summary>
        PlayerReachedVPRequirement=4,
        /// <summary>
        ///联盟达到胜利要求
        /// </summary>
        AllianceReachedVPRequirement=5,
        /// <summary>
        /// PVP倒计时
        /// </summary>
        PVPEndCountdown=6,
        /// <summary>
        ///默认
        /// </summary>
        Default=7,
        /// <summary>
        ///奖励资源
        /// </summary>
        RewardResources = 8,
        /// <summary>
        ///奖励物品
        /// </summary>
        RewardItems=9,
        /// <summary>
        ///PVE地图完成
        /// </summary>
        PVEMapVictory=10,
        /// <summary>
        /// ItemHaseUseSuccess = 11 sits between PVEMapVictory 10 and QuickBuildingSuccess 12.
        /// </summary>
        ItemHaseUseSuccess=11,
        /// <summary>
        ///建筑加速或则使用加速道具 加速成功
        /// </summary>
        QuickBuildingSuccess = 12,
        /// <summary>
        ///迁城成功
        /// </summary>
        TeleportBuilding = 13,
        /// <summary>
        ///联盟成员基数变化
        /// </summary>
        AllianceMemberChange = 14,
        /// <summary>
        ///联盟职位变化
        /// </summary>
        AllianceTitleChanged=15
    }
}
