/*
 * Manages the fortress ground mesh and the build-slot icons drawn on free or blocked grid cells.
 * SetGroundLevel swaps the terrain prefab, and SetGroundPlane rebuilds one icon per configured
 * grid cell according to the building manager's occupancy check. Both methods cache their last
 * argument and do nothing when it repeats. Init reactivates whatever exists and clears the ground
 * cache. DeInit hides the objects, or destroys them when small-memory mode is on.
 */
using UnityEngine;
using System.Collections.Generic;

public class FortressGroundManager {
	
	public GameObject ground_cur;
	
	public int ground_grade = -1;
	public int castle_level = -1;
	private GameObject sceneObj;
	
	private List<GridInfo> gridinfoListOfCastle = new List<GridInfo>();
	
	private string BuildTerrainPlaneName = string.Empty;
	private string BuildNoTerrainPlaneName = string.Empty;
	private List<GameObject> gridIconList = new List<GameObject>();
	
	public FortressGroundManager() {
	}
	
	public void Init() 
	{
		// Resetting the cache forces the next SetGroundLevel call to rebuild the ground, even at
		// the same grade.
		ground_grade = -1;
		
		if( null != ground_cur ) {
			ground_cur.SetActiveRecursively( true );
		}
		
		foreach(GameObject gridIcon in gridIconList)
		{
			gridIcon.SetActiveRecursively( true );
		}
	}
	
	public void DeInit()
	{
		
		if( null != ground_cur ) {
			if (AOCSettings.Singleton.IsSmallMemoryMode)
			{
				GameObject.Destroy(ground_cur);
				ground_cur = null;
			}
			else
			{
				// Outside small-memory mode the objects are only hidden so that Init can show them
				// again without reloading.
				ground_cur.SetActiveRecursively( false );
			}
		}
		
		foreach(GameObject gridIcon in gridIconList)
		{
			if (AOCSettings.Singleton.IsSmallMemoryMode)
			{
				GameObject.Destroy(gridIcon);
			}
			else
			{
				gridIcon.SetActiveRecursively( false );
			}
		}
		if (AOCSettings.Singleton.IsSmallMemoryMode)
		{
			gridIconList.Clear();
		}
	}
	
	
	/// <summary>
	/// 根据军营建筑等级更改地面
	/// </summary>
	/// <param name='grade'>
	/// 等级grade[1,10]相应地面[0,9]
	/// </param>
	public void SetGroundLevel(int grade) 
	{
		// Only 0 to 9 is accepted. Grade 3, for example, loads "Grd_PVP_4".
		if( grade < 0 || grade > 9 ) {
			Debug.Log( "out of grade range !" );
			return;
		}
		
		if( this.ground_grade == grade ) {
			return;
		}
		
		this.ground_grade = grade;
		// 动态创建出多变地形
		Vector3 ground_pos = new Vector3( 130, 0, 137 );
		// The bool cast uses Unity's object test, so a ground that was already destroyed is not
		// destroyed again.
		if( (bool)ground_cur ) {
			GameObject.Destroy( ground_cur );
		}
		
		string obj_name = "Grd_PVP_" + (grade+1);
		ground_cur = DynamicTerrain.CreateObj( obj_name, ModelType.Terrain );
		ground_cur.transform.position = ground_pos;
	}
	
	public void SetGroundPlanePosition(int x, int z, GameObject sceneObjPlane)
	{
		Vector3 pos = FACESELECT.GetUnGridedLocation (new Vector3 (x, 0, z));
		// Shifts the cell's corner by half a grid width on x and z, centering the plane on the
		// cell, and raises it to height 4.8.
		pos = pos + new Vector3 (0.5f * FACESELECT.grdwid, 4.8f, 0.5f * FACESELECT.grdwid);
		sceneObjPlane.transform.position = pos;
	}
	
	/// <summary>
	/// 设置城堡等级对应的建筑地面（地基）
	/// </summary>
	/// <param name="CastleLevel">Castle level.</param>
	public void SetGroundPlane(int CastleLevel)
	{
		// Unlike ground_grade, castle_level is not reset by Init.
		if (this.castle_level == CastleLevel) {
			return;
		}
	
		this.castle_level = CastleLevel;
		
		// Takes the grid list of the current scene config, replacing the previous list.
		gridinfoListOfCastle = Global_Func.mCurSceneConfig.mGridinfoList;
		
		foreach(GameObject gridIcon in gridIconList)
		{
			GameObject.Destroy(gridIcon);
		}
		
		gridIconList.Clear();
		
		foreach(GridInfo gridinfo in gridinfoListOfCastle)
		{
			//检查预选取的地块是否合建筑物所在的地块重合，这样才能显示icon
			int valid = NewBuildingMgr.Mgr.CheckGridPlaneValid(0, new Vector2(gridinfo.posinfo.posx, gridinfo.posinfo.posz), false);
			//0; 格子已经被占用;  1; 被选中的建筑物 ;   2; 没有选择 ;  -3; 格子没有被占用，场景不可用状态 ; -2; 首都 ; -1; 非法状态 ; 7; 不被占用的格子 ;	
			switch(valid)
			{
			case 7:			//不被占用状态显示绿色背景格子
				// The D3 format pads the level to three digits, so level 5 gives
				// "Space_Build_Castle_005".
				BuildTerrainPlaneName = "Space_Build_Castle_" + CastleLevel.ToString("D3");
				GameObject prefabObj = GameData.GetPrefabByName( BuildTerrainPlaneName );
				
				sceneObj = GameObject.Instantiate( prefabObj ) as GameObject ;
				SetGroundPlanePosition(gridinfo.posinfo.posx, gridinfo.posinfo.posz, sceneObj);
				gridIconList.Add(sceneObj);
				break;
			case -3:		//不可用状态显示红色背景格子
				// Blocked cells use the same name with a "_no" suffix. Any other check result gets
				// no icon.
				BuildNoTerrainPlaneName = "Space_Build_Castle_" + CastleLevel.ToString("D3") + "_no";
				GameObject prefabObjNo = GameData.GetPrefabByName( BuildNoTerrainPlaneName );
				
				sceneObj = GameObject.Instantiate( prefabObjNo ) as GameObject ;
				SetGroundPlanePosition(gridinfo.posinfo.posx, gridinfo.posinfo.posz, sceneObj);
				gridIconList.Add(sceneObj);
				break;
			}
		}
	}	

}
