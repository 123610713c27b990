/*
 * Sets up and runs the world-map game area. PreInit loads PVP config, shows the fog of war, hides
 * the province and castle terrain and creates or reactivates the world terrain; Init then builds
 * the scene once through LoadScene, places buildings and the camera with InitBuild, loads fog data
 * around the chosen town center, runs the territory's queued init actions and may start the
 * first-join dialog chain. DeInit hides fortress UI and in small-memory mode destroys the terrain,
 * so the next PreInit instantiates it again and LoadScene rebuilds. Every frame Update ticks the
 * troop manager, and OnGUI refreshes the view once after each InitBuild.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class WorldArea:GameArea
{
	/// <summary>
	/// Guards LoadScene; reset to false whenever PreInit instantiates a new terrain, so the new
	/// terrain gets its grid, plane and objects.
	/// </summary>
	private bool					mBLoaded = false;
	public BuildingUnion			mTownCenter = null;
    public int                  sceneType;
	public ShowGrid				showGrid = null;
	public List<SceneObject>	 objcetList = new List<SceneObject>();
	public List<Data_BuildingType>	buildList = new List<Data_BuildingType>();
	public List<TerrainTypeCanBuild>	terrainTypeList = new List<TerrainTypeCanBuild>();
	public GameObject				defaultParent;

    public TroopTrackManager m_troopManager = new TroopTrackManager();
    /// <summary>
    /// Set by InitBuild and cleared by the next OnGUI, which refreshes the view once.
    /// </summary>
    private bool m_isFirstUpdate = true;
    public TroopTrackManager TroopManager
    {
        get { return m_troopManager; }
    }

	public WorldArea()
	{
		mFogOfWarRevealer = new FogofWarRevealer();
	}
	//------------------------------------------------------------------------------------------
	public override void PreInit()
	{
        GameData.Instance.LoadPVPConfigFilesInAssets();
        currentGameAreaHeight = -0.3f;

		base.PreInit ();

        TroopManager.Init();
		// Fog of war is shown and the other two terrains hidden, since only the world terrain
		// belongs to this area.
		GameState.Instance.mFogOfWar.SetActiveRecursively(true);

		if(GameState.Instance.TerrainProvince != null)
		{
			GameState.Instance.TerrainProvince.SetActiveRecursively(false);
		}

		if(GameState.Instance.TerrainCastle != null)
		{
			GameState.Instance.TerrainCastle.SetActiveRecursively(false);
		}

		if(GameState.Instance.TerrainWorld == null)
		{
			// A new terrain is created only when none exists; otherwise the one kept from an
			// earlier visit is reactivated and mBLoaded keeps its value.
			GameObject t_prefab = GameData.GetTerrainResources("TerrainWorld");
            GameState.Instance.TerrainWorld = (GameObject)UnityEngine.Object.Instantiate(t_prefab);
			mBLoaded = false;
		}
		else
		{
			GameState.Instance.TerrainWorld.SetActiveRecursively(true);
		}
    }
    public override void DeInit()
    {
		base.DeInit ();
		GameState.Instance.mFortressList.HideWindow();
		GameState.Instance.mUIHideController.hideFortressUI = true;
		
		// Outside small-memory mode the terrain object is kept and the next PreInit only
		// reactivates it.
		if(AOCSettings.Singleton.IsSmallMemoryMode)
		{
			UnityEngine.Object.Destroy(GameState.Instance.TerrainWorld);
			GameState.Instance.TerrainWorld = null;
		}
    }

    public override void Init()
    {
		base.Init ();

		// Scene setup runs before InitBuild, which hands the buildings to the same ViewManager
		// that LoadScene gives the ShowGrid to.
		LoadScene ();
        InitBuild();
        AOCApplication.Singleton.ChangeMusic(1);
		
		GameData.GameLogic.mBattleContorl.ResumeTroop();
		GameData.GameLogic.updatePlayerUI();
        // Must follow InitBuild, which chooses mTownCenter; it can still be null if the player
        // owns no fortress.
        mFogOfWarRevealer.LoadFogData(mTownCenter, 1);
        CheckFirstJoinWorldArea();
        // Each queued action runs with its own user state, and the list is then cleared so none
        // runs again on a later Init.
        foreach (var action in GameData.GameLogic.CurrentTerritory.InitTerritoryActions)
        {
            action.Action.Invoke(action.UserState);
        }
        GameData.GameLogic.CurrentTerritory.InitTerritoryActions.Clear();
		// PVP territories also ask their session for rank victory data.
		if (GameData.GameLogic.CurrentTerritory.IsPVP)
        {
            GameData.GameLogic.CurrentTerritory.Session.RequestRPC_C2GS_GetRankVictory();
        }
    }
	
	public void LoadScene()
	{
		//terrain
		if( mBLoaded == true )
			return;

		// Needs TerrainWorld to exist, which PreInit ensures.
		showGrid = GameState.Instance.TerrainWorld.GetComponent<ShowGrid>();
        GameState.Instance.ViewManager.showGrid = showGrid;

        CurrentDynamicTerrain = new DynamicTerrain(4);

		LoadSceneConfig ();

        LoadTerrainType();

		// Both lists are taken by reference from GameData, not copied.
		buildList = GameData.Instance.mBuildingTypeInfoList;
		objcetList = GameData.Instance.objcetList;
        InitTerrainPlane();
		GameState.Instance.mCurGameArea.mTerrainGrid.InitMapSet();
		InitViewObjects ();

		mBLoaded = true;
	}
	
    
	private void LoadSceneConfig()
	{
		MapConfig temp = Global_Func.mEditMapConfig;
		temp = Global_Func.GetMapConfig();
		// Copies the map origin, the grid counts and the cell size from the map config into
		// ShowGrid.
		showGrid.mapStartX = temp.startX;
		showGrid.mapStartZ = temp.startZ;
		showGrid.mapWidth = temp.mapWidthCount;
		showGrid.mapHeight = temp.mapHeightCount;
		showGrid.mapGridSize = temp.grdwid;
		temp = null;
	}

	private void InitViewObjects()
	{
		Debug.Log("objcetList.Count = "  + objcetList.Count);
		for(int i=0;i<objcetList.Count;i++)
		{
            // Registers every scene object with the dynamic terrain by ID, type, name, parent name
            // and rotation.
            CurrentDynamicTerrain.InitObject(objcetList[i].id, objcetList[i].type, objcetList[i].name, objcetList[i].parentName, objcetList[i].rotate);
		}
	}

    /// <summary>
    /// Builds one entry per terrain type listing the building types allowed on it. Example: two
    /// rows in mTerrainTypeForBuilding with TerrainType 3 put both building types in the
    /// canBuildList of terrain 3. mDTerrainType is read at the same index as mTerrainType.
    /// </summary>
    private void LoadTerrainType()
    {
        for (int i = 0; i < GameData.Instance.mTerrainType.Count; ++i)
        {
            TerrainTypeCanBuild info = new TerrainTypeCanBuild();
            info.terrainTypeID = GameData.Instance.mTerrainType[i].ID;
            info.terrainTypeName = GameData.Instance.mTerrainType[i].Name;
            info.terrainTypeColor = GameData.Instance.mDTerrainType[i].color;
            for (int j = 0; j < GameData.Instance.mTerrainTypeForBuilding.Count; ++j)
            {
                if (GameData.Instance.mTerrainType[i].ID == GameData.Instance.mTerrainTypeForBuilding[j].TerrainType)
                {
                    info.canBuildList.Add((int)GameData.Instance.mTerrainTypeForBuilding[j].BuildingType);
                }
            }
            terrainTypeList.Add(info);
        }
    }
    private void InitTerrainPlane()
    {
        // The prefab name depends on sceneType: sceneType 2 loads "PVP_2_TerrainPlane". The
        // instance is turned 270 degrees about Y.
        GameObject prefab = GameData.GetTerrainResources("PVP_" + sceneType + "_TerrainPlane");
        GameObject go = UnityEngine.Object.Instantiate(prefab, Vector3.zero,
            Quaternion.Euler(new Vector3(0f, 270f, 0f))) as GameObject;
        GameObject ter = GameObject.FindWithTag("TerrainPlane");
        // Parented under the world terrain, so it is destroyed along with it in small-memory mode.
        go.transform.parent = GameState.Instance.TerrainWorld.transform;
        // Removes the instance's Ground_piece child if the prefab has one.
        Transform oldTerrainPlane = go.transform.FindChild("Ground_piece");
        if (null != oldTerrainPlane)
        {
            UnityEngine.Object.Destroy(oldTerrainPlane.gameObject);
        }
    }
    public void InitBuild()
    {
        BuildingUnion TownBuild = null;
		
		NewBuildingMgr.Mgr.ShowAllFrocessTips = false;
		
		List<BuildingUnion> buildingUnions = new List<BuildingUnion>();
        mTownCenter = null;
        // Among the player's own fortresses the first one seen becomes the town center, but each
        // idle one takes over, so the last idle fortress in dictionary order wins. Example: A
        // building, B idle, C idle gives C.
        foreach (KeyValuePair<int, BuildingUnion> bm in GameData.GameLogic.CurrentTerritory.mBuildingMap)
        {
            Data_Building b = bm.Value.mData;
            if (b.Type == BuildingType.Fortress && b.Owner == GameData.GameLogic.mUser.mPlayer)
            {
                if(mTownCenter == null)
                {
                    mTownCenter = bm.Value;
                }

                if(b.Status == BuildingState.Idel)
                {
                    mTownCenter = bm.Value;
                }

                buildingUnions.Add(bm.Value);
            }
			else if( b.Scene == TerritoryMessage.Enum_Scene.World )
			{
				if(b.Type == BuildingType.Fortress && b.Owner == 0)
				{
					continue;
				}

				buildingUnions.Add(bm.Value);
                if (mTownCenter == null && TownBuild == null && b.Owner == GameData.GameLogic.mUser.mPlayer)
                {
                    TownBuild = bm.Value;
                }
			}
            
			// Military production is registered for every building that reaches this point;
			// ownerless fortresses skipped by continue get none.
			List<Data_MilitaryType> all = GameData.Instance.FindAllMilitaryTypeByBuildingType(b.Type);
			for(int i = 0; i < all.Count; i++)
			{
				Data_MilitaryType type = all[i];
				Data_MilitaryProduct p = GameData.GameLogic.CurrentTerritory.AddMilitaryProduction( b.ID, type.ID);
				NewBuildingMgr.Mgr.SetMilitaryProduct(p);
			}
        }
        
		NewBuildingMgr.mBuildingLocalScale = 1.0f;
		NewBuildingMgr.mMouseIconScale = 0.8f;

        // The view starts at grid cell (1,1) unless a town center exists.
        POSINFO temp_pos = Global_Func.GetGridInfoByPos(1, 1).posinfo;
        if (mTownCenter != null)
        {
			temp_pos = Global_Func.GetGridPosition( mTownCenter.mData.Position, false );
			// The loading screen ends only when a town center exists; otherwise it is shown and
			// stays up.
			GameData.Loading.EndLoad();
        }
        else
        {
			GameData.Loading.StartLoad("Please be patient while loading...");
        }

        GameState.Instance.ViewManager.m_buildingList = buildingUnions;
        GameState.Instance.ViewManager.InitFortress();
        GameState.Instance.ViewManager.InitViewArea(temp_pos.posx, temp_pos.posz);
        GameState.Instance.ViewManager.RefreshBuildings();
        m_isFirstUpdate = true;
        Vector3 t_camera_dest_pos = Vector3.zero;
        // Camera target order: a stored non-zero destination, then the town center's surface, then
        // TownBuild's surface, else (1000, 10, 1000).
        if(Vector3.zero!=GameState.Instance.mWorldAreaCameraDestPosition)
        {
            t_camera_dest_pos = GameState.Instance.mWorldAreaCameraDestPosition;
        }
        else
        {
            if (mTownCenter!=null && mTownCenter.mSurface!=null)
            {
                t_camera_dest_pos = mTownCenter.mSurface.GetCenterPos();
            }
            else if (TownBuild!=null && TownBuild.mSurface!=null)
            {
                t_camera_dest_pos = TownBuild.mSurface.GetCenterPos();
            }
            else
            {
                t_camera_dest_pos = new Vector3(1000, 10, 1000);
            }
        }

        GameState.Instance.mCameraController.SetControllerParameter(5, new Rect(10, 10, 1980, 1980), 250f, 80f, 38f, 60f);
        mCameraDir = new Vector3(0.4f, -0.73f, 0.86f);
        // The camera sits 200 units back along the view direction: for the target (1000, 10, 1000)
        // that is (920, 156, 828), looking along mCameraDir.
        GameState.Instance.mCameraController.SetPosDir(t_camera_dest_pos - 200.0f * mCameraDir, mCameraDir);
    }

	/// <summary>
	/// First step of the first-join dialog chain; each OK handler opens the next message box.
	/// </summary>
	void ShowFirstMessageBoxOK1(object context)
	{
		GameState.Instance.mUIHideController.SetDialogMode(true);
		UI_MessageBox2.ShowWindow(GameData.Language["UI_FirstJoinConquest_Title"],
			GameData.Language["UI_FirstJoinConquest_Content2"],ShowFirstMessageBoxOK2, false);
	}
	
	void ShowFirstMessageBoxOK2(object context)
	{
		GameState.Instance.mUIHideController.SetDialogMode(true);
		UI_MessageBox2.ShowWindow(GameData.Language["UI_FirstJoinConquest_Title"],
			GameData.Language["UI_FirstJoinConquest_Content3"],ShowFirstMessageBoxOK3, false);
	}
	
	/// <summary>
	/// Last step: sets the protagonist state to 2 locally, sends it to the server and leaves dialog
	/// mode, so the chain does not start again.
	/// </summary>
	void ShowFirstMessageBoxOK3(object context)
	{
		GameData.GameLogic.CurrentTerritory.mProtagonist.mData.State = 2;
		GameData.GameLogic.CurrentTerritory.Session.UpdatePlayerStatus(2);
		GameState.Instance.mUIHideController.SetDialogMode(false);
	}

	void CheckFirstJoinWorldArea()
	{
		// The chain starts only while the protagonist state is 1.
		if(GameData.GameLogic.CurrentTerritory.mProtagonist.mData.State == 1)
		{
			GameState.Instance.mUIHideController.SetDialogMode(true);
			UI_MessageBox2.ShowWindow(GameData.Language["UI_FirstJoinConquest_Title"],
				GameData.Language["UI_FirstJoinConquest_Content1"],ShowFirstMessageBoxOK1, false);
		}
	}
	
    public override void OnGUI()
    {
        base.OnGUI();
        CheckFingerPosition();
        // The first OnGUI after InitBuild tells the ViewManager the view position changed, once.
        if (m_isFirstUpdate)
        {
            GameState.Instance.ViewManager.OnViewPositionChanged();
            m_isFirstUpdate = false;
        }
    }
    public override void Update()
    {
        base.Update();
        // Troop tracks are ticked after the base area's update.
        TroopManager.CallUpdate();
    }
}
