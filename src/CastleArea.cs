/*
 * Builds and tears down the castle view on top of GameArea. PreInit creates the GroundManager if
 * there is none and sets the area height. The base Init calls PreInit before anything else, and
 * this class's Init then hides the other terrains, loads or reactivates the shared TerrainCastle
 * object, gathers the buildings of the current scene and aims the camera at the town center.
 * DeInit reverses this; in small-memory mode it also drops the ground manager and destroys the
 * castle terrain.
 */
using UnityEngine;
using System.Collections.Generic;

public class CastleArea : GameArea {
	
	public GroundManager grd_mgr;
	public GameObject[] groundlist;

	public CastleArea() {
	}
	
	public override void DeInit () {
		
		base.DeInit ();
		
		grd_mgr.DeInit();
		if (AOCSettings.Singleton.IsSmallMemoryMode)
		{
			grd_mgr = null;
			
			// FortressArea also uses TerrainCastle, so the terrain is kept when the current area
			// enum is Fortress.
			if (GameState.Instance.mCurGameAreaEnum != InGameArea.Fortress)
			{
				GameObject.Destroy(GameState.Instance.TerrainCastle);
				GameState.Instance.TerrainCastle = null;
			}
		}
	}

	public override void PreInit (){
		
		if (grd_mgr == null)
		{
			// Created in PreInit rather than the constructor so that a manager nulled by a
			// small-memory DeInit is rebuilt on the next entry.
			grd_mgr = new GroundManager();
		}
		
		currentGameAreaHeight = 4.9f;
		
		base.PreInit ();
	}
	
	public override void Init ()
	{
		// The base Init runs PreInit first, so grd_mgr already exists when it is used below.
		base.Init ();
		
		GameState.Instance.mFogOfWar.SetActiveRecursively( false );
		if( null != GameState.Instance.TerrainProvince )
			GameState.Instance.TerrainProvince.SetActiveRecursively(false);
		
		if( null != GameState.Instance.TerrainWorld )
			GameState.Instance.TerrainWorld.SetActiveRecursively(false);
		
		// The terrain object is instantiated once and then only toggled active, unless a
		// small-memory DeInit destroyed it.
		if( null == GameState.Instance.TerrainCastle ) {
			GameObject obj = GameData.GetTerrainResources( "TerrainCastle" );
			GameState.Instance.TerrainCastle = (GameObject)GameObject.Instantiate( obj );
		}
		else {
			GameState.Instance.TerrainCastle.SetActiveRecursively( true );
		}
		
		grd_mgr.Init();
		
		AOCApplication.Singleton.ChangeMusic (2);
		
		NewBuildingMgr.Mgr.ResetCastleLevel();
		
		
		/// 获取当前场景中的所有建筑
		List<BuildingUnion> buildings = new List<BuildingUnion>();
		BuildingUnion townCenter = null;
		
		foreach( KeyValuePair<int, BuildingUnion> kvp in GameData.GameLogic.CurrentTerritory.mBuildingMap ) {
			if( GameData.GameLogic.CurrentScene == kvp.Value.mData.Scene ) {
				buildings.Add( kvp.Value );
				// If the scene holds more than one town center, the last one visited in the map
				// wins.
				if( kvp.Value.mData.Type == BuildingType.TownCenter ) {
					townCenter = kvp.Value;
				}
			}
			else {	/// 回到内城时,需要释放外城的建筑floor,避免原有floor残留
				kvp.Value.mSurface = null;
			}
		}		
		
		NewBuildingMgr.mBuildingLocalScale = 0.8f;
		NewBuildingMgr.mMouseIconScale = 0.8f;
		
		// Clearing the cached list before RefreshBuildings keeps buildings from the previous area
		// out of the view.
		GameState.Instance.ViewManager.m_buildingList = null;
		ViewAreaManager.RefreshBuildings( buildings );
		
		GameState.Instance.mCameraController.SetControllerParameter( 5, new Rect(250, 300, 300, 300), 350, 150, 32, 60 );
		
		this.mCameraDir = new Vector3( 0.4f, -0.73f, 0.86f );
		
		if( null != townCenter && null != townCenter.mSurface ) {
			// The camera sits 150 units back along its view direction from the town center. For a
			// surface center of (100, 5, 100) it lands at (40, 114.5, -29), looking along (0.4,
			// -0.73, 0.86).
			GameState.Instance.mCameraController.SetPosDir( townCenter.mSurface.GetCenterPos() - 150*this.mCameraDir, this.mCameraDir );
		}
		
		this.addComponent();
		
		QuestManager.Singleton.AddTask_Visit(2);
		
		GameData.GameLogic.RequestExecuteMessage();
		
		GameState.Instance.mUIHideController.hideFortressUI = true;
	}
	
	private void addComponent() {
		// The check keeps repeated entries into the castle from stacking several FriendRequest
		// components on the global object.
		if( null == GameData.GlobalObject.GetComponent<FriendRequest>() ) {
			GameData.GlobalObject.AddComponent<FriendRequest>();
		}
	}
}
