namespace TerritoryMessage
{
    /// <summary>
    /// Implicit values from Money = 0: Prestige 1, EmbassyCode 2, BountyCount 3, OwnerEmbassyCode
    /// 4, ExchangeNumber 5.
    /// </summary>
    public enum Enum_ValueType
    {
        /// <summary>
        /// 金币
        /// </summary>
        Money = 0,

        /// <summary>
        /// 声望
        /// </summary>
        Prestige,

        /// <summary>
        /// 帝国大使馆协议书
        /// </summary>
        EmbassyCode,

        /// <summary>
        /// 通缉件数
        /// </summary>
        BountyCount,

        /// <summary>
        /// 修改的玩家的大使馆id
        /// </summary>
        OwnerEmbassyCode,

        /// <summary>
        /// 兑换次数
        /// </summary>
        ExchangeNumber
    }
}
