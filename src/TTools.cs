/*
 * Static helpers for countdown text, for prefab copies placed in the world, and for point and
 * rectangle overlap tests on Rect values.
 */
using UnityEngine;
/// <summary>
/// 游戏基础游戏类
/// </summary>
public class TTools
{
    /// <summary>
    /// 计算剩余时间
    /// </summary>
    /// <param name="t"></param>
    /// <returns></returns>
    public static string CalcLeftTime(int t)
    {
        // Hours are not wrapped at 24: 3725 gives 01h:02m:05s and 90000 gives 25h:00m:00s.
        return string.Format("{0:D2}h:{1:D2}m:{2:D2}s", t / 3600, (t % 3600) / 60, t % 60) ;
    }

    public static GameObject CopyModel(string mname, Vector3 pos, Quaternion rot)
    {
        GameObject p = NewBuildingMgr.Copy(GameData.GetPrefabByName(mname));
        p.transform.position = pos;
        p.transform.rotation = rot;
        return p;
    }


    /// <summary>
    /// 判断坐标是否在矩形区域内
    /// </summary>
    /// <returns>在区域返回<see langword="true"/>,否则返回<see langword="false"/></returns>
    /// <param name="x">X.</param>
    /// <param name="y">Y.</param>
    /// <param name="rectangle">Rectangle.</param>
    public static bool IsXYInRect(float x, float y, Rect rectangle)
    {//一个个顶 不使用rect.contains的目的是因为后者对负数无效
        // Left and top edges are inclusive, right and bottom edges exclusive: for Rect(0,0,10,10),
        // x 0 passes and x 10 fails.
        if (x < rectangle.x) return false;

        if (x >= (rectangle.x + rectangle.width)) return false;

        if (y >= (rectangle.y + rectangle.height)) return false;

        if (y < rectangle.y) return false;

        return true;
    }

    /// <summary>
    /// 判断矩型是否在矩型区域内
    /// </summary>
    /// <returns>在区域返回<see langword="true"/>,否则返回<see langword="false"/></returns>
    /// <param name="rect1">第一矩型</param>
    /// <param name="rect2">第二矩型</param>
    public static bool IsRectInRect(Rect rect1, Rect rect2)
    {
        // Returns true when any of the eight corners of either rectangle lies in the other, so it
        // finds overlap as well as containment, and only corners are tested. The minus 1 treats
        // sizes as whole pixels, so Rect(0,0,10,10) and Rect(5,5,10,10) overlap through corner
        // (9,9).
        if (IsXYInRect(rect1.x, rect1.y, rect2)) return true;

        if (IsXYInRect(rect1.x + rect1.width - 1, rect1.y, rect2)) return true;

        if (IsXYInRect(rect1.x + rect1.width - 1, rect1.y + rect1.height - 1, rect2)) return true;

        if (IsXYInRect(rect1.x, rect1.y + rect1.height - 1, rect2)) return true;

        if (IsXYInRect(rect2.x, rect2.y, rect1)) return true;

        if (IsXYInRect(rect2.x + rect2.width - 1, rect2.y, rect1)) return true;

        if (IsXYInRect(rect2.x + rect2.width - 1, rect2.y + rect2.height - 1, rect1)) return true;

        if (IsXYInRect(rect2.x, rect2.y + rect2.height - 1, rect1)) return true;

        return false;
    }
}
