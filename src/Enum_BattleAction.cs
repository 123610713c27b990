/// <summary>
/// Values count up from Attack = 0, so Build is 6 and Dispatch is 7.
/// </summary>
public enum Enum_BattleAction
{
    //攻击
    Attack=0 ,
    //调查
    Scout,
    //采集
    Collect,
    //收集
    Stash,
    //探险
    Expedition,
    //防御
    Defend,

    //建造
    Build,
    //召回防御
    Dispatch,
    //悬赏
    Bounty,
}
