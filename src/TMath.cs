/*
 * Float maximum and minimum helpers; on equal inputs both return b.
 */
using UnityEngine;

public class TMath
{
    public static float Max(float a, float b)
    {
        if (a > b) return a;
        return b;
    }

    public static float Min(float a, float b)
    {
        if (a < b) return a;
        return b;
    }

}
