/*
 * Maps keys 0 to 10 onto limits rising from 0 to 3; the dictionary stays empty until Init fills
 * it.
 */
using UnityEngine;
using System.Collections.Generic;
public class ConquestLimit
{
    public Dictionary<int, int> mConquestLimit = new Dictionary<int, int>();
    public ConquestLimit()
    {

    }
    /// <summary>
    /// Calling Init twice throws, since Dictionary.Add rejects keys that are already present.
    /// </summary>
    public void Init()
    {
        mConquestLimit.Add(0, 0);
        mConquestLimit.Add(1, 1);
        mConquestLimit.Add(2, 1);
        mConquestLimit.Add(3, 2);
        mConquestLimit.Add(4, 2);
        mConquestLimit.Add(5, 2);
        mConquestLimit.Add(6, 2);
        mConquestLimit.Add(7, 3);
        mConquestLimit.Add(8, 3);
        mConquestLimit.Add(9, 3);
        mConquestLimit.Add(10, 3);
    }
}
