using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using UnityEngine;

/// <summary>
/// Shared helpers: number and time formatting, sprite and display names, the map configs of the
/// scenes and grid position maths, the current game state, name checks and effects.
/// </summary>
public static class Global_Func
{
    /// <summary>
    /// Label colour of an amount that suffices, and of one that falls short.
    /// </summary>
    public static Color number = GlobalStyle.MakeColor(255, 255, 255);
    public static Color red = GlobalStyle.MakeColor(255, 0, 0);

    /// <summary>
    /// Scene configs by GAMESTATE value (2 castle, 3 province, 4 world, 5 fortress).
    /// </summary>
    private static Dictionary<int, SceneConfig> mSceneConfigs = new Dictionary<int, SceneConfig>();

    /// <summary>
    /// Map config a map editor works on.
    /// </summary>
    public static MapConfig mEditMapConfig = new MapConfig();

    #region formatting
    /// <summary>
    /// Thousands separated with commas: 1234567 gives "1,234,567".
    /// </summary>
    public static string FormatNumber(this int value)
    {
        return value.ToString("#,0", System.Globalization.CultureInfo.InvariantCulture);
    }

    /// <summary>
    /// Seconds as h:mm:ss, or m:ss under an hour: 3725 gives "1:02:05", 65 gives "1:05". Negative
    /// times show as 0:00.
    /// </summary>
    public static string FormatTime(float seconds)
    {
        int total = seconds > 0 ? (int)Math.Ceiling(seconds) : 0;
        int hours = total / 3600;
        int minutes = total % 3600 / 60;
        int secs = total % 60;
        if (hours > 0)
        {
            return string.Format("{0}:{1:00}:{2:00}", hours, minutes, secs);
        }
        return string.Format("{0}:{1:00}", minutes, secs);
    }

    /// <summary>
    /// A scouted troop count: exact from a full scout (score 100 or more), otherwise rounded to
    /// tens (score 50 or more) or hundreds and marked with "~".
    /// </summary>
    public static string FormatArmyNumber(int value, int scoutScore)
    {
        if (scoutScore >= 100)
        {
            return FormatNumber(value);
        }
        int unit = scoutScore >= 50 ? 10 : 100;
        return "~" + FormatNumber((int)Math.Round((double)value / unit) * unit);
    }
    #endregion

    #region names and sprites
    public static string GetResourceIcon(Enum_ResourceType type)
    {
        return "Icon_" + type;
    }

    public static string GetBigResourceIcon(Enum_ResourceType type)
    {
        return "Icon_" + type + "_Big";
    }

    public static string GetMilitarySpriteName(Enum_MilitaryType type)
    {
        return "military_" + type;
    }

    public static string GetMilitaryBigSpriteName(Enum_MilitaryType type)
    {
        return "military_big_" + type;
    }

    /// <summary>
    /// Icon of a troop type in a report; the barbarians of a barbarian village have their own.
    /// </summary>
    public static string GetArmyIconStr(Enum_MilitaryType type, BuildingType buildingType)
    {
        if (buildingType == BuildingType.BarbarianVillage && type == Enum_MilitaryType.Barbarians)
        {
            return "military_BarbarianVillage";
        }
        return GetMilitarySpriteName(type);
    }

    /// <summary>
    /// Display name of a troop type from the military table, or the type's own name.
    /// </summary>
    public static string GetArmyNameStr(Enum_MilitaryType type, BuildingType buildingType)
    {
        Data_MilitaryType militaryType = GameData.Instance.mMilitaryTypeList.Find(i => i.ID == type);
        return militaryType != null && !string.IsNullOrEmpty(militaryType.Name) ? militaryType.Name : type.ToString();
    }

    public static string GetBuildingName(BuildingType type)
    {
        Data_BuildingType info = GameData.Instance.FindBuildingTypeInfoInList(type);
        return info != null && !string.IsNullOrEmpty(info.DisplayName) ? info.DisplayName : type.ToString();
    }

    public static string GetBuildingDescription(BuildingType type)
    {
        Data_BuildingType info = GameData.Instance.FindBuildingTypeInfoInList(type);
        return info != null && info.Description != null ? info.Description : string.Empty;
    }

    public static string GetBuildingSpriteName(BuildingType type)
    {
        return type + "_Icon";
    }

    /// <summary>
    /// Avatar frame by knight level (a frame every 10 levels); none for no knight.
    /// </summary>
    public static string GetKnightBKSpriteName(Data_Knight knight)
    {
        if (knight == null)
        {
            return "Avatar_BK_None";
        }
        return "Avatar_BK_" + (knight.Level / 10);
    }

    /// <summary>
    /// Where a knight is: the fortress or building it belongs to, or the scene name; a knight of no
    /// scene (Enum_Scene.None) is at home in the castle.
    /// </summary>
    public static string GetKnightLocation(Data_Knight knight)
    {
        if (knight.BelongScene == TerritoryMessage.Enum_Scene.None)
        {
            return GameData.GetSceneName((int)TerritoryMessage.Enum_Scene.Castle);
        }
        if ((int)knight.BelongScene > (int)TerritoryMessage.Enum_Scene.Province)
        {
            Data_Building building = GameData.GameLogic.CurrentTerritory.GetBuildingByID((int)knight.BelongScene);
            if (building != null)
            {
                return string.IsNullOrEmpty(building.Name) ? GetBuildingName(building.Type) : building.Name;
            }
        }
        return GameData.GetSceneName((int)knight.BelongScene);
    }

    /// <summary>
    /// "row,column" of an expedition's target, or "--" without one.
    /// </summary>
    public static string GetKnightTargetPosition(Data_Expedition expedition)
    {
        if (expedition == null)
        {
            return "--";
        }
        return GameData.GameLogic.GetCoordinate(expedition.TargetPosition);
    }
    #endregion

    #region map
    /// <summary>
    /// The scene config of a GAMESTATE value. GameLogic.GetCoordinate names the world by its
    /// Enum_Scene value (1), which gets the world's (4), as its map config loads.
    /// </summary>
    public static SceneConfig GetSceneConfig(int index)
    {
        if (index == (int)TerritoryMessage.Enum_Scene.World)
        {
            index = (int)GAMESTATE.WORLD;
        }
        SceneConfig config;
        if (!mSceneConfigs.TryGetValue(index, out config))
        {
            config = new SceneConfig();
            mSceneConfigs.Add(index, config);
        }
        return config;
    }

    /// <summary>
    /// The scene config of the current game state.
    /// </summary>
    public static SceneConfig mCurSceneConfig
    {
        get { return GetSceneConfig((int)GetCurrentGameState()); }
    }

    public static MapConfig GetMapConfig()
    {
        return mCurSceneConfig.mMapConfig;
    }

    /// <summary>
    /// Cell of a map position (x * map height + z) of the current or given game state. Local
    /// gives it relative to the loaded area (minus the map start), otherwise in whole-map cells.
    /// </summary>
    public static POSINFO GetGridPosition(int position, bool local)
    {
        return GetGridPosition(position, local, GetCurrentGameState());
    }

    public static POSINFO GetGridPosition(int position, bool local, GAMESTATE state)
    {
        SceneConfig config = GetSceneConfig((int)state);
        if (config.mHeight <= 0)
        {
            return null;
        }
        POSINFO pos = new POSINFO();
        pos.posx = position / config.mHeight;
        pos.posz = position % config.mHeight;
        pos.lengthx = 1;
        pos.lengthz = 1;
        if (local && config.mMapConfig.grdwid > 0)
        {
            pos.posx -= config.mMapConfig.startX / config.mMapConfig.grdwid;
            pos.posz -= config.mMapConfig.startZ / config.mMapConfig.grdwid;
        }
        return pos;
    }

    /// <summary>
    /// Grid entry at a cell of the current scene, or null off the map.
    /// </summary>
    public static GridInfo GetGridInfoByPos(int x, int z)
    {
        return mCurSceneConfig.GetGridInfoByLocation(x, z);
    }

    /// <summary>
    /// Map position of a cell of the current scene: x * map height + z.
    /// </summary>
    public static int GetGridIDByPos(int x, int z)
    {
        return x * mCurSceneConfig.mHeight + z;
    }

    public static GAMESTATE GetCurrentGameState()
    {
        if (GameState.Instance == null)
        {
            return GAMESTATE.NONE;
        }
        switch (GameState.Instance.mCurGameAreaEnum)
        {
            case InGameArea.Castle:
                return GAMESTATE.CASTLE;
            case InGameArea.Province:
                return GAMESTATE.PROVINCE;
            case InGameArea.World:
                return GAMESTATE.WORLD;
            case InGameArea.Fortress:
                return GAMESTATE.FROTRESS;
        }
        return GAMESTATE.NONE;
    }

    public static bool isCastle()
    {
        return GetCurrentGameState() == GAMESTATE.CASTLE;
    }

    public static bool isProvince()
    {
        return GetCurrentGameState() == GAMESTATE.PROVINCE;
    }

    public static bool isWorld()
    {
        return GetCurrentGameState() == GAMESTATE.WORLD;
    }

    public static bool isFortress()
    {
        return GetCurrentGameState() == GAMESTATE.FROTRESS;
    }
    #endregion

    #region names
    /// <summary>
    /// A name of 1 to 20 letters, digits, spaces or underscores, not only spaces.
    /// </summary>
    public static bool IsPermitName(string name)
    {
        return name != null && name.Trim().Length > 0 && Regex.IsMatch(name, "^[A-Za-z0-9_ ]{1,20}$");
    }

    public static bool IsPermitKnightName(string name)
    {
        return IsPermitName(name);
    }

    public static bool IsPermitFortName(string name)
    {
        return IsPermitName(name);
    }
    #endregion

    #region effects
    /// <summary>
    /// Plays an effect prefab at a place for a time, after which it is destroyed.
    /// </summary>
    public static void PlayEffect(string name, float duration, Vector3 position, Quaternion rotation)
    {
        GameObject prefab = GameData.GetEffectByName(name);
        if (prefab == null)
        {
            return;
        }
        GameObject effect = (GameObject)UnityEngine.Object.Instantiate(prefab, position, rotation);
        UnityEngine.Object.Destroy(effect, duration);
    }

    /// <summary>
    /// Shows a rising "+number" object over a place (NumAutoHide floats it up and removes it).
    /// </summary>
    public static void AddProcessedNumber(Vector3 position, int value)
    {
        GameObject obj = new GameObject("+" + value);
        obj.transform.position = position;
        NumAutoHide hide = obj.AddComponent<NumAutoHide>();
        hide.visible = true;
    }
    #endregion
}
