/// <summary>
/// Thresholds for the fast-forward feature. The units come from the comments on each field.
/// </summary>
public class GameConfig
{
	public GameConfig()
	{
	}

    /// <summary>
    /// 快进时间分割线
    /// </summary>
    public int QuickTimeLine {get;set;}

    /// <summary>
    /// 快进分钟
    /// </summary>
    public int QuickTimeLeft { get; set; }

    /// <summary>
    /// 快进显示时间限制
    /// </summary>
    public int QuickSpeedEnableTime { get; set; }
}
