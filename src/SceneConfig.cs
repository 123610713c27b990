/*
 * Builds a grid map from two XML sources. LoadMapConfig reads the width and height and allocates
 * both lookup arrays; LoadMapInfo must run after it to place the configured cells and fill every
 * empty cell with a placeholder. Each cell can be reached by (column, row) through mGridSpace or
 * by linear id through mGridLineSpace, where id = x*mHeight + z. The Read methods load the same
 * data from file paths without building the grids, and the Save methods write the config and the
 * configured cells back out.
 */
using UnityEngine;

using System.Collections.Generic;
public class SceneConfig
{
	public int mWidth;
	public int mHeight;
	/// <summary>
	/// Indexed [row, column], that is [z, x]; a multi-cell entry is stored in every cell that its
	/// lengthx by lengthz footprint covers.
	/// </summary>
	public GridInfo[,] mGridSpace;
	// 临时存储Grid信息
	private GridInfo[] mGridLineSpace;
	/// <summary>
	/// Holds the loaded entries followed by the generated placeholders; placeholders carry state
	/// -1, which SaveMapInfo leaves out.
	/// </summary>
	public List<GridInfo> mGridinfoList = new List<GridInfo>();
	// 地图配置表
	public MapConfig mMapConfig = new MapConfig();
	
	public SceneConfig()
	{
	}
	
	public bool LoadMapConfig(string xmlConfig)
	{
		MapConfig config = MapConfig.LoadFromText(xmlConfig);
		mMapConfig = config;
		mWidth = config.mapWidthCount;
		mHeight = config.mapHeightCount;
		// Reallocated on every load, so a following LoadMapInfo starts from empty grids of the new
		// size.
		mGridSpace = new GridInfo[mHeight, mWidth];
		mGridLineSpace = new GridInfo[mHeight * mWidth];
		return true;
	}
	
	private bool CheckValidLocation(int column, int row)
	{
		if(column < 0 || column >= mWidth || 
		   row < 0 || row >= mHeight)
		{
			return false;
		}
		return true;
	}
	
	// 修正点位,使其在地图内
	public Vector2 CorrectValidLocation(int column,int row)
	{
		if(column < 0)
			column = 0;
		if(column >= mWidth)
			column = mWidth - 1;
		if(row < 0)
			row = 0;
		if(row >= mHeight)
			row = mHeight - 1;
		return new Vector2(column, row);
	}
	
	private bool CheckValidID(int ID)
	{
		// Valid ids run from 0 to mWidth*mHeight-1; for example, a 10 by 8 map accepts 0 to 79.
		if(ID < 0 || ID >= mWidth * mHeight)
		{
			return false;
		}
		return true;
	}
	
	public bool LoadMapInfo(string xmlGridInfo)
	{
		// Without a prior LoadMapConfig there are no arrays to fill, so this fails and logs
		// instead.
		if(mGridSpace == null)
		{
			Debug.Log ("LoadMapInfo error:Load MapConfig before");
			return false;
		}
		MapInfo mapInfo = MapInfo.LoadFromText(xmlGridInfo);
		mGridinfoList = mapInfo.gridList;
		
		for(int i=0; i<mGridinfoList.Count; i++)
		{
			POSINFO pos = mGridinfoList[i].posinfo;
			// Only the origin cell is range-checked; an entry with an out-of-range origin is
			// logged and skipped.
			if(!CheckValidLocation(pos.posx, pos.posz))
			{
				Debug.Log ("Grid position error"+mGridinfoList[i].id + " x:"+pos.posx + " z:"+pos.posz);
				continue;
			}
			int posx = pos.posx;
			int posz = pos.posz;
			for(int j = 0; j < mGridinfoList[i].posinfo.lengthz; j++)
			{
				for(int q = 0; q < mGridinfoList[i].posinfo.lengthx; q++)
				{
					mGridSpace[posz+j, posx+q] = mGridinfoList[i];
				}
			}
			// Only the origin cell's linear slot is filled, at posx*mHeight + posz; for example,
			// with mHeight 8 an entry at x 2, z 3 lands at 19.
			mGridLineSpace[posz + posx * mHeight] = mGridinfoList[i];
		}
		// 没有配置的点用空地补充
		for(int z=0; z<mHeight; z++)
		{
			for(int x=0; x<mWidth; x++)
			{
				int id = x*mHeight + z;
				// A cell that is already filled keeps its entry; if that entry's id differs from
				// the id computed for this cell, the mismatch is only logged.
				if(mGridSpace[z,x] != null)
				{
					// 校验x,z对应的id是否正确
					if(mGridSpace[z,x].id != id)
					{
						Debug.Log ("Grid position error"+mGridSpace[z,x].id + " x:"+x + " z:"+z);
						continue;
					}
				}
				else
				{
					GridInfo newLand = new GridInfo();
					newLand.id = id;
					// State -1 marks generated filler so that SaveMapInfo can drop it.
					newLand.state = -1;
					newLand.posinfo.posx = x;
					newLand.posinfo.posz = z;
					newLand.posinfo.lengthx = 1;
					newLand.posinfo.lengthz = 1;
					mGridinfoList.Add(newLand);
					
					mGridSpace[z, x] = newLand;
					mGridLineSpace[id] = newLand;
				}
			}
		}
		Debug.Log ("mGridinfoList:"+mGridinfoList.Count);
		return true;
	}
	
	/// <summary>
	/// Unlike LoadMapConfig, this leaves mGridSpace and mGridLineSpace unchanged, so the lookups
	/// keep using the earlier allocation.
	/// </summary>
	public bool ReadMapConfig(string xmlConfigPath)
	{
		MapConfig config = MapConfig.LoadPath(xmlConfigPath);
		mMapConfig = config;
		mWidth = config.mapWidthCount;
		mHeight = config.mapHeightCount;
		return true;
	}
	
	public bool ReadMapInfo(string xmlGridInfoPath)
	{
		MapInfo mapInfo = MapInfo.LoadPath(xmlGridInfoPath);
		mGridinfoList = mapInfo.gridList;
		return true;
	}
	
	public bool SaveMapConfig(string mapConfigPath)
	{
		try
		{
			MapConfig.Save (mMapConfig, mapConfigPath);
			Debug.Log("Saved mapConfig : " + mapConfigPath+" successfully!");
		}
		catch (System.Exception e)
		{
			Debug.LogWarning(e);
			return false;
		}
		return true;
	}
	
	public bool SaveMapInfo(string mapInfoPath)
	{
		try
		{
			MapInfo mapInfo = new MapInfo ( );
			mapInfo.gridList = new List<GridInfo> ( );
			foreach (GridInfo info in mGridinfoList)
			{
				// Only entries with state 0 or above are written, which drops the -1 placeholders
				// added by LoadMapInfo.
				if (info.state >= 0)
				{
					mapInfo.gridList.Add (info);
				}
			}
			MapInfo.Save (mapInfo, mapInfoPath);
			Debug.Log ("Saved mapInfo : " + mapInfoPath + " successfully!");
		}
		catch (System.Exception e)
		{
			Debug.LogWarning (e);
			return false;
		}
		return true;
	}
	
	/// <summary>
	/// Coordinates outside the map return null instead of throwing.
	/// </summary>
	public GridInfo GetGridInfoByLocation(int column, int row)
	{
		if(!CheckValidLocation(column, row))
		{
			return null;
		}
		return mGridSpace[row, column];
	}
	
	public GridInfo GetGridInfoByID(int ID)
	{
		if(!CheckValidID(ID))
		{
			return null;
		}
		return mGridLineSpace[ID];
	}
}
