/*
 * Ties a building's data record to its scene object and any running upgrade, and sends upgrade,
 * cancel and demolish requests over the territory session. SetSurface and UpdateData keep the
 * scene object in step with the data, and a new BuildingUpgrading registers itself through
 * SetUpgrading. RequestUpGrade checks resources through CheckUpgradeCondition before it sends its
 * request.
 */
using System;

public class BuildingUnion
{
	public Data_Building mData;

	public BuildingSuper mSurface;

	public BuildingUpgrading mUpgrading;

	public BuildingUnion(Data_Building data)
	{
		this.mData = data;
		this.mUpgrading = null;
		this.mSurface = null;
	}

	public void SetSurface(BuildingSuper surface)
	{
		// Setting the same surface again returns early; otherwise the surface is linked back to
		// this union so it can read mData.
		if (this.mSurface == surface)
		{
			return;
		}
		this.mSurface = surface;
		if (this.mSurface != null)
		{
			this.mSurface.mUnion = this;
		}
	}

	public void UpdateData(Data_Building data)
	{
		this.mData = data;
		if (this.mSurface != null)
		{
			// Pushes the new record to the scene object; with no surface attached, only mData
			// changes.
			this.mSurface.SetBuildingData(this);
		}
	}

	public void SetUpgrading(BuildingUpgrading upgrading)
	{
		this.mUpgrading = upgrading;
	}

	public bool BeUpgrading()
	{
		return this.mUpgrading != null;
	}

	/// <summary>
	/// Returns 0 when the player can pay for the given level, -1 when short of wood, -2 when short
	/// of gold, and -3 when no level-up row exists. Wood is checked first, so a player short of
	/// both gets -1.
	/// </summary>
	public static int CheckUpgradeCondition(int level, BuildingType type)
	{
		int num = level;
		Data_BuildingLevelUp data_BuildingLevelUp = GameData.Instance.FindBuildingLevelUpInList(type, num);
		int result;
		if (data_BuildingLevelUp != null)
		{
			Protagonist protagonist = GameData.Instance.mProtagonist;
			UnityEngine.Debug.Log(string.Concat(new object[]
			{
				"request wood =",
				data_BuildingLevelUp.WoodCost,
				"request gold = ",
				data_BuildingLevelUp.GoldCost,
				" request level = ",
				level
			}));
			UnityEngine.Debug.Log("player resource wood = " + protagonist.GetWood());
			if (protagonist.GetWood() < data_BuildingLevelUp.WoodCost)
			{
				result = -1;
				return result;
			}
			if (protagonist.GetGold() < data_BuildingLevelUp.GoldCost)
			{
				result = -2;
				return result;
			}
			result = 0;
		}
		else
		{
			result = -3;
		}
		return result;
	}

	public int RequestUpGrade()
	{
		int num = 0;
		if (!GameData.Instance.mBeConstructCheat)
		{
			// The check uses the level one above the current, so a level 2 building is checked
			// against level 3 costs. With the cheat flag set, the check is skipped and num stays
			// 0.
			num = BuildingUnion.CheckUpgradeCondition(this.mData.Level + 1, this.mData.Type);
		}
		if (num == 0)
		{
			GameData.GameLogic.CurrentTerritory.Session.RPC_C2GS_BuildingUpgrade(this.mData.ID);
		}
		return num;
	}

	public void CancelProgress()
	{
		GameData.GameLogic.CurrentTerritory.Session.RPC_C2GS_BuildingUpgradeCancel(this.mData.ID);
	}

	public Data_BuildingType GetTypeData()
	{
		return GameData.Instance.FindBuildingTypeInfoInList(this.mData.Type);
	}

	public void Demolish()
	{
		// For this type, the request sends the Scene value as an int in place of the building ID.
		if (this.mData.Type == BuildingType.FortressKnightsHall)
		{
			GameData.GameLogic.CurrentTerritory.Session.RPC_C2GS_BuildingDemolish((int)this.mData.Scene);
		}
		else
		{
			GameData.GameLogic.CurrentTerritory.Session.RPC_C2GS_BuildingDemolish(this.mData.ID);
		}
	}
}
