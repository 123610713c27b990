/*
 * Static helpers that the building UI uses to decide whether a building may be built or upgraded,
 * and to produce the values it displays. BuildRequire and UpdateRequire first run
 * BuildingDependCondition, which checks level data, resources, dependencies and whether another
 * upgrade is running. They then add map checks: nearness to a barbarian village and, when
 * building, a free knight. A failed check returns a ConditionInfo with isVisable false and
 * strError holding the localized message of the first test that failed. The remaining methods read
 * game data to report costs, workers, growth speed, dispatch time and title text, and to pick a
 * building's sound.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class UIConditionManager
{
    /// <summary>
    /// Sets the size of the square around a barbarian village that blocks building. With 2, a cell
    /// is blocked when both its x and y differ from the village's by at most 1, giving a 3 by 3
    /// area.
    /// </summary>
    protected static readonly int BarbarianEffect = 2;

    /// <summary>
    /// Describes the cost of one resource: number is the amount required, and visable tells whether
    /// the player holds at least that much.
    /// </summary>
    public class RequireInfo
    {
        public int number;
        public bool visable;

        public RequireInfo()
        {
        }
    }

    /// <summary>
    /// Result of a condition check: isVisable false means blocked, and strError names the first
    /// reason found.
    /// </summary>
    public class ConditionInfo
    {
        public string strError;
        public bool isVisable;

        public ConditionInfo()
        {
        }
    }

	/// <summary>
	/// The two map checks run only if the base check passed, in this order: barbarian proximity,
	/// then free knights. The first failure's message is the one returned.
	/// </summary>
	public static ConditionInfo BuildRequire(BuildingType buildingType, int level, int x, int y)
    {
		ConditionInfo visable = new ConditionInfo();

		visable = BuildingDependCondition(buildingType, level);

		if(visable.isVisable)
		{
			if (CheckBarbarianEffect(x, y))
			{
				visable.strError = GameData.Language["TEXTID_BarbarianEffect"];
				visable.isVisable = false;

				return visable;
			}
			else if (CheckKnightNumberIsNull())
			{
				visable.strError = GameData.Language["TEXTID_Knight_No_free"];
				visable.isVisable = false;
				
				return visable;	
			}		
		}

        return visable;
    }

    /// <summary>
    /// Which knights count depends on the game state. Create-empire and world views use all of the
    /// territory's knights. Castle and province use only those whose OriginalTerritory is 0. A
    /// fortress uses only those in the current scene. Any other state gives an empty list.
    /// </summary>
    private static List<Data_Knight> GetKnightList()
    {
        List<Data_Knight> knightList;
        switch (Global_Func.GetCurrentGameState())
        {
            case GAMESTATE.CREATEEMPIRE:
                knightList = GameData.GameLogic.CurrentTerritory.KnightList;
                break;
            case GAMESTATE.CASTLE:
            case GAMESTATE.PROVINCE:
                knightList = GameData.GameLogic.CurrentTerritory.KnightList.FindAll((Data_Knight i) => i.OriginalTerritory == 0);
                break;
            case GAMESTATE.WORLD:
                knightList = GameData.GameLogic.CurrentTerritory.KnightList;
                break;
            case GAMESTATE.FROTRESS:
                knightList = GameData.GameLogic.CurrentTerritory.KnightList.FindAll((Data_Knight item) => item.BelongScene == GameData.GameLogic.CurrentScene);
                break;
            default:
                Debug.LogWarning("unknown GameState");
                knightList = new List<Data_Knight>();
                break;
        }

        return knightList;
    }

	/// <summary>
	/// Same as BuildRequire, except that the free-knight check is skipped and the position comes
	/// from the existing building.
	/// </summary>
	public static ConditionInfo UpdateRequire(BuildingType buildingType, int level, BuildingSuper buildingSuper)
	{
		ConditionInfo visable = new ConditionInfo();
		
		visable = BuildingDependCondition(buildingType, level);

		if(visable.isVisable)
		{
			if (CheckBarbarianEffect(buildingSuper.posX, buildingSuper.posY))
			{
				visable.strError = GameData.Language["TEXTID_BarbarianEffect"];
				visable.isVisable = false;
				
				return visable;
			}
		}
		
		return visable;
	}

    /// <summary>
    /// Checks run in a fixed order and stop at the first failure. The order is: type data,
    /// MaxLevel, level-up data and protagonist, resources and required item, building dependencies,
    /// the level-1-only count and harvester limits, and finally whether a building is already
    /// upgrading. With mBeConstructCheat set, success is returned right after the data checks and
    /// every later test is skipped.
    /// </summary>
    public static ConditionInfo BuildingDependCondition(BuildingType mBuildingType, int mLevel)
    {   
        // Check data
        ConditionInfo result = new ConditionInfo();
        result.strError = string.Empty;
        result.isVisable = true;
        Data_BuildingType mData_BuildingType = GameData.Instance.FindBuildingTypeInfoInList(mBuildingType);
        Protagonist mProtagonist = GameData.Instance.mProtagonist;
        if (mData_BuildingType == null)
        {
            // A type with no data is reported with the same max-level message as an over-level
            // request.
            result.strError = GameData.Language["UI_MaxLevel"];
            result.isVisable = false;
            return result;
        }
        if (mData_BuildingType.MaxLevel < mLevel)
        {
            result.strError = GameData.Language["UI_MaxLevel"];
            result.isVisable = false;
            return result;
        }
        Data_BuildingLevelUp mData_BuildingLevelUp = GameData.Instance.FindBuildingLevelUpInList(mBuildingType, mLevel);
        if (mData_BuildingLevelUp == null || GameData.Instance.mProtagonist == null)
        {
            result.strError = GameData.Language["TEXTID_LevelUpError"];
            result.isVisable = false;
            return result;
        }
        
        if (GameData.Instance.mBeConstructCheat)
        {
            return result;
        }
        // Every cost must be met at once. For example, a level needing 100 gold and 50 wood fails
        // on wood for a player with 120 gold and 40 wood.
        if (mProtagonist.GetGold() < mData_BuildingLevelUp.GoldCost || mProtagonist.GetFood() < mData_BuildingLevelUp.FoodCost || mProtagonist.GetWood() < mData_BuildingLevelUp.WoodCost || mProtagonist.GetOre() < mData_BuildingLevelUp.OreCost || mProtagonist.GetPreciousStone() < mData_BuildingLevelUp.PreciousStoneCost || GameData.GameLogic.mUser.mSession.HaveItemCount(mData_BuildingLevelUp.ItemID) < mData_BuildingLevelUp.ItemCount)
        {
            result.strError = GameData.Language["TEXTID_LABEL_NotEnoughResource"];
            result.isVisable = false;
            return result;
        }

        string error = string.Empty;
        bool dependentOk = GameData.Instance.CheckBuildingDependent(mData_BuildingType.ID, mLevel, ref error);
        if (!dependentOk)
        {
            result.strError = error;
            result.isVisable = false;
            return result;
        }
        // The count and harvester limits are checked only for level 1, each filling error with its
        // own message.
        if (mLevel == 1)
        {
            bool numberOk = GameData.Instance.CheckBuildingNumberDependent(mData_BuildingType.ID, ref error);
            if (!numberOk)
            {
                result.strError = error;
                result.isVisable = false;
                return result;
            }
            bool harvestersOk = GameData.Instance.CheckHarvestersNumber(mData_BuildingType.ID, ref error);
            if (!harvestersOk)
            {
                result.strError = error;
                result.isVisable = false;
                return result;
            }
        }
        if (NewBuildingMgr.Mgr.HasMyBuildlingUpgrading())
        {
            result.strError = GameData.Language["OnlyBuildOneAtATime"];
            result.isVisable = false;
            return result;
        }
        return result;
    }

    /// <summary>
    /// Returns false early when the fog-of-war revealer allows sending an army to this cell.
    /// Otherwise returns true if any barbarian village lies inside the BarbarianEffect square. For
    /// example, a village at (10,10) blocks (11,9) but not (12,10).
    /// </summary>
    public static bool CheckBarbarianEffect(int x, int y)
    {
        FogofWarRevealer revealer = GameState.Instance.mCurGameArea.mFogOfWarRevealer;
        if (revealer != null && revealer.IsAbleSendArmy(x, y))
        {
            return false;
        }

        BuildingSuper buildingSuper = NewBuildingMgr.Mgr.GetBuildingByType(BuildingType.BarbarianVillage).Find((BuildingSuper i) => Math.Abs(x - i.posX) < BarbarianEffect && Math.Abs(y - i.posY) < BarbarianEffect);
        if (buildingSuper != null)
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// True when no knight in the state-filtered list is quartered or free, so none is available to
    /// assign.
    /// </summary>
    public static bool CheckKnightNumberIsNull()
    {
        List<Data_Knight> knightList = GetKnightList();
        List<Data_Knight> list = knightList.FindAll((Data_Knight t) => t.Status == Enum_KnightStatus.BeQuartered || t.Status == Enum_KnightStatus.Free);
        if (list == null || list.Count == 0)
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Checks only level-1 dependencies, ignoring resources; the construction cheat lets every type
    /// pass.
    /// </summary>
    public static bool GetBuildingDepend(BuildingType buildingType)
    {
        if (GameData.Instance.mBeConstructCheat)
        {
            return true;
        }
        string error = string.Empty;
        if (!GameData.Instance.CheckBuildingDependent(buildingType, 1, ref error))
        {
            return false;
        }
        return true;
    }
    
    /// <summary>
    /// Unlike GetBuildingDepend, this does not consult the cheat flag, and the error text is
    /// discarded.
    /// </summary>
    public static bool GetBuildingNumberDepend(BuildingType buildingType)
    {
        string error = string.Empty;
        return GameData.Instance.CheckBuildingNumberDependent(buildingType, ref error);
    }

    /// <summary>
    /// Divides population by the harvester requirement and caps the result at 1. For example, 30 of
    /// 40 gives 0.75, and 50 of 40 gives 1.
    /// </summary>
    public static float GetHarvesterWorkersRate()
    {
        int harvesterPopRequirement = GameData.GameLogic.CurrentTerritory.GetHarvesterPopRequirement();
        int population = GameData.Instance.mProtagonist.GetPopulation();
        float rate = (float)population / (float)harvesterPopRequirement;
        if (rate > 1f)
        {
            rate = 1f;
        }
        return rate;
    }

    /// <summary>
    /// Adds up the per-level worker counts of every building of this type that NewBuildingMgr
    /// returns; a level with no worker data adds nothing.
    /// </summary>
    public static int GetBuildingWorkers(BuildingType buildType)
    {
        int workers = 0;
        foreach (BuildingSuper current in NewBuildingMgr.Mgr.GetBuildingByType(buildType))
        {
            Data_Building_Workers buildingWorker = GameData.Instance.GetBuildingWorker(buildType, current.GetBuildingLevel());
            if (buildingWorker == null)
            {
            }
            else
            {
                workers += buildingWorker.Workers;
            }
        }
        return workers;
    }

    /// <summary>
    /// Looks up a single level; missing data gives 0.
    /// </summary>
    public static int GetBuildingWorkers(BuildingType buildType, int Level)
    {
        Data_Building_Workers dataBuildingWorker = GameData.Instance.GetBuildingWorker(buildType, Level);
        if (dataBuildingWorker != null)
        {
            return dataBuildingWorker.Workers;
        }
        return 0;
    }

    /// <summary>
    /// Adds up GrowSpeed over every resource-grow effect of this level whose ResourceType matches.
    /// Null entries and other effect kinds are skipped, so no match gives 0.
    /// </summary>
    public static float GetHarvesterGrowSpeed(BuildingType buildingType, int level, int resourceType)
    {
        List<Data_BuildingEffect> list = GameData.Instance.FindBuildingEffectInList(buildingType, level);
        float growSpeed = 0f;
        foreach (Data_BuildingEffect current in list)
        {
            if (current == null)
            {
            }
            else
            {
                Data_BuildingEffectResourceGrow growEffect = current as Data_BuildingEffectResourceGrow;
                if (growEffect == null)
                {
                    continue;
                }
                if (growEffect.ResourceType != resourceType)
                {
                    continue;
                }
                growSpeed += growEffect.GrowSpeed;
            }
        }
        return growSpeed;
    }

    /// <summary>
    /// Duration is truncated to an int; missing level data gives 0.
    /// </summary>
    public static int GetRequireDuration(BuildingType buildingType, int level)
    {
        Data_BuildingLevelUp dataBuildingLevelUp = GameData.Instance.FindBuildingLevelUpInList(buildingType, level);
        if (dataBuildingLevelUp == null)
        {
            return 0;
        }
        return (int)dataBuildingLevelUp.Duration;
    }

    /// <summary>
    /// Missing level data, Unknown, or any type not listed in the switch leaves number at 0 and
    /// visable at false.
    /// </summary>
    public static RequireInfo GetRequireResources(BuildingType buildingType, int level, Enum_ResourceType type)
    {
        RequireInfo result = new RequireInfo();
        Data_BuildingLevelUp dataBuildingLevelUp = GameData.Instance.FindBuildingLevelUpInList(buildingType, level);
        if (dataBuildingLevelUp == null)
        {
            return result;
        }
        Protagonist protagonist = GameData.Instance.mProtagonist;
        switch (type)
        {
            case Enum_ResourceType.Gold:
                result.number = dataBuildingLevelUp.GoldCost;
                result.visable = (protagonist.GetGold() >= dataBuildingLevelUp.GoldCost);
                break;
            case Enum_ResourceType.Food:
                result.number = dataBuildingLevelUp.FoodCost;
                result.visable = (protagonist.GetFood() >= dataBuildingLevelUp.FoodCost);
                break;
            case Enum_ResourceType.Wood:
                result.number = dataBuildingLevelUp.WoodCost;
                result.visable = (protagonist.GetWood() >= dataBuildingLevelUp.WoodCost);
                break;
            case Enum_ResourceType.Ore:
                result.number = dataBuildingLevelUp.OreCost;
                result.visable = (protagonist.GetOre() >= dataBuildingLevelUp.OreCost);
                break;
            case Enum_ResourceType.PreciousStone:
                result.number = dataBuildingLevelUp.PreciousStoneCost;
                result.visable = (protagonist.GetPreciousStone() >= dataBuildingLevelUp.PreciousStoneCost);
                break;
            case Enum_ResourceType.Population:
                result.number = dataBuildingLevelUp.PopulationCost;
                result.visable = (protagonist.GetPopulation() >= dataBuildingLevelUp.PopulationCost);
                break;
            case Enum_ResourceType.Unknown:
                return result;
        }
        return result;
    }

    /// <summary>
    /// Returns the first constructible type, in list order, that GameLogic accepts for this grid
    /// state, or None if no type matches.
    /// </summary>
    public static BuildingType GetBuildingTypeID(int state)
    {
        foreach (Data_BuildingType current in GameData.Instance.mBuildingTypeInfoList)
        {
            if (current.CanConstruct && GameData.GameLogic.CheckGridType(current.ID, state))
            {
                return current.ID;
            }
        }
        return BuildingType.None;
    }

    public static string GetUITitleName(BuildingSuper buildingSuper)
    {
        Data_Building building = buildingSuper.mUnion.mData;
        return GetUITitleName(building.Type, building.Level, building.Position);
    }

    /// <summary>
    /// Uses the province grid layout when TerritoryModel is 1 and the world layout otherwise. A
    /// position that cannot be resolved drops the coordinates, and level 0 drops the Lv part. For
    /// example, level 3 at (12,7) gives the name, two spaces, "Lv3 (12,7)" and a trailing space.
    /// </summary>
    public static string GetUITitleName(BuildingType buildingType, int level, int position)
    {
        int territoryModel = GameData.GameLogic.CurrentTerritory.TerritoryData.TerritoryModel;
        POSINFO gridPosition;
        if (territoryModel == 1)
        {
            gridPosition = Global_Func.GetGridPosition(position, true, GAMESTATE.PROVINCE);
        }
        else
        {
            gridPosition = Global_Func.GetGridPosition(position, true, GAMESTATE.WORLD);
        }
        if (gridPosition != null)
        {
            if (level != 0)
            {
                return string.Format("{0}  Lv{1} ({2:N0},{3:N0}) ", new object[]
				{
					GameData.Language["TEXTID_BUILDING_NAME_" + buildingType.ToString()],
					level,
					gridPosition.posx,
					gridPosition.posz
				});
            }
            return string.Format("{0}  ({1:N0},{2:N0}) ", new object[]
			{
				GameData.Language["TEXTID_BUILDING_NAME_" + buildingType.ToString()],
				gridPosition.posx,
				gridPosition.posz
			});
        }
        else
        {
            if (level != 0)
            {
                return string.Format("{0}  Lv{1}", new object[]
				{
					GameData.Language["TEXTID_BUILDING_NAME_" + buildingType.ToString()],
					level
				});
            }
            return string.Format("{0} ", new object[]
			{
				GameData.Language["TEXTID_BUILDING_NAME_" + buildingType.ToString()]
			});
        }
    }

    /// <summary>
    /// Uses the same layout choice as above but without a building name; an unresolved position
    /// gives only the level.
    /// </summary>
    public static string GetUITitleName(int level, int position)
    {
        int territoryModel = GameData.GameLogic.CurrentTerritory.TerritoryData.TerritoryModel;
        POSINFO gridPosition;
        if (territoryModel == 1)
        {
            gridPosition = Global_Func.GetGridPosition(position, true, GAMESTATE.PROVINCE);
        }
        else
        {
            gridPosition = Global_Func.GetGridPosition(position, true, GAMESTATE.WORLD);
        }
        if (gridPosition == null)
        {
            return string.Format("  Lv{0}", level);
        }
        return string.Format("  Lv{0} ({1:N0},{2:N0})", new object[]
		{
			level,
			gridPosition.posx,
			gridPosition.posz
		});
    }

    /// <summary>
    /// Returns just the coordinates, or an empty string when GetGridPosition returns null.
    /// </summary>
    public static string GetUITitleName(int position)
    {
        int territoryModel = GameData.GameLogic.CurrentTerritory.TerritoryData.TerritoryModel;
        POSINFO gridPosition;
        if (territoryModel == 1)
        {
            gridPosition = Global_Func.GetGridPosition(position, true, GAMESTATE.PROVINCE);
        }
        else
        {
            gridPosition = Global_Func.GetGridPosition(position, true, GAMESTATE.WORLD);
        }
        if (gridPosition == null)
        {
            return string.Empty;
        }
        return string.Format("({0:N0},{1:N0})", gridPosition.posx, gridPosition.posz);
    }

    /// <summary>
    /// Decodes the knight's cell from QuarteredPosition as x = position / mapHeightCount and y =
    /// position % mapHeightCount. The time is the straight-line distance divided by speed, floored.
    /// For example, with height 100, position 205 is (2,5); a target at (5,9) is 5 away, and at
    /// speed 2 that takes 2.
    /// </summary>
    public static int CalcKnightDispatchTime(Data_Knight knight, int targetPosx, int targetPosy)
    {
        MapConfig mapConfig = Global_Func.GetMapConfig();
        int knightPosx = (int)Math.Floor((double)knight.QuarteredPosition / (double)mapConfig.mapHeightCount);
        int knightPosy = knight.QuarteredPosition % mapConfig.mapHeightCount;
        int distanceX = Math.Abs(targetPosx - knightPosx);
        int distanceY = Math.Abs(targetPosy - knightPosy);
        double distance = Math.Sqrt((double)(distanceX * distanceX + distanceY * distanceY));
        double knightSpeed = GetKnightSpeed(knight);
        return (int)Math.Floor(distance / knightSpeed);
    }

    /// <summary>
    /// Speed starts at 1.0, and for each troop type the knight carries, the MoveSpeed defined for
    /// the current territory model replaces it only if lower. So the slowest troop sets the pace,
    /// but only when it is below 1. If no troop qualifies, the knight's own Speed is used instead.
    /// </summary>
    private static double GetKnightSpeed(Data_Knight knight)
    {
        double foundMilitary = 0.0;
        double speed = 1.0;
        int[] array = new int[]
		{
			0,
			knight.Swordsmen,
			knight.Halbert,
			knight.Archers,
			knight.Crossbow,
			knight.Cavalry,
			knight.Knights,
			knight.Cannons,
			knight.Barbarians
		};
        Enum_MilitaryType mType;
        for (mType = Enum_MilitaryType.Swordsmen; mType <= Enum_MilitaryType.Barbarians; mType++)
        {
            if (array[(int)mType] > 0)
            {
                Data_MilitaryType dataMilitaryType = GameData.Instance.mMilitaryTypeList.Find((Data_MilitaryType type) => type.NumericalModel == GameData.GameLogic.CurrentTerritory.TerritoryData.TerritoryModel && type.ID == mType);
                if (dataMilitaryType != null && (double)dataMilitaryType.MoveSpeed < speed)
                {
                    speed = (double)dataMilitaryType.MoveSpeed;
                    foundMilitary = 1.0;
                }
            }
        }
        if (foundMilitary == 0.0)
        {
            speed = (double)knight.Speed;
        }
        return speed;
    }

    /// <summary>
    /// True when any browsed territory has TerritoryModel 2; a null array gives false.
    /// </summary>
    public static bool isShowWorld()
    {
        Territory[] browseTerritory = GameData.GameLogic.BrowseTerritory;
        if (browseTerritory == null)
        {
            return false;
        }
        Territory territory = Array.Find<Territory>(browseTerritory, (Territory i) => i.TerritoryData != null && i.TerritoryData.TerritoryModel == 2);
        return territory != null;
    }

    public static void PlayerAudio(GameObject mUIObject, BuildingSuper Building)
    {
        if (Building == null)
        {
            return;
        }
        PlayerAudio(mUIObject, Building.mUnion.mData.Type);
    }

    /// <summary>
    /// Reuses the object's AudioSource or adds one if none exists. It then sets the volume from the
    /// Sound preference, scaling 0-100 down to 0-1, and plays the clip for the type; types without
    /// a sound get a null clip.
    /// </summary>
    public static void PlayerAudio(GameObject mUIObject, BuildingType Type)
    {
        AudioSource audioSource = new AudioSource();
        audioSource = mUIObject.GetComponent<AudioSource>();
        if (null == audioSource)
        {
            audioSource = mUIObject.AddComponent<AudioSource>();
        }
        audioSource.volume = (float)PlayerPrefs.GetInt("Sound") / 100f;
        audioSource.clip = PlayerAudio(Type);
        audioSource.Play();
    }

    /// <summary>
    /// Several types share a clip: all four warehouses use one sound, and the stash, cave, glade,
    /// fallen knight and mercenary types reuse the barbarian village sound. Walls, deserted
    /// villages and unlisted types return null.
    /// </summary>
    public static AudioClip PlayerAudio(BuildingType buildingType)
    {
        switch (buildingType)
        {
            case BuildingType.Barracks:
                return GameData.GetMusicByName("SFX_Building_Barracks");
            case BuildingType.Market:
                return GameData.GetMusicByName("SFX_Building_Market");
            case BuildingType.LumberMill:
                return GameData.GetMusicByName("SFX_Building_LumberMill");
            case BuildingType.Wall:
                return null;
            case BuildingType.Mine:
                return GameData.GetMusicByName("SFX_Building_Mine");
            case BuildingType.TownCenter:
                return GameData.GetMusicByName("SFX_Building_TownCenter");
            case BuildingType.House:
                return GameData.GetMusicByName("SFX_Building_House");
            case BuildingType.ArcheryRange:
                return GameData.GetMusicByName("SFX_Building_Archer");
            case BuildingType.Stables:
                return GameData.GetMusicByName("SFX_Building_Cavalry");
            case BuildingType.Food_Warehouse:
                return GameData.GetMusicByName("SFX_Building_WareHouse");
            case BuildingType.Wood_Warehouse:
                return GameData.GetMusicByName("SFX_Building_WareHouse");
            case BuildingType.Ore_Warehouse:
                return GameData.GetMusicByName("SFX_Building_WareHouse");
            case BuildingType.Preciousstone_Warehouse:
                return GameData.GetMusicByName("SFX_Building_WareHouse");
            case BuildingType.CropField:
                return GameData.GetMusicByName("SFX_Building_Farm");
            case BuildingType.PreciousstoneMine:
                return GameData.GetMusicByName("SFX_Building_Mine");
            case BuildingType.Tavern:
                return GameData.GetMusicByName("SFX_Building_Tavern");
            case BuildingType.Temple:
                return GameData.GetMusicByName("SFX_Building_Temple");
            case BuildingType.Blacksmith:
                return GameData.GetMusicByName("SFX_Building_BlackSmith");
            case BuildingType.Academy:
                return GameData.GetMusicByName("SFX_Building_Academy");
            case BuildingType.Embassy:
                return GameData.GetMusicByName("SFX_Building_KnightsHall");
            case BuildingType.WarInstitute:
                return GameData.GetMusicByName("SFX_Building_WarInstitute");
            case BuildingType.KnightsHall:
                return GameData.GetMusicByName("SFX_Building_KnightsHall");
            case BuildingType.BarbarianVillage:
                return GameData.GetMusicByName("SFX_Building_BarbarianVillage");
            case BuildingType.DesertedVillage:
                return null;
            case BuildingType.Fortress:
                return GameData.GetMusicByName("SFX_Building_TownCenter");
            case BuildingType.TownCenter_pro:
                return GameData.GetMusicByName("SFX_Building_TownCenter");
            case BuildingType.FortressKnightsHall:
                return GameData.GetMusicByName("SFX_Building_KnightsHall");
            case BuildingType.ResourceStash:
                return GameData.GetMusicByName("SFX_Building_BarbarianVillage");
            case BuildingType.TreasureStash:
                return GameData.GetMusicByName("SFX_Building_BarbarianVillage");
            case BuildingType.FallenKnight:
                return GameData.GetMusicByName("SFX_Building_BarbarianVillage");
            case BuildingType.HiddenVillage:
                return GameData.GetMusicByName("SFX_Building_BarbarianVillage");
            case BuildingType.DarkCave:
                return GameData.GetMusicByName("SFX_Building_BarbarianVillage");
            case BuildingType.HiddenGlade:
                return GameData.GetMusicByName("SFX_Building_BarbarianVillage");
            case BuildingType.TravellingMercenaries:
                return GameData.GetMusicByName("SFX_Building_BarbarianVillage");
            default:
                Debug.Log("RegisterSelf BuildingType Unknown");
                return null;
        }
    }

    /// <summary>
    /// Null or empty input returns an empty string. Longer strings are cut to len-2 characters plus
    /// three dots, so "Knightshall" with len 8 becomes "Knight...".
    /// </summary>
    public static string CutString(string str, int len)
    {
        if (string.IsNullOrEmpty(str))
        {
            return "";
        }
        if (str.Length > len)
        {
            return str.Substring(0, len - 2) + "...";
        }
        else
        {
            return str;
        }
    }

    /// <summary>
    /// From the buildings of the same type as building, keeps only those that meet all of these: at
    /// or above the troop's ProductBuildingLevel, not upgrading, actually a BuildingBarracks, and
    /// holding a UI entry for this troop that is not already training.
    /// </summary>
    public static List<BuildingSuper> FindCanTrainBarracks(Data_MilitaryType pMilitaryType, BuildingSuper building)
    {
        List<BuildingSuper> list = NewBuildingMgr.Mgr.GetBuildingByType(building.GetBuildingType()).FindAll((BuildingSuper i) =>
		{
			if (i.GetBuildingLevel() < pMilitaryType.ProductBuildingLevel)
			{
				return false;
			}
			if (i.mUnion.BeUpgrading())
			{
				return false;
			}
			BuildingBarracks buildingBarracks = i as BuildingBarracks;
			if (buildingBarracks == null)
			{
				return false;
			}
			BuildingBarracksUIData element = buildingBarracks.mUIDataArray.Find((BuildingBarracksUIData uiData) => uiData.Id == pMilitaryType.ID && !uiData.isTraining);
			return element != null;
		});
        return list;
    }
}
