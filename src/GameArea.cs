/*
 * Provides the base life cycle for a playable area, owning a building manager and a terrain grid.
 * Init calls the virtual PreInit first, so a subclass's PreInit always runs before grid, fog and
 * UI setup. It records the current territory last. DeInit clears troop meshes and building
 * upgrades for the territory recorded by the previous Init, then empties the building manager.
 * Refresh is DeInit followed by Init. CheckFingerPosition shows the grid coordinates under the
 * first finger while it is pressed.
 */
using UnityEngine;
using System.Collections.Generic;


public class GameArea 
{
	public FogofWarRevealer mFogOfWarRevealer;
	public NewBuildingMgr mBuildingManager = new NewBuildingMgr();
	public TerrainGrid mTerrainGrid = new TerrainGrid();
	
	public DynamicTerrain CurrentDynamicTerrain
	{ 
		get; 
		protected	set; 
	}
	protected Vector3 mCameraDir = Vector3.zero;
	/// <summary>
	/// Set only at the end of Init, so it is null until the first Init and DeInit skips the upgrade
	/// cleanup then.
	/// </summary>
	private Territory CurrentTerritory;
	
	public float currentGameAreaHeight;
	
	private GameObject m_tipObj;
	private int m_preX;
	private int m_preZ;
	
	public GameArea ()
	{
		
	}
	
	public virtual void PreInit ()
	{
		mBuildingManager.Init ();
	}
	
	public virtual void DeInit ()
	{
		GameData.GameLogic.mBattleContorl.RemoveAllTroopMesh ();
		
		if( null != CurrentTerritory ) {
			
			foreach( KeyValuePair<int, BuildingUnion> kv in CurrentTerritory.mBuildingMap ) {
				
				BuildingUpgrading upgrading = kv.Value.mUpgrading;
				if( null == upgrading ) {
					continue;
				}
				upgrading.Remove(false);
			}
		}
		
		mBuildingManager.ClearAll ();
	}
	
	public virtual void Init ()
	{
		
		this.PreInit ();
		
		mTerrainGrid.Init ();
		
		if( null != this.mFogOfWarRevealer ) {
			this.mFogOfWarRevealer.Init ();
		}
		
		// Selection and camera staring are cleared so that nothing carries over from the previous
		// area.
		NewBuildingMgr.Mgr.SetSelectBuilding (null);
		GameState.Instance.mCameraController.CancelStare ();
		GameState.Instance.mUIHideController.RefreshUI ();
		
		if (UI_Main.PlayerUI.Visible){
			UI_Main.PlayerUI.UpdateUIData ();
		}
		CurrentTerritory = GameData.GameLogic.CurrentTerritory;
		
	}
	
	public void Refresh ()
	{
		this.DeInit ();
		this.Init ();
	}
	
	public virtual void Update ()
	{
		this.mBuildingManager.Update ();
		
		this.mTerrainGrid.Update ();
	}
	
	public virtual void OnGUI ()
	{
		this.mTerrainGrid.OnGUI ();
	}
	
	/// <summary>
	/// 拖动镜头后或到特定位置后将视角回正
	/// </summary>
	public void ResetCameraDir()
	{
		// Restores the direction set by the subclass's Init. Before any Init it is Vector3.zero.
		GameState.Instance.mCameraController.SetDir(this.mCameraDir);
	}
	
	public void CheckFingerPosition()
	{
		if( FingerGestures.GetFinger(0).IsDown)
		{
			Vector3 screentemp = FingerGestures.GetFinger(0).Position;
			Ray ray = Camera.main.ScreenPointToRay((Vector3)screentemp);
			
			RaycastHit hitInfor= new RaycastHit ();
			if( Physics.Raycast( ray, out hitInfor,10000))
			{
				float xLeft = hitInfor.point.x - FACESELECT.boaderwid;
				float zUp = hitInfor.point.z - FACESELECT.boaderhei;
				
				// The cast truncates toward zero. With a hit at x = 37, a border of 5 and a grid
				// width of 4, the result is (37-5)/4 = 8.
				int pixel_x = (int)(xLeft / FACESELECT.grdwid);
				int pixel_z = (int)(zUp / FACESELECT.grdwid);
				
				GridInfo grid = Global_Func.GetGridInfoByPos(pixel_x, pixel_z);
				int x = 0;
				int z = 0;
				// When the grid lookup finds a cell, that cell's stored position is shown instead
				// of the raw computed one.
				if(grid!=null){
					x = grid.posinfo.posx;
					z = grid.posinfo.posz;
				}
				else{
					x = pixel_x;
					z = pixel_z;
				}
				
				// The tip is redrawn only when the finger moves into a different cell.
				if (m_preX == x && m_preZ == z)
				{
				    return;
				}
				
				m_preX = x;
				m_preZ = z;
				
				if(null != m_tipObj){
					DynamicTerrain.ReleaseObj( m_tipObj );
				}
				m_tipObj = BuildingTipsManager.Current.DrawTipBoard( (float)hitInfor.point.x, (float)hitInfor.point.z, string.Empty, string.Empty, string.Format("({0},{1})",x,z));
			}
		}
		else
		{
			// Lifting the finger releases the tip and clears the reference.
			DynamicTerrain.ReleaseObj(m_tipObj);
			m_tipObj = null;
		}
	}
}
