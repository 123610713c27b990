/*
 * Lumber mill that takes all of its behaviour from BuildingMine.
 */
using UnityEngine;

public class BuildingLumberMill : BuildingMine
{
    public BuildingLumberMill()
        : base()
    {
    }
};
