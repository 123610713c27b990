/*
 * Builds a Territory over hand-filled metadata rows, with GameData's singleton pointed at the same
 * data, and checks its alliance, dependency, number-limit and harvester rules as buildings are
 * added through UpdateBuilding. Each test starts from NewTerritory, so the rows and the level-1
 * Town Center are fresh each time.
 */
using System.Collections.Generic;

using Xunit;

/// <summary>
/// The building rules and look-ups of Territory over metadata tables set as
/// RPC_GS2C_MetadataData sets them.
/// </summary>
public class TerritoryTests
{
    /// <summary>
    /// The protagonist's player ID and the Owner of every building that Add makes.
    /// </summary>
    private const int Player = 7;

    private static Territory NewTerritory()
    {
        GameData gameData = new GameData();
        // Instance has a non-public setter, reached here by reflection, so code reading the
        // singleton sees this data; the singleton is static, which is why the tests run one at a
        // time.
        typeof(GameData).GetProperty("Instance").GetSetMethod(true).Invoke(null, new object[] { gameData });
        // Barracks level 1 needs a level-2 Town Center.
        gameData.mBuildingDependentList = new List<Data_BuildingDependent>
        {
            new Data_BuildingDependent { DependentBuildingType = (int)BuildingType.Barracks, DependentBuildingLevel = 1, DependOnBuildingType = (int)BuildingType.TownCenter, DependOnBuildingLevel = 2, DependOnTerritoryType = 1 },
        };
        // With a level-1 Town Center, at most 2 Houses.
        gameData.mBuildingNumberLimitList = new List<Data_BuildingNumberLimit>
        {
            new Data_BuildingNumberLimit { NumericalModel = 1, DependentBuildingType = (int)BuildingType.House, DependentBuildingMaxLimit = 2, DependOnBuildingType = (int)BuildingType.TownCenter, DependOnBuildingLevel = 1 },
        };
        // A level-1 Knights Hall allows 1 harvester.
        gameData.mKnightsHallLimit = new List<Data_KnightsHallLimit>
        {
            new Data_KnightsHallLimit { NumericalModel = 1, Level = 1, EmptyBeds = 3, HarvestersAllowed = 1 },
        };

        Territory territory = new Territory(1, gameData);
        territory.TerritoryData = new Data_Territory { ID = 1, TerritoryModel = 1 };
        territory.mProtagonist.mData = new Data_Player { PlayerID = Player };
        Add(territory, 1, BuildingType.TownCenter, 1, TerritoryMessage.Enum_Scene.Castle, 10);
        return territory;
    }

    private static Data_Building Add(Territory territory, int id, BuildingType type, int level, TerritoryMessage.Enum_Scene scene, int position)
    {
        Data_Building building = new Data_Building { ID = id, Territory = 1, Owner = Player, Type = type, Level = level, Scene = scene, Position = position };
        territory.UpdateBuilding(building);
        return building;
    }

    [Fact]
    public void OnlyAnAllianceSharedWithTheOwnerProtectsAFortress()
    {
        Territory territory = NewTerritory();
        territory.PlayerList.Add(new Data_PlayerSimple { PlayerID = 8, AllianceID = 0 });
        // Owned by player 8, not by the protagonist 7.
        Data_Building fortress = new Data_Building { ID = 2, Owner = 8, Type = BuildingType.Fortress };

        // Alliance 0 is none, on both sides.
        Assert.False(territory.IsTargetAlliance(fortress));

        territory.PlayerList[0].AllianceID = 3;
        territory.mProtagonist.mData.AllianceID = 3;
        Assert.True(territory.IsTargetAlliance(fortress));
    }

    [Fact]
    public void DependencyNeedsTheRequiredLevel()
    {
        Territory territory = NewTerritory();
        string error = string.Empty;

        Assert.False(territory.CheckBuildingDependent(BuildingType.Barracks, 1, ref error));
        Assert.NotEmpty(error);

        // Building ID 1 again at level 2 stands for the Town Center's upgrade, which meets the
        // Barracks rule.
        Add(territory, 1, BuildingType.TownCenter, 2, TerritoryMessage.Enum_Scene.Castle, 10);
        Assert.True(territory.CheckBuildingDependent(BuildingType.Barracks, 1, ref error));
    }

    [Fact]
    public void NumberLimitStopsTheThirdHouse()
    {
        Territory territory = NewTerritory();
        string error = string.Empty;
        Add(territory, 2, BuildingType.House, 1, TerritoryMessage.Enum_Scene.Castle, 11);
        Assert.True(territory.CheckBuildingNumberDependent(BuildingType.House, ref error));

        // Two Houses reach the limit of 2, so a third is refused: the check asks whether one more
        // may be built.
        Add(territory, 3, BuildingType.House, 1, TerritoryMessage.Enum_Scene.Castle, 12);
        Assert.False(territory.CheckBuildingNumberDependent(BuildingType.House, ref error));
    }

    [Fact]
    public void HarvestersAreLimitedByTheKnightsHall()
    {
        Territory territory = NewTerritory();
        string error = string.Empty;
        Add(territory, 4, BuildingType.KnightsHall, 1, TerritoryMessage.Enum_Scene.Castle, 13);
        Assert.True(territory.CheckHarvestersNumber(BuildingType.Mine, ref error));

        // The Mine counts as a harvester, so with 1 of the 1 allowed a Lumber Mill is refused,
        // while a Barracks still passes.
        Add(territory, 5, BuildingType.Mine, 1, TerritoryMessage.Enum_Scene.Province, 300);
        Assert.Equal(1, territory.GetCurrentHarvesterNumber());
        Assert.False(territory.CheckHarvestersNumber(BuildingType.LumberMill, ref error));
        Assert.True(territory.CheckHarvestersNumber(BuildingType.Barracks, ref error));
    }
}
