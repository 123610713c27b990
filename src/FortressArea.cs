/*
 * Builds and tears down the fortress view. It follows the same pattern as the castle area and
 * reuses the same TerrainCastle object, but uses a FortressGroundManager. Here PreInit, which the
 * base Init calls first, also hides fog and the other terrains and loads the castle terrain. Init
 * then gathers the buildings of the current scene and uses the knights hall to set the fortress
 * level and camera. It finally hands each queued military product to the building manager. DeInit
 * destroys the shared terrain in small-memory mode unless the area enum is Castle.
 */
using UnityEngine;
using System.Collections.Generic;

public class FortressArea : GameArea
{
	
	public FortressGroundManager grd_mgr;
	
	public FortressArea ()
	{
	
	}
	
	public override void DeInit ()
	{
		
		base.DeInit ();
		
		grd_mgr.DeInit ();
		
		if (AOCSettings.Singleton.IsSmallMemoryMode)
		{
			grd_mgr = null;
			
			if (GameState.Instance.mCurGameAreaEnum != InGameArea.Castle)
			{
				GameObject.Destroy(GameState.Instance.TerrainCastle);
				GameState.Instance.TerrainCastle = null;
			}
		}
	}
	
	public override void PreInit ()
	{
		
		if (grd_mgr == null)
		{
			grd_mgr = new FortressGroundManager ();
		}
		
		currentGameAreaHeight = 4.9f;
	 
		base.PreInit ();
		
		GameState.Instance.mFogOfWar.SetActiveRecursively (false);
		
		if (null != GameState.Instance.TerrainProvince)
		{
			GameState.Instance.TerrainProvince.SetActiveRecursively (false);
		}
		
		if (null != GameState.Instance.TerrainWorld)
		{
			GameState.Instance.TerrainWorld.SetActiveRecursively (false);
		}
		
		if (null == GameState.Instance.TerrainCastle)
		{
			GameObject obj = GameData.GetTerrainResources ("TerrainCastle");
			GameState.Instance.TerrainCastle = (GameObject)GameObject.Instantiate (obj);
			// The reference to the source asset is dropped before UnloadUnusedAssets so that the
			// loaded resource no longer counts as used once the instance exists.
			obj = null;
			Resources.UnloadUnusedAssets();
		}
		else
		{
			GameState.Instance.TerrainCastle.SetActiveRecursively (true);
		}
	}
	
	public override void Init ()
	{
		base.Init ();
		
		// PreInit has already run inside base.Init, so grd_mgr is never null here on a normal
		// entry.
		grd_mgr.Init ();
		
		/// 获取当前场景中的所有建筑
		List<BuildingUnion> buildings = new List<BuildingUnion>();
		BuildingUnion Building = null;
		
		foreach( KeyValuePair<int, BuildingUnion> kvp in GameData.GameLogic.CurrentTerritory.mBuildingMap ) {
			if( GameData.GameLogic.CurrentScene == kvp.Value.mData.Scene ) {
				buildings.Add( kvp.Value );
				// The last FortressKnightsHall found in the current scene is used for the level
				// reset and camera target.
				if( kvp.Value.mData.Type == BuildingType.FortressKnightsHall ) {
					Building = kvp.Value;
				}
			}
			else {	/// 回到内城时,需要释放外城的建筑floor,避免原有floor残留
				kvp.Value.mSurface = null;
			}
		}
		
		NewBuildingMgr.mBuildingLocalScale = 0.8f;
		NewBuildingMgr.mMouseIconScale = 0.8f;
		
		GameState.Instance.ViewManager.m_buildingList = null;
		
		ViewAreaManager.RefreshBuildings (buildings);
		
		if (null != Building)
		{
			// Runs only when a knights hall exists in this scene.
			NewBuildingMgr.Mgr.ResetFortressLevel();
		}
		
		GameState.Instance.mCameraController.SetControllerParameter (5, new Rect (250, 300, 300, 300), 350, 150, 32, 60);
		if (null != Building && null != Building.mSurface){
			this.mCameraDir = new Vector3( 0.4f, -0.73f, 0.86f );
			// The camera is placed 150 units back along (0.4, -0.73, 0.86) from the hall's surface
			// center, the same framing the castle uses for its town center.
			GameState.Instance.mCameraController.SetPosDir (Building.mSurface.GetCenterPos ()-150*this.mCameraDir, this.mCameraDir);
		}
		else{
			GameState.Instance.mCameraController.SetControllerParameter (5, new Rect (250, 300, 300, 300), 350, 150, 32, 60);
			// With no hall or no surface, the camera falls back to a fixed position (100, 100,
			// 100) with a flatter direction of (0.5, -0.5, 1).
			this.mCameraDir = new Vector3 (0.5f, -0.5f, 1);
			GameState.Instance.mCameraController.SetPosDir (new Vector3 (100, 100, 100), this.mCameraDir);
			
		}

		List<Data_MilitaryProduct> productlist = GameData.GameLogic.CurrentTerritory.MilitaryProductionList;
		foreach(Data_MilitaryProduct product in productlist)
		{
			// This runs after RefreshBuildings, so the products are applied to buildings that are
			// already in the view.
			NewBuildingMgr.Mgr.SetMilitaryProduct(product);
		}
	}
}
