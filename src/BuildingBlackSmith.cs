/*
 * Blacksmith building that keeps all of its base building behaviour.
 */
using UnityEngine;

public class BuildingBlackSmith : BuildingSuper
{
    public BuildingBlackSmith()
        : base()
    {
    }
}
