/*
 * Covers warehouse and house buildings. ShowGUI opens the housing window, and ResourceType maps
 * the building type to the resource it stores. ResourceName turns that resource into a display
 * label, and CalcLimitAdd reports how much the resource limit grows at the next level.
 */
using System.Runtime.Remoting;
using UnityEngine;

public class BuildingWarehouse : BuildingSuper
{
    /// <summary>
    /// The array is indexed by the integer value of Enum_ResourceType, so its order must match that
    /// enum.
    /// </summary>
    private string[] resourceName = new string[]
    {string.Empty, "Wood", "Food", "Ore", "Gold", "Precious Stone", "Population"};

    public override void ShowGUI()
    {
        UI_Housing uit = UIWindowManager.Singleton.CreateWindow<UI_Housing>(UIWindowManager.Anchor.Left);
        uit.RegisterSelf(this);
        uit.ShowDialogWindow();
    }

    public Enum_ResourceType ResourceType
    {
        get
        {
            switch (GetBuildingType())
            {
                case BuildingType.Food_Warehouse:
                    return Enum_ResourceType.Food;
                case BuildingType.Wood_Warehouse:
                    return Enum_ResourceType.Wood;
                case BuildingType.Preciousstone_Warehouse:
                    return Enum_ResourceType.PreciousStone;
                case BuildingType.Ore_Warehouse:
                    return Enum_ResourceType.Ore;
                // Houses are treated as population storage.
                case BuildingType.House:
                    return Enum_ResourceType.Population;
                default:
                    return Enum_ResourceType.Unknown;
            }
        }
    }

    public string ResourceName
    {
        get { return resourceName[(int) ResourceType]; }
    }

    /// <summary>
    /// Returns the limit gain from upgrading one level: the next-level limit minus the current one,
    /// e.g. 1500 - 1000 = 500. It returns the full next limit when the current level has no effect
    /// row, and 0 when there is no next level.
    /// </summary>
    public int CalcLimitAdd()
    {
        //升级前
        var before = GameData.Instance.FindBuildingEffectInList(GetBuildingType(), GetBuildingLevel(),
            BuildingEffectType.ResourceLimit) as Data_BuildingEffectResourceLimit;
        //升级后
        var after = GameData.Instance.FindBuildingEffectInList(GetBuildingType(), GetBuildingLevel() + 1,
            BuildingEffectType.ResourceLimit) as Data_BuildingEffectResourceLimit;
        if (after == null)
            return 0;
        if (before != null)
            return after.LimitNumber - before.LimitNumber;
        return after.LimitNumber;
    }
}
