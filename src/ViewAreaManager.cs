using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Shows the buildings of a large map (province, world) around the camera: the buildings of the
/// scene are handed in as m_buildingList, and those within the view square around the view centre
/// get their scene objects created.
/// </summary>
public class ViewAreaManager
{
    /// <summary>
    /// Cells shown on each side of the view centre.
    /// </summary>
    private const int ViewRange = 15;

    /// <summary>
    /// The buildings of the scene shown; null outside the province and world maps.
    /// </summary>
    public List<BuildingUnion> m_buildingList;

    /// <summary>
    /// Grid of the map shown (start, size, cell size).
    /// </summary>
    public ShowGrid showGrid;

    /// <summary>
    /// Buildings whose scene objects were created.
    /// </summary>
    private HashSet<int> mShownBuildings = new HashSet<int>();

    private int mCenterX;
    private int mCenterZ;

    /// <summary>
    /// Starts a new map: nothing is shown yet.
    /// </summary>
    public void InitFortress()
    {
        mShownBuildings.Clear();
    }

    public void InitViewArea(int x, int z)
    {
        mCenterX = x;
        mCenterZ = z;
    }

    /// <summary>
    /// Creates the scene objects of the listed buildings within view that have none yet.
    /// </summary>
    public void RefreshBuildings()
    {
        if (m_buildingList == null || NewBuildingMgr.Mgr == null)
        {
            return;
        }
        foreach (BuildingUnion union in m_buildingList.ToArray())
        {
            if (mShownBuildings.Contains(union.mData.ID))
            {
                continue;
            }
            POSINFO pos = Global_Func.GetGridPosition(union.mData.Position, false);
            if (pos == null || Mathf.Abs(pos.posx - mCenterX) > ViewRange || Mathf.Abs(pos.posz - mCenterZ) > ViewRange)
            {
                continue;
            }
            // Recorded after the creation: creating a fortress releases what is shown at its position.
            NewBuildingMgr.Mgr.AsyncCreateBuilding(union);
            mShownBuildings.Add(union.mData.ID);
        }
    }

    /// <summary>
    /// Small maps (castle, fortress) show all their buildings at once.
    /// </summary>
    public static void RefreshBuildings(List<BuildingUnion> buildings)
    {
        if (NewBuildingMgr.Mgr == null)
        {
            return;
        }
        foreach (BuildingUnion union in buildings)
        {
            NewBuildingMgr.Mgr.AsyncCreateBuilding(union);
        }
    }

    /// <summary>
    /// Follows the camera: the view centre becomes the cell it looks at (the ground at the screen's
    /// centre) and buildings come into view.
    /// </summary>
    public void OnViewPositionChanged()
    {
        if (showGrid == null || showGrid.mapGridSize <= 0 || Camera.main == null)
        {
            return;
        }
        RaycastHit hit;
        Vector3 position = Physics.Raycast(Camera.main.ScreenPointToRay(new Vector3(Screen.width / 2f, Screen.height / 2f, 0f)), out hit)
            ? hit.point : Camera.main.transform.position;
        InitViewArea((int)(position.x / showGrid.mapGridSize), (int)(position.z / showGrid.mapGridSize));
        RefreshBuildings();
    }

    /// <summary>
    /// Forgets the object shown at a position, so the fortress created there replaces it.
    /// </summary>
    public void ReleaseFortress(int position)
    {
        if (m_buildingList == null)
        {
            return;
        }
        foreach (BuildingUnion union in m_buildingList)
        {
            if (union.mData.Position == position)
            {
                mShownBuildings.Remove(union.mData.ID);
            }
        }
    }

    public void RemoveBuilding(int buildingID)
    {
        mShownBuildings.Remove(buildingID);
        if (m_buildingList != null)
        {
            m_buildingList.RemoveAll(i => i.mData.ID == buildingID);
        }
    }
}
