/*
 * Town center building whose dialog depends on mBeProvince. As a province, it fills the shared
 * GameState town-center info window with figures for knights, castle buildings, barracks and
 * harvesters, each a Vector2 of current count and limit. Otherwise it opens the plain town center
 * window.
 */
using System;
using System.Runtime.Remoting;
using UnityEngine;

public class BuildingTownCenter : BuildingSuper
{
    public bool mBeProvince;

    /// <summary>
    /// Visitor interaction is allowed only for province town centers.
    /// </summary>
    public override bool VisterOperate()
    {
        return mBeProvince;
    }

    public override void ShowGUI()
    {
        if (mBeProvince)
        {
            // The info window is given this building and shown first, and its count fields are
            // filled in afterwards.
            GameState.Instance.mTownCenterInfo.Building = this;
            GameState.Instance.mTownCenterInfo.ShowDialogWindow();
            GameState.Instance.mTownCenterInfo.TownCenterName = UIConditionManager.GetUITitleName(this);
            var knightHall =
                GameData.GameLogic.CurrentTerritory.FindBuilding(i => i.Type == BuildingType.KnightsHall);
            // Default limit record used when the territory has no knights hall. The Find below
            // replaces it, possibly with null if no limit row matches the hall level, and then the
            // maximum stays 0.
            var knightsHal = new Data_KnightsHallLimit();
            if (knightHall != null)
            {
                knightsHal = GameData.Instance.mKnightsHallLimit.Find(i => i.Level == knightHall.mData.Level);
            }
            // Counts knights owned by this union's owner that are not assigned to any scene.
            var list = GameData.GameLogic.CurrentTerritory.KnightList.FindAll(
                    i =>
                        i.Master == mUnion.mData.Owner &&
                        i.BelongScene == TerritoryMessage.Enum_Scene.None);
            int nownum = 0;
            int maxNum = 0;
            if (knightsHal != null)
            {
                maxNum = knightsHal.EmptyBeds;
            }
            if (list != null)
            {
                nownum = list.Count;
            }

            GameState.Instance.mTownCenterInfo.Knights = new Vector2(nownum, maxNum);

            var castleBuildings =
                GameData.GameLogic.CurrentTerritory.FindAllBuilding(
                    i => i.Scene == TerritoryMessage.Enum_Scene.Castle && i.Owner == mUnion.mData.Owner);
            if (castleBuildings != null)
            {
                int buildingNum = castleBuildings.Count;
                // The castle building limit is indexed by union level; e.g. a level 3 union with 5
                // castle buildings shows (5, mCastleSceneGridNumber[3]).
                int limitNum = GameData.Instance.mCastleSceneGridNumber[mUnion.mData.Level];
                GameState.Instance.mTownCenterInfo.Buildings = new Vector2(buildingNum, limitNum);
            }

            //军营与工职业建筑信息
            var myMiliatary = GameData.GameLogic.CurrentTerritory.MilitaryList.Find(i => i.Owner == mUnion.mData.Owner);
            // The barracks, archery range and stable figures are left unchanged when the owner has
            // no military record.
            if (myMiliatary != null)
            {
                GameState.Instance.mTownCenterInfo.Barracks = new Vector2(myMiliatary.SwordsmenUsedBedNumber, myMiliatary.SwordsmenBedNumber);
                GameState.Instance.mTownCenterInfo.Archeyranges = new Vector2(myMiliatary.ArchersUsedBedNumber, myMiliatary.ArchersBedNumber);
                GameState.Instance.mTownCenterInfo.Stables = new Vector2(myMiliatary.CavalryUsedBedNumber, myMiliatary.CavalryBedNumber);
            }
            //采集者信息
            GameState.Instance.mTownCenterInfo.HarvesterLimit = new Vector2(GameData.GameLogic.CurrentTerritory.GetCurrentHarvesterNumber(), GameData.GameLogic.CurrentTerritory.GetMaxHarvesterNumber());
        }
        else
        {
            // A non-province town center only registers itself with the regular window and opens
            // it.
            GameState.Instance.mTownCenter.RegisterSelf(this);
            GameState.Instance.mTownCenter.ShowDialogWindow();
        }
    }
}
