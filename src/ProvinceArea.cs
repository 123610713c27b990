/*
 * A province game area that swaps the castle and world terrain for province terrain in PreInit,
 * then in Init builds the building list for the current scene and sets up the view, camera,
 * troops, fog of war, quests and an effect object. Each town center in the territory is shown as a
 * cloned building retyped for the province and placed at a fixed position, with its original's
 * surface cleared. DeInit destroys the terrain and effect object in small-memory mode; otherwise
 * it only deactivates the effect object so the next Init can reuse it. Update and OnGUI forward to
 * the troop manager and the finger check.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

public class ProvinceArea : GameArea
{
    public BuildingUnion mTownCenter;
    /// <summary>
    /// Created by LoadNPCObject; kept between visits outside small-memory mode and reactivated in
    /// Init.
    /// </summary>
    GameObject m_npcObject = null;
    public TroopTrackManager m_troopManager = new TroopTrackManager();
    public TroopTrackManager TroopManager { get { return m_troopManager; } }
    
    public ProvinceArea()
    {
        mFogOfWarRevealer = new FogofWarRevealer();
    }
    
    public override void DeInit()
    {
        base.DeInit();
        // Small-memory mode frees the terrain and effect object, so PreInit and Init must create
        // them again on the next visit.
        if(AOCSettings.Singleton.IsSmallMemoryMode)
        {
            GameObject.Destroy(GameState.Instance.TerrainProvince);
            GameState.Instance.TerrainProvince = null;
            if(null != m_npcObject)
            {
                GameObject.Destroy(m_npcObject);
                m_npcObject = null;
            }
        }
        else if(null != m_npcObject)
        {
            m_npcObject.SetActiveRecursively(false);
        }
    }
    
    public override void PreInit()
    {
        // Add for remove shadow problem ---------
        currentGameAreaHeight = -0.0f;
        base.PreInit();
        TroopManager.Init();
        if(GameState.Instance.TerrainCastle != null)
        {
            GameState.Instance.TerrainCastle.SetActiveRecursively(false);
        }
        if(GameState.Instance.TerrainWorld != null)
        {
            GameState.Instance.TerrainWorld.SetActiveRecursively(false);
        }
        GameState.Instance.mFogOfWar.SetActiveRecursively(true);

        // The province terrain is created from its prefab only on first use and afterwards
        // reactivated.
        if (GameState.Instance.TerrainProvince == null)
        {
            GameObject terrenPrefab = GameData.GetTerrainResources("TerrainProvince");
            GameState.Instance.TerrainProvince = (GameObject)GameObject.Instantiate(terrenPrefab);
        }
        else
        {
            GameState.Instance.TerrainProvince.SetActiveRecursively(true);
        }
		// The "T_source" child is hidden whenever it exists.
		Transform selectPoint = UIToolkits.FindChild(GameState.Instance.TerrainProvince.transform, "T_source");
		if (selectPoint != null)
            selectPoint.gameObject.SetActiveRecursively(false);
    }
    
    public override void Init()
    {
        base.Init();
        AOCApplication.Singleton.ChangeMusic(3);
        List<BuildingUnion> blist = new List<BuildingUnion>();
        mTownCenter = null;
        // A TownCenter entry is replaced by a clone retyped TownCenter_pro at position 630 in the
        // current scene, and the original's surface is cleared. Buildings of other scenes lose
        // their surface and are left out of the list.
        foreach (KeyValuePair<int, BuildingUnion> pkv in GameData.GameLogic.CurrentTerritory.mBuildingMap)
        {
            if (pkv.Value.mData.Type == BuildingType.TownCenter)
            {
                Data_Building m = GameData.Instance.CloneBuilding(pkv.Value.mData);
                mTownCenter = new BuildingUnion(m);
                mTownCenter.mData.Type = BuildingType.TownCenter_pro;
                mTownCenter.mData.Position = 630;
                mTownCenter.mData.Scene = GameData.GameLogic.CurrentScene;
                pkv.Value.SetSurface(null);
                blist.Add(mTownCenter);
            }
            else if (GameData.GameLogic.CurrentScene == pkv.Value.mData.Scene)
            {
                blist.Add(pkv.Value);
            }
            else
            {
				pkv.Value.mSurface = null;
            }
        }
        // Grid (1,1) is the default view origin. If a town center was found, its grid position is
        // used and the loading screen ends; otherwise a loading message is started.
        POSINFO oPos = Global_Func.GetGridInfoByPos(1, 1).posinfo;
        if (mTownCenter != null)
        {
            oPos = Global_Func.GetGridPosition( mTownCenter.mData.Position, false);
            GameData.Loading.EndLoad();
        }
        else
        {
            GameData.Loading.StartLoad("Please be patient while loading...");
        }

        NewBuildingMgr.mBuildingLocalScale = 1.0f;
        NewBuildingMgr.mMouseIconScale = 0.8f;
        GameState.Instance.ViewManager.showGrid = GameState.Instance.TerrainProvince.GetComponent<ShowGrid>();
        GameState.Instance.ViewManager.m_buildingList = blist;
        GameState.Instance.ViewManager.InitFortress();
        GameState.Instance.ViewManager.InitViewArea(oPos.posx, oPos.posz);
		GameState.Instance.ViewManager.RefreshBuildings();
        GameState.Instance.mCameraController.SetControllerParameter(5, new Rect(25.0f, 25.0f, 40.0f * 16.0f, 40.0f * 16.0f), 80.0f * 3.75f, 80.0f, 38.0f, 60.0f);
        // With a town center surface, the camera sits 200 units back along the fixed direction
        // from the surface center and looks along that direction.
        if (mTownCenter != null && mTownCenter.mSurface != null)
        {
            mCameraDir = new Vector3(0.4f, -0.73f, 0.86f);
            GameState.Instance.mCameraController.SetPosDir(mTownCenter.mSurface.GetCenterPos() - 200.0f * mCameraDir, mCameraDir);
        }
		 
        GameData.GameLogic.mBattleContorl.ResumeTroop();
        // mTownCenter can be null here when the territory has no town center.
        mFogOfWarRevealer.LoadFogData(mTownCenter, 3);
        if (GameData.GameLogic.IsQuestUsable)
        {
            QuestManager.Singleton.AddTask_Visit(3);
        }

        GameData.GameLogic.RequestExecuteMessage();
        UIWindowManager.Singleton.UpdateUIData();
        
        if(null != m_npcObject)
        {
            m_npcObject.SetActiveRecursively(true);
        }
        else LoadNPCObject();
    }
    /// <summary>
    /// Nothing is loaded in small-memory mode. Web players get the "hi" effect prefab, other
    /// platforms the "low" one, and a missing prefab leaves the field null.
    /// </summary>
    void LoadNPCObject()
    {
        if(AOCSettings.Singleton.IsSmallMemoryMode == false)
        {
            string path;
            if (GameData.gamePlatform == RuntimePlatform.WindowsWebPlayer || GameData.gamePlatform == RuntimePlatform.OSXWebPlayer)
                path = "TerrainProvince_effect_hi";
            else
                path = "TerrainProvince_effect_low";
            GameObject terrenPrefab = GameData.GetTerrainResources(path);
            if(null != terrenPrefab)
            {
                m_npcObject = (GameObject)GameObject.Instantiate(terrenPrefab);
            }else
                m_npcObject = null;
        }
    }
    /// <summary>
    /// Takes the level of the first TownCenter found, or 1 if none, onto the clone. mTownCenter and
    /// its surface must already be set by Init. The effect object is then destroyed and loaded
    /// again.
    /// </summary>
    public void RefreshPrivinceLevel()
    {
        int townlevel = 1;
        foreach (KeyValuePair<int, BuildingUnion> pkv in GameData.GameLogic.CurrentTerritory.mBuildingMap)
        {
            if (pkv.Value.mData.Type == BuildingType.TownCenter)
            {
                townlevel = pkv.Value.mData.Level;
                break;
            }
        }
        mTownCenter.mData.Level = townlevel;
        mTownCenter.mSurface.RefreshBuilding();
        if (null != m_npcObject)
        {
            GameObject.Destroy(m_npcObject);
            m_npcObject = null;
        }
        LoadNPCObject();
    }

    public override void Update()
    {
        base.Update();
        TroopManager.CallUpdate();
    }
    
    public override void OnGUI()
    {
        base.OnGUI();
        CheckFingerPosition();
    }
}
