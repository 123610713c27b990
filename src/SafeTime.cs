using UnityEngine;
using System;

/// <summary>
/// this shall not be called form Prefabs.
///	check-in SafeTime to AllManagers，if you want to use it.
/// why we use this kind of safe time?
/// 在安卓系统android上，还有一些游戏使用的引擎，比如cocos2d，
/// 在安卓系统上有时会出现这样的错误：
/// 你保存一个值
/// int a = SystemTime.realtimeSinceStartup
/// 到你下次再使用这个值得时候，发现这个值是负数或是0.5，这些都是预料之外的值，如果你的游戏过多的依赖SysTime这个值，他将会给你的游戏造成许多的问题，为了解决这个问题，我们做了个简单的类，让程序进行时使用我们自己的内部时间计数，但是程序在后台时，这个我们的计数将会停止
/// how to use it as the replce of UnityEngine.Time.realtimeSinceStartup
/// just write this code
/// SafeTime.GetLocalTime()
/// </summary>
public sealed class SafeTime
{
    /// <summary>
    /// 时间值
    /// </summary>
    private static float mLocalTime = 0;

    private SafeTime()
    {
    }


    /// <summary>
    /// 更新游戏时间
    /// call this when update game frameloop
    /// </summary>
    public static void UpdateTime()
    {
        // Adds this frame's unscaled duration, capped at the engine's maximum frame time, so
        // GetLocalTime returns the same value until UpdateTime runs again.
        mLocalTime += Mathf.Min(Time.unscaledDeltaTime, Time.maximumDeltaTime);
    }

    /// <summary>
    /// 得到游戏的运行时间
    /// how to use it? use it as Time.realtimeSinceStartup
    /// </summary>
    /// <returns>The local time.</returns>
    public static float GetLocalTime()
    {
        // Returns 0 until UpdateTime has been called at least once.
        return mLocalTime;
    }

    /// <summary>
    /// Server
    /// 用服务端时间算出来的经历时间
    /// ServerTime.Now - TerritoryTime.ConstTime
    /// TotalSeconds
    /// btw，这里3个时间起始位置不同
    /// </summary>
    public static float ServerElapseTime
    {
        get
        {
            TimeSpan timeSpan;
            // A return of DateTime.MinValue is treated as server time not yet available.
            DateTime now = TerritoryTime.GetServerTime();
            if (now != DateTime.MinValue)
            {
                // Server time is read a second time here, so this span can differ slightly from
                // the value just tested.
                timeSpan = TerritoryTime.GetServerTime() - TerritoryTime.ConstTime;
            }
            else
            {
                Debug.LogError("Use time before init");
                // Falls back to the device UTC clock, so the result may drift from server time
                // until it is initialised.
                timeSpan = DateTime.UtcNow - TerritoryTime.ConstTime;
            }
            // Seconds since TerritoryTime.ConstTime, as a float; large spans lose sub-second
            // precision.
            return (float)timeSpan.TotalSeconds;
        }
    }
}
