/*
 * Extension methods that read a resource or troop amount by enum from game data records and from
 * the player. They also count the non-zero entries of a campaign start package and fetch sprite,
 * display name and description text for buildings. Each switch maps one enum value to one field,
 * and any value not listed returns 0, so callers can loop over the enum without special cases.
 */
using System;

public static class Data_Extensions
{
	/// <summary>
	/// Returns the per-unit cost of a troop type in the given resource; Unknown and unlisted values
	/// give 0.
	/// </summary>
	public static int GetResourceCost(this Data_MilitaryType type, Enum_ResourceType res)
	{
		switch (res)
		{
		case Enum_ResourceType.Unknown:
			return 0;
		case Enum_ResourceType.Wood:
			return type.WoodCost;
		case Enum_ResourceType.Food:
			return type.FoodCost;
		case Enum_ResourceType.Ore:
			return type.OreCost;
		case Enum_ResourceType.Gold:
			return type.GoldCost;
		case Enum_ResourceType.PreciousStone:
			return type.PreciousStoneCost;
		case Enum_ResourceType.Population:
			return type.PopulationCost;
		default:
			return 0;
		}
	}

	/// <summary>
	/// Reads the player's current stock through the matching getter; Unknown falls to the default
	/// case and returns 0.
	/// </summary>
	public static int GetResource(this Protagonist protagonist, Enum_ResourceType type)
	{
		switch (type)
		{
		case Enum_ResourceType.Gold:
			return protagonist.GetGold();
		case Enum_ResourceType.Population:
			return protagonist.GetPopulation();
		case Enum_ResourceType.Wood:
			return protagonist.GetWood();
		case Enum_ResourceType.Food:
			return protagonist.GetFood();
		case Enum_ResourceType.Ore:
			return protagonist.GetOre();
		case Enum_ResourceType.PreciousStone:
			return protagonist.GetPreciousStone();
		default:
			return 0;
		}
	}

	/// <summary>
	/// Uses the same mapping as GetResourceCost, applied to the costs of a building level-up row.
	/// </summary>
	public static int GetResource(this Data_BuildingLevelUp type, Enum_ResourceType res)
	{
		switch (res)
		{
		case Enum_ResourceType.Unknown:
			return 0;
		case Enum_ResourceType.Wood:
			return type.WoodCost;
		case Enum_ResourceType.Food:
			return type.FoodCost;
		case Enum_ResourceType.Ore:
			return type.OreCost;
		case Enum_ResourceType.Gold:
			return type.GoldCost;
		case Enum_ResourceType.PreciousStone:
			return type.PreciousStoneCost;
		case Enum_ResourceType.Population:
			return type.PopulationCost;
		default:
			return 0;
		}
	}

	public static int GetCampaignInitializeResource(this Data_CampaignInitialize campaignInitialize, Enum_ResourceType res)
	{
		switch (res)
		{
		case Enum_ResourceType.Unknown:
			return 0;
		case Enum_ResourceType.Wood:
			return campaignInitialize.Wood;
		case Enum_ResourceType.Food:
			return campaignInitialize.Food;
		case Enum_ResourceType.Ore:
			return campaignInitialize.Ore;
		case Enum_ResourceType.Gold:
			return campaignInitialize.Gold;
		case Enum_ResourceType.PreciousStone:
			return campaignInitialize.PreciousStone;
		case Enum_ResourceType.Population:
			return campaignInitialize.Population;
		default:
			return 0;
		}
	}

	/// <summary>
	/// Returns the starting troop count of the given type in the campaign package; unlisted types
	/// give 0.
	/// </summary>
	public static int GetCampaignInitializeMilitary(this Data_CampaignInitialize campaignInitialize, Enum_MilitaryType type)
	{
		switch (type)
		{
		case Enum_MilitaryType.Swordsmen:
			return campaignInitialize.Swordsmen;
		case Enum_MilitaryType.Halbert:
			return campaignInitialize.Halbert;
		case Enum_MilitaryType.Archers:
			return campaignInitialize.Archers;
		case Enum_MilitaryType.Crossbow:
			return campaignInitialize.Crossbow;
		case Enum_MilitaryType.Cavalry:
			return campaignInitialize.Cavalry;
		case Enum_MilitaryType.Knights:
			return campaignInitialize.Knights;
		case Enum_MilitaryType.Cannons:
			return campaignInitialize.Cannons;
		default:
			return 0;
		}
	}

	/// <summary>
	/// Adds to the counters rather than resetting them, so callers must start them at 0. Each of
	/// the six resources and seven troop types above zero adds one: Wood 100, Gold 50 and Swordsmen
	/// 10, starting from zero, give resourcesNum 2 and militaryNum 1.
	/// </summary>
	public static void GetCampaignInitializeNumber(this Data_CampaignInitialize campaignInitialize, ref int resourcesNum, ref int militaryNum)
	{
		if (campaignInitialize.Wood > 0)
		{
			resourcesNum++;
		}
		if (campaignInitialize.Food > 0)
		{
			resourcesNum++;
		}
		if (campaignInitialize.Ore > 0)
		{
			resourcesNum++;
		}
		if (campaignInitialize.Gold > 0)
		{
			resourcesNum++;
		}
		if (campaignInitialize.PreciousStone > 0)
		{
			resourcesNum++;
		}
		if (campaignInitialize.Population > 0)
		{
			resourcesNum++;
		}
		if (campaignInitialize.Swordsmen > 0)
		{
			militaryNum++;
		}
		if (campaignInitialize.Halbert > 0)
		{
			militaryNum++;
		}
		if (campaignInitialize.Archers > 0)
		{
			militaryNum++;
		}
		if (campaignInitialize.Crossbow > 0)
		{
			militaryNum++;
		}
		if (campaignInitialize.Cavalry > 0)
		{
			militaryNum++;
		}
		if (campaignInitialize.Knights > 0)
		{
			militaryNum++;
		}
		if (campaignInitialize.Cannons > 0)
		{
			militaryNum++;
		}
	}

	public static string GetBuildingSpriteName(this BuildingSuper building)
	{
		// A null building means an empty plot and gets the untamed land icon.
		return (building == null) ? "UntamedLand_Icon" : Global_Func.GetBuildingSpriteName(building.GetBuildingType());
	}

	public static string GetBuildingSpriteName(this Data_Building building)
	{
		return (building == null) ? "UntamedLand_Icon" : Global_Func.GetBuildingSpriteName(building.Type);
	}

	public static string GetDisplayName(this Data_BuildingType type)
	{
		// Looks up the text by the type's ID, not by a name stored on the record.
		return Global_Func.GetBuildingName(type.ID);
	}

	public static string GetDescription(this Data_BuildingType type)
	{
		return Global_Func.GetBuildingDescription(type.ID);
	}
}
