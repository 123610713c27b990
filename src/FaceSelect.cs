/*
 * Holds static grid state for the cell under the cursor, converts grid cells to world positions,
 * and looks up the height for cursor icons.
 */
using UnityEngine;

public class FACESELECT
{
	/// <summary>
	/// Gives the cell size in world units; boaderwid and boaderhei offset the grid origin on x and
	/// z.
	/// </summary>
	public static int grdwid = 20;

	public static int boaderwid = 15;

	public static int boaderhei = 17;

	public static int m_x;

	public static int m_z;

	public static float m_fx;

	public static float m_fz;

	private static float rotate_y;

	public static bool valid;

	public static float GetIconAbsoluteTerrHei(float i, float j)
	{
		FogofWarRevealer mCurFogOfWarRevealer = GameState.Instance.mCurGameArea.mFogOfWarRevealer;
		// Shifts the static m_x, m_z cell into fog grid coordinates. When that cell's fog status
		// is set, it returns the fog plane's height; otherwise it returns the game area height.
		if (mCurFogOfWarRevealer != null && mCurFogOfWarRevealer.mFogofWar != null && GameData.GameLogic.CurrentTerritory.GetGridFogStatus((int)GameData.GameLogic.CurrentScene, FACESELECT.m_x - mCurFogOfWarRevealer.mBorderX + Global_Func.GetMapConfig().startX / FACESELECT.grdwid, FACESELECT.m_z - mCurFogOfWarRevealer.mBorderZ + Global_Func.GetMapConfig().startZ / FACESELECT.grdwid))
		{
			return mCurFogOfWarRevealer.mFogofWar.transform.position.y;
		}
		return GameState.Instance.mCurGameArea.currentGameAreaHeight;
	}

	public static Vector3 GetUnGridedLocation(Vector3 pt)
	{
		// Cell (2,0,3) scales to (40,0,60) and shifts to (55,0,77), the cell's corner; y is scaled
		// too.
		pt = Vector3.Scale(pt, new Vector3((float)FACESELECT.grdwid, (float)FACESELECT.grdwid, (float)FACESELECT.grdwid));
		pt += new Vector3((float)FACESELECT.boaderwid, 0f, (float)FACESELECT.boaderhei);
		return pt;
	}

	public static Vector3 GetUnGridedLocationCenter(Vector3 pt)
	{
		pt = Vector3.Scale(pt, new Vector3((float)FACESELECT.grdwid, (float)FACESELECT.grdwid, (float)FACESELECT.grdwid));
		// Adds half a cell, 10 units, so cell (2,0,3) maps to its centre at (65,0,87).
		pt += new Vector3((float)(FACESELECT.boaderwid + FACESELECT.grdwid / 2), 0f, (float)(FACESELECT.boaderhei + FACESELECT.grdwid / 2));
		return pt;
	}
}
