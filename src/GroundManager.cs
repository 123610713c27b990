/*
 * Builds and keeps the ground of the castle scene: a terrain object chosen by grade, one marker
 * object per castle grid cell showing whether it can be built on, and an NPC object picked by
 * castle level and platform. Init and DeInit show and hide these between scene visits. In
 * small-memory mode DeInit destroys them and resets the castle level, and Init resets the grade,
 * so the next SetGroundLevel and SetGroundPlane rebuild. Otherwise both setters skip the work when
 * asked for the level already built.
 */
using System.Collections.Generic;
using UnityEngine;


public class GroundManager {

    public GameObject ground_cur = null;
    GameObject m_npcObject = null;
    public GameObject sceneObj;

    /// <summary>
    /// Grade of the built terrain, -1 when none; Init resets it so the next SetGroundLevel rebuilds
    /// even for the same grade.
    /// </summary>
    public int ground_grade = -1;           // 0 ~ 9

    /// <summary>
    /// Castle level whose markers and NPC are built; -1 forces SetGroundPlane to rebuild.
    /// </summary>
    public int castle_level = -1;
    private List<GridInfo> gridinfoListOfCastle = new List<GridInfo>();
    public string BuildTerrainPlaneName = string.Empty;
    public string BuildNoTerrainPlaneName = string.Empty;
    /// <summary>
    /// Marker objects made by SetGroundPlane, destroyed on a level change or by a small-memory
    /// DeInit.
    /// </summary>
    private List<GameObject> gridIconList = new List<GameObject>();

    /// <summary>
    /// Re-activates whatever DeInit deactivated; after a small-memory DeInit the marker list is
    /// empty and the NPC gone, so only the terrain, if kept, is shown.
    /// </summary>
    public void Init() {
        ground_grade = -1;
        if (ground_cur != null)
        {
            ground_cur.SetActiveRecursively(true);
        }
        foreach (var go in gridIconList)
        {
            go.SetActiveRecursively(true);
        }
        if (null != m_npcObject)
        {
            m_npcObject.SetActiveRecursively(true);
        }
    }

    public void DeInit()
    {
        if (ground_cur != null)
        {
            if (AOCSettings.Singleton.IsSmallMemoryMode)
            {
                Object.Destroy(ground_cur);
                ground_cur = null;
            }
            else
            {
                ground_cur.SetActiveRecursively(false);
            }
        }
        foreach (var go in gridIconList)
        {
            if (AOCSettings.Singleton.IsSmallMemoryMode)
            {
                Object.Destroy(go);
            }
            else
            {
                go.SetActiveRecursively(false);
            }
        }

        if (AOCSettings.Singleton.IsSmallMemoryMode)
        {
            gridIconList.Clear();
            castle_level = -1;

            if (null != m_npcObject)
            {
                Object.Destroy(m_npcObject);
                m_npcObject = null;
            }
        }
        else
        {
            if (null != m_npcObject)
            {
                m_npcObject.SetActiveRecursively(false);
            }
        }
    }

    /// <summary>
    /// Grades outside 0 to 9 are logged and ignored. Resource names are one-based: grade 0 loads
    /// Grd_1 and grade 9 loads Grd_10. The old terrain is destroyed before its replacement is
    /// placed.
    /// </summary>
    public void SetGroundLevel(int grade) {
        if (grade < 0 || grade > 9) {
            Debug.Log("out of grade range !");
            return;
        }
        if (ground_grade == grade)
        {
            return;
        }
        ground_grade = grade;
        Vector3 pos = new Vector3(140,0, 140);

        if (ground_cur != null) {
            Object.Destroy(ground_cur);
        }

        GameObject res = GameData.GetTerrainResources("Grd_" + (grade+1));
        ground_cur = NewBuildingMgr.Copy(res);   //only use once
        ground_cur.transform.position = pos;
    }

    public void SetGroundPlanePosition(int x, int z, GameObject sceneObjPlane)
    {
        //获得---不规则格子的中心点世界坐标
        Vector3 p1 = FACESELECT.GetUnGridedLocation(new Vector3(x, 0, z));
        //建筑的中心点在13个格子的中间，这里要在建筑中心的基础上进行一定量的偏移
        p1 = p1 + new Vector3(0.5f * FACESELECT.grdwid, 4.8f, 0.5f * FACESELECT.grdwid);
        sceneObjPlane.transform.position = p1;
    }

    /// <summary>
    /// set base terrian afferent floor by castle level
    /// </summary>
    public void SetGroundPlane(int CastleLevel)
    {
        // The same level returns early and keeps the existing markers and NPC.
        if (castle_level == CastleLevel)
        {
            return;
        }
        castle_level = CastleLevel;
        // The cells come from the currently loaded scene config.
        gridinfoListOfCastle = Global_Func.mCurSceneConfig.mGridinfoList;

        foreach (GameObject go in gridIconList)
        {
            Object.Destroy(go);
        }
        gridIconList.Clear();

        foreach (GridInfo giInfo in gridinfoListOfCastle)
        {
            //创建城堡外围没有建筑的地块
            int value = NewBuildingMgr.Mgr.CheckGridPlaneValid(0, new Vector2(giInfo.posinfo.posx, giInfo.posinfo.posz), false);
            // Result 0 gets the buildable marker and -3 the "_no" marker; any other result gets
            // none. Levels are padded to three digits, so level 5 uses Space_Build_Castle_005.
            switch (value)
            {
                case 0:
                    {
                        BuildTerrainPlaneName = "Space_Build_Castle_" + CastleLevel.ToString("D3");
                        GameObject Prefab_Ground = GameData.GetPrefabByName(BuildTerrainPlaneName);
                        sceneObj = NewBuildingMgr.Copy(Prefab_Ground);  //only use once
                        SetGroundPlanePosition(giInfo.posinfo.posx, giInfo.posinfo.posz, sceneObj);
                        gridIconList.Add(sceneObj);
                    }
                    break;
                case -3:
                    {
                        BuildNoTerrainPlaneName = "Space_Build_Castle_" + CastleLevel.ToString("D3") + "_no";
                        GameObject Prefab_Ground = GameData.GetPrefabByName(BuildNoTerrainPlaneName);
                        sceneObj = NewBuildingMgr.Copy(Prefab_Ground);  //only use once
                        SetGroundPlanePosition(giInfo.posinfo.posx, giInfo.posinfo.posz, sceneObj);
                        gridIconList.Add(sceneObj);
                    }
                    break;
            }
        }


        // The NPC object is always dropped on a level change and rebuilt only outside small-memory
        // mode.
        if (null != m_npcObject)
        {
            Object.Destroy(m_npcObject);
            m_npcObject = null;
        }


        if (!AOCSettings.Singleton.IsSmallMemoryMode)
        {
            string qualityText;
            // Web player builds use the Hi set, all others Low; level 5 on a web player loads
            // NPC_Hi_5, and a missing resource leaves no NPC.
            if ((GameData.gamePlatform == RuntimePlatform.WindowsWebPlayer || GameData.gamePlatform == RuntimePlatform.OSXWebPlayer))
            {
                qualityText = "Hi";
            }
            else
            {
                qualityText = "Low";
            }
            string go_name = string.Format("NPC_{0}_{1}", qualityText, CastleLevel);
            GameObject npcResourceObject = GameData.GetTerrainResources(go_name);
            if (null != npcResourceObject)
            {
                m_npcObject = Object.Instantiate(npcResourceObject) as GameObject;
            }
            else
            {
                m_npcObject = null;
            }
        }
    }
}
