/// <summary>
/// 联盟成员头衔: Squire 0 and Knight 1 are set by UI_AllianceChangeTitle; the lord ranks above both.
/// </summary>
public enum AllianceMemberTitle
{
    Lord = 2,
}
