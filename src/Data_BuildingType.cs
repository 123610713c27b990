/*
 * Describes the static settings of a building type and offers two shared helpers: a fixed list of
 * resource kinds and a check for which types count as encounter stashes.
 */
using UnityEngine;


public class Data_BuildingType
{
    public Data_BuildingType()
    { }

    public BuildingType ID { get; set; }
    public string Name { get; set; }
    public int Scene { get; set; }
    public int MaxLevel { get; set; }
    public bool CanConstruct { get; set; }
    public bool CanSell { get; set; }
    public bool CanDestruct { get; set; }
    public bool CanUpgrade { get; set; }

    public string DisplayName { get; set; }
    public string Description { get; set; }

    /// <summary>
    /// Lists the five resource kinds in this fixed order, with gold first and precious stone last.
    /// </summary>
    public static readonly Enum_ResourceType[] ResourceType = 
    {
         Enum_ResourceType.Gold,
         Enum_ResourceType.Food,
         Enum_ResourceType.Wood,
         Enum_ResourceType.Ore,
         Enum_ResourceType.PreciousStone
    };

    /// <summary>
    /// Casts the int to BuildingType with no range check, so a number that matches none of the
    /// listed members gives false.
    /// </summary>
    public static bool isEncounterStash(int type)
    {
        return isEncounterStash((BuildingType)type);
    }

    /// <summary>
    /// Returns true only for the seven types listed. For example, DarkCave gives true and any other
    /// type gives false.
    /// </summary>
    public static bool isEncounterStash(BuildingType type)
    {
        return type == BuildingType.ResourceStash || type == BuildingType.TreasureStash ||
        type == BuildingType.FallenKnight || type == BuildingType.HiddenVillage
        || type == BuildingType.DarkCave || type == BuildingType.HiddenGlade || type == BuildingType.TravellingMercenaries;
    }
}
