/*
 * Manages, in static state, the cursor model shown over the hovered grid cell and a list of
 * placeholder models on empty building plots. GetBuildingPos collects empty-plot positions.
 * SetStateModel picks a prefab from the cell state, creates or replaces models, and computes the
 * target position; the private Update then places the cursor model at that cell on the fog or
 * terrain height. ClearcurBuilding destroys the plot models and empties the list.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class curBuildingInfor
{
	public Vector3 Pos;

	public GameObject curBuilding;
}

public class ModelState
{
	private static GameObject glassobject = null;

	private static GameObject curBuilding = null;

	private static string curBuildingName = string.Empty;

	/// <summary>
	/// -1000 marks that no state or position has been recorded yet.
	/// </summary>
	public static int oldmodelstate = -1000;

	private static int oldposx = -1000;

	private static int oldposz = -1000;

	private static Vector3 curpos = new Vector3(0f, 0f, 0f);

	private static Vector3 tagpos = new Vector3(0f, 0f, 0f);

	private static List<curBuildingInfor> curBuildingList = new List<curBuildingInfor>();

	public static void ClearcurBuilding()
	{
		for (int i = 0; i < ModelState.curBuildingList.Count; i++)
		{
			if (ModelState.curBuildingList[i].curBuilding)
			{
				UnityEngine.Object.Destroy(ModelState.curBuildingList[i].curBuilding);
			}
		}
		ModelState.curBuildingList.Clear();
	}

	public static void GetBuildingPos(int i, int j)
	{
		if (NewBuildingMgr.Mgr.GetBuildingByBuildingPos(i, j) == null)
		{
			// Only empty plots get an entry. Its position is the cell corner plus 10, half of a 20
			// unit cell, which is the centre, one unit above the game area height, and it starts
			// with no model.
			curBuildingInfor curBuildingInfor = new curBuildingInfor();
			curBuildingInfor.Pos = FACESELECT.GetUnGridedLocation(new Vector3((float)i, 0f, (float)j));
			curBuildingInfor.Pos += new Vector3(10f, 0f, 10f);
			curBuildingInfor.Pos.y = GameState.Instance.mCurGameArea.currentGameAreaHeight + 1f;
			curBuildingInfor.curBuilding = null;
			ModelState.curBuildingList.Add(curBuildingInfor);
		}
	}

	public static void SetStateModel(int state, int m_x, int m_z)
	{
		// With no valid cursor cell, or while a building is selected, the cursor model is
		// destroyed and its name cleared, so the next valid call creates it again.
		if (!FACESELECT.valid)
		{
			if (ModelState.curBuildingName != string.Empty)
			{
				UnityEngine.Object.Destroy(ModelState.curBuilding);
				ModelState.curBuildingName = string.Empty;
			}
			return;
		}
		if (NewBuildingMgr.Mgr != null && NewBuildingMgr.Mgr.GetSelectBuilding() != null)
		{
			if (ModelState.curBuildingName != string.Empty)
			{
				UnityEngine.Object.Destroy(ModelState.curBuilding);
				ModelState.curBuildingName = string.Empty;
			}
			return;
		}
		ModelState.oldmodelstate = state;
		ModelState.oldposx = m_x;
		ModelState.oldposz = m_z;
		string text;
		if (state == -2)
		{
			text = "huan";
		}
		else if (state == -6)
		{
			text = "DenseFog_pfx";
		}
		else
		{
			// States outside 0 to Count-3 end the preview. With 5 terrain types, states 0 to 2 map
			// to entries 1 to 3, and any other state destroys the cursor and the plot models.
			if (state >= GameData.Instance.TerrainType.Count - 2 || state < 0)
			{
				text = GameData.Instance.TerrainType[0];
				ModelState.curBuildingName = text;
				if (null != ModelState.curBuilding || ModelState.curBuildingName != string.Empty)
				{
					UnityEngine.Object.Destroy(ModelState.curBuilding);
				}
				if (ModelState.curBuildingList != null)
				{
					ModelState.ClearcurBuilding();
				}
				return;
			}
			// The +1 skips entry 0, which the out-of-range branch uses.
			text = GameData.Instance.TerrainType[state + 1];
		}
		if (text == ModelState.curBuildingName)
		{
			// With the same prefab as before, the plot models from list index 1 onward are
			// destroyed and rebuilt at their positions; entry 0 is left untouched.
			if (state >= 0 && state < GameData.Instance.TerrainType.Count - 2)
			{
				for (int i = 1; i < ModelState.curBuildingList.Count; i++)
				{
					if (ModelState.curBuildingList[i].curBuilding)
					{
						UnityEngine.Object.Destroy(ModelState.curBuildingList[i].curBuilding);
						ModelState.curBuildingList[i].curBuilding = null;
					}
					if (ModelState.curBuildingList[i].curBuilding == null)
					{
						GameObject systemPrefabByName = GameData.GetSystemPrefabByName(ModelState.curBuildingName);
						ModelState.curBuildingList[i].curBuilding = (UnityEngine.Object.Instantiate(systemPrefabByName) as GameObject);
						ModelState.curBuildingList[i].curBuilding.transform.position = ModelState.curBuildingList[i].Pos;
					}
				}
			}
		}
		else
		{
			// A different prefab replaces the cursor model.
			ModelState.curBuildingName = text;
			if (ModelState.curBuilding)
			{
				UnityEngine.Object.Destroy(ModelState.curBuilding);
			}
			GameObject systemPrefabByName2 = GameData.GetSystemPrefabByName(ModelState.curBuildingName);
			ModelState.curBuilding = (UnityEngine.Object.Instantiate(systemPrefabByName2) as GameObject);
		}
		// The castle cell (6,7) gets an extra 10 unit shift on x and z.
		if (Global_Func.GetCurrentGameState() == GAMESTATE.CASTLE && m_x == 6 && m_z == 7)
		{
			ModelState.tagpos = FACESELECT.GetUnGridedLocation(new Vector3((float)m_x, 0f, (float)m_z)) + new Vector3(10f, 0f, 10f);
		}
		else
		{
			ModelState.tagpos = FACESELECT.GetUnGridedLocation(new Vector3((float)m_x, 0f, (float)m_z));
		}
		ModelState.Update(1f);
	}

	private static void Update(float f)
	{
		if (ModelState.curBuilding)
		{
			if (NewBuildingMgr.Mgr.GetSelectBuilding() != null)
			{
				// With a building selected, the model is moved far outside the scene instead of
				// being destroyed.
				ModelState.curBuilding.transform.position = new Vector3(10000f, 10000f, 10000f);
				return;
			}
			ModelState.curBuilding.transform.position = ModelState.tagpos;
			// Adds half a cell, then sets y to the icon height plus 0.2, so the model sits just
			// above the surface.
			ModelState.curBuilding.transform.position += new Vector3(0.5f * (float)FACESELECT.grdwid, 0f, 0.5f * (float)FACESELECT.grdwid);
			ModelState.curBuilding.transform.position = new Vector3(ModelState.curBuilding.transform.position.x, FACESELECT.GetIconAbsoluteTerrHei(ModelState.curBuilding.transform.position.x, ModelState.curBuilding.transform.position.z) + 0.2f, ModelState.curBuilding.transform.position.z);
			ModelState.curBuilding.transform.localScale = new Vector3(NewBuildingMgr.mMouseIconScale, NewBuildingMgr.mMouseIconScale, NewBuildingMgr.mMouseIconScale);
		}
	}
}
