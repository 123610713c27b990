/*
 * Keeps the client-side list of dispatched knight troops and drives them each frame. CreateTroop
 * first drops any entry with the same territory and knight, then builds a new instance and resumes
 * it as a first dispatch. Update advances only the entries whose territory is the current one, and
 * drops an entry once its Update reports it finished. ResumeTroop replays visuals for the current
 * territory after a scene switch, and the remove methods destroy troop objects as they drop
 * entries.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class DispatchKnightControl
{
    /// <summary>
    /// Holds at most one instance per territory and knight pair, because CreateTroop removes any
    /// match before adding.
    /// </summary>
    List<DispatchKnightInstance> mBattleList = new List<DispatchKnightInstance>();

    public DispatchKnightControl(GameData gamedata)
    {
    }

    public void ResumeTroop()
    {
        float currentTime = SafeTime.ServerElapseTime;
        foreach (DispatchKnightInstance instance in this.mBattleList)
        {
            // Only troops of the current territory are replayed; the others stay in the list
            // untouched.
            if (instance.mTerritory == GameData.GameLogic.CurrentTerritory)
            {

                instance.ResumeTroop(currentTime, Enum_TroopState.SwitchingScene);
            }
        }
    }
    /// <summary>
    /// 根据武将id移除外征信息
    /// </summary>
    public void RemoveTroop(Data_Expedition expedition)
    {
        for (int i = 0; i < mBattleList.Count; ++i)
        {
            DispatchKnightInstance instance = mBattleList[i];
            if (instance.TerritoryID == expedition.Territory && instance.KnightID == expedition.Knight)
            {
                // Only the first matching entry is removed and destroyed, then the method returns.
                mBattleList.RemoveAt(i);
                instance.DestroyObject();
                return;
            }
        }
    }

    public void CreateTroop(Data_Expedition expedition)
    {
        if (null != expedition)
        {
            // Clearing a matching entry first means a resent expedition replaces its troop instead
            // of adding a second one.
            RemoveTroop(expedition);

            DispatchKnightInstance instance = new DispatchKnightInstance(expedition);
            instance.ResumeTroop(SafeTime.ServerElapseTime, Enum_TroopState.FirstDispatch);
            mBattleList.Add(instance);
        }
    }

    public void RemoveTerritoryTroop(int nTerritoryID)
    {

        // Removed instances are collected and destroyed after the scan, and the index only
        // advances when nothing was removed at i.
        List<DispatchKnightInstance> removeList = new List<DispatchKnightInstance>();
        int i = 0;
        while (i < mBattleList.Count)
        {
            DispatchKnightInstance instance = mBattleList[i];
            if (instance.TerritoryID == nTerritoryID)
            {
                mBattleList.RemoveAt(i);
                removeList.Add(instance);
            }
            else
            {
                i++;
            }
        }
        foreach (DispatchKnightInstance instance in removeList)
        {
            instance.DestroyObject();
        }
    }

    public void Update()
    {
        float currentTime = SafeTime.ServerElapseTime;
        for (int i = 0; i < mBattleList.Count; ++i)
        {
            // Troops in other territories are paused: their timelines are not advanced until that
            // territory becomes current.
            if (this.mBattleList[i].mTerritory.ID != GameData.GameLogic.CurrentTerritory.ID)
                continue;
            // An instance returns true only after it has released its own visual and removed its
            // expedition, so only the list entry is dropped here; the break ends the pass, so at
            // most one finished troop leaves per frame.
            if (mBattleList[i].Update(currentTime))
            {
                mBattleList.RemoveAt(i);
                break;
            }
        }
    }

    public void RemoveAllTroop()
    {
        // Troop objects are released before the list is cleared, because clearing first would
        // leave nothing to release.
        RemoveAllTroopMesh();
        mBattleList.Clear();
    }
    public void RemoveAllTroopMesh()
    {
        foreach (DispatchKnightInstance instance in mBattleList)
        {
            instance.DestroyObject();
        }
    }
}
