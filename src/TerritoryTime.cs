using System;
using System.Collections.Generic;

public class TerritoryTime
{
	public TerritoryTime()
	{
	}

    /// <summary>
    /// Holds the offset of client time minus server time for each territory ID. GetServerTime reads
    /// it back for the current territory.
    /// </summary>
    private static Dictionary<int, TimeSpan> mTerritoryTimes = new Dictionary<int, TimeSpan>();

    /// <summary>
    /// The epoch used by GetClientTime and SafeTime.ServerElapseTime: the day the program started,
    /// so the float seconds since it stay small enough to count single seconds. The server sends
    /// DateTimes, which both convert with this one epoch.
    /// </summary>
    public static DateTime ConstTime = DateTime.UtcNow.Date;

    public static TimeSpan ServerAndClientTimeSpan;

    /// <summary>
    /// 设置领地时间
    /// </summary>
    /// <param name="territory"></param>
    /// <param name="serverTime"></param>
    /// <param name="clientTime"></param>
    public static void InitClientTime(int territory, DateTime serverTime, DateTime clientTime)
    {
        // Removing the old entry first means that setting the clock again for a territory replaces
        // its offset, where calling Add on an existing key would throw.
        if (mTerritoryTimes.ContainsKey(territory))
        {
            mTerritoryTimes.Remove(territory);
        }
        // 给服务器一点提前量
        clientTime = clientTime.AddSeconds(1);

        // The offset is only correct if clientTime is in UTC, because GetServerTime subtracts it
        // from DateTime.UtcNow.
        mTerritoryTimes.Add(territory, clientTime - serverTime);
    }

    /// <summary>
    /// 获取服务器时间
    /// </summary>
    /// <returns></returns>
    public static DateTime GetServerTime()
    {
        // When there is no current territory, MinValue is returned, so callers need to treat
        // MinValue as unknown.
        if (GameData.GameLogic.CurrentTerritory == null)
        {
            return DateTime.MinValue;
        }

        int territory = GameData.GameLogic.CurrentTerritory.ID;
        DateTime serverTime = DateTime.MinValue;
        // A territory whose clock was never set also gets MinValue.
        if (mTerritoryTimes.ContainsKey(territory))
        {
            DateTime clientTime = DateTime.UtcNow;
            // The server time is UtcNow minus the stored offset. With an offset of 6 s and UtcNow
            // at 10:01:00, this returns 10:00:54.
            serverTime = clientTime.AddSeconds(-mTerritoryTimes[territory].TotalSeconds);
        }
        return serverTime;
    }

    /// <summary>
    /// 转换为客户端时间
    /// </summary>
    /// <param name="territory"></param>
    /// <param name="serverTime"></param>
    /// <returns></returns>
    public static float GetClientTime(int territory, DateTime serverTime)
    {
        return (float)(serverTime - ConstTime).TotalSeconds;
    }
}
