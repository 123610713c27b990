/// <summary>
/// 道具的action类型
/// </summary>
public enum ItemActionRewardType
{

    /// <summary>
    /// The only member is 1, so the default 0 matches no member.
    /// </summary>
    BarbarianVillage = 1,
}
