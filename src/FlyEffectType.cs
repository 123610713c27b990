/// <summary>
/// 飘飞效果类型
/// </summary>
public enum FlyEffectType
{
    /// <summary>
    /// Values 1 to 6 are explicit, so zero matches no member.
    /// </summary>
    Quest_Reward_Gold = 1,
    Quest_Reward_Food = 2,
    Quest_Reward_Wood = 3,
    Quest_Reward_Ore = 4,
    Quest_Reward_PreciousStone = 5,
    Quest_Reward_Population = 6
}
