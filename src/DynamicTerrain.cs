/*
 * Streams a grid-based terrain around a view rectangle and recycles scene GameObjects through a
 * shared pool keyed by name. RefreshBlock builds block records from GameData on first use, then
 * shows or hides each block by its overlap with the clamped view. RefreshTerrain compares the grid
 * cells now in view with the cells from the previous call, releases cells that left and creates
 * objects for cells that entered. Cell ids pack coordinates as x * Height + y, and ConfigObj and
 * ReleaseTerrain both build the same object name from that id, so a released object is found by
 * the name it got at creation. CreateObj and ReleaseObj share the static pool and a lazily created
 * PoolRoot parent across instances.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class DynamicTerrain
{
    /// <summary>
    /// Parent for every object handed out or taken back by the pool; CreateObj or ReleaseObj
    /// creates it the first time one of them needs it.
    /// </summary>
    private static GameObject m_poolRoot;
    /// <summary>
    /// Inactive objects waiting for reuse, keyed by base name without the clone suffix; it is
    /// static, so all DynamicTerrain instances share it.
    /// </summary>
    private static Dictionary<string, LinkedList<GameObject>>
        m_pool = new Dictionary<string, LinkedList<GameObject>>();


    private TerrainInfo m_terrainInfo = new TerrainInfo();
    private List<BlockInfo> m_blockInfoList = new List<BlockInfo>();
    /// <summary>
    /// Collects the cell ids seen during a RefreshTerrain call; it is swapped with m_preLoadList at
    /// the end, so it becomes the previous set.
    /// </summary>
    private List<int> m_tempObjectList = new List<int>();
    /// <summary>
    /// Cell ids loaded by the previous RefreshTerrain call; entries still in view are overwritten
    /// with -1, so only cells that left stay to be released.
    /// </summary>
    private List<int> m_preLoadList = new List<int>();
    /// <summary>
    /// Cell ids that newly entered the view during a call; the list is cleared once their objects
    /// are created.
    /// </summary>
    private List<int> m_currentLoadList = new List<int>();

    private SceneConfig m_sceneConfig
    {
        get;
        set;
    }

    /// <summary>
    /// The bounds are compared with grid coordinates, so width and height act as cell counts here;
    /// GridSize is the world size of one cell and is used to place objects.
    /// </summary>
    public DynamicTerrain(int sceneModel)
    {
        m_sceneConfig = Global_Func.GetSceneConfig(sceneModel);
        m_terrainInfo.MinX = 0;
        m_terrainInfo.MinY = 0;
        m_terrainInfo.MaxX = m_sceneConfig.mWidth;
        m_terrainInfo.MaxY = m_sceneConfig.mHeight;
        m_terrainInfo.GridSize = m_sceneConfig.mMapConfig.grdwid;
    }

    public void CreateBlocks()
    {
        List<GameObject> tempList = new List<GameObject>();
        foreach (var NowBlockList in GameData.Instance.BlockList)
        {
            var item = NowBlockList;
            int type = 0;
            Vector2 length = new Vector2();
            // The last three characters of the block name choose which extents the block gets: 003
            // takes both grid spans, 002 only y, 004 only x; 001 or a non-numeric suffix leaves
            // both at zero.
            if (Int32.TryParse(item.name.Substring(item.name.Length - 3, 3), out type))//得到最后三个数字是几
            {
                switch (type)
                {
                    case 1:
                        break;
                    case 2:
                        length.y = item.yGridMax - item.yGridMin;
                        break;
                    case 3:
                        length.x = item.xGridMax - item.xGridMin;
                        length.y = item.yGridMax - item.yGridMin;
                        break;
                    case 4:
                        length.x = item.xGridMax - item.xGridMin;
                        break;
                    default:
                        break;
                }
            }

            BlockInfo blockInfo = new BlockInfo(length.x, length.y,//x长度，y长度
                item.xGridMin, item.yGridMin, item.xGridMax, item.yGridMax);
            blockInfo.Type = type;             
            // Blocks that share a name reuse the object created for the first of them in this
            // call, so one GameObject can back several BlockInfo records.
            blockInfo.BlockObj = tempList.Find((temp) => temp.name == item.name);
            if (null == blockInfo.BlockObj)
            {
                blockInfo.BlockObj = CreateObj(item.name, ModelType.Terrain);
                // A block whose prefab can't be found is skipped and never added to
                // m_blockInfoList.
                if (null == blockInfo.BlockObj)
                    continue;
                blockInfo.BlockObj.transform.Translate(0, 0, 0);
                blockInfo.BlockObj.name = item.name;

                GameObject blockLayer = GameObject.Find("TerrainObjects");//查找父物体
                if (null == blockLayer) { Debug.LogWarning("NullParentObj"); }
                if (null != blockLayer) blockInfo.BlockObj.transform.parent = blockLayer.transform;////添加父物体
                tempList.Add(blockInfo.BlockObj);
            }
            blockInfo.GroundName = item.GroundPiece;
            m_blockInfoList.Add(blockInfo);
        }
    }

    /// <summary>
    /// Builds the block records on the first call; if GameData has no blocks, the list stays empty
    /// and CreateBlocks runs again on every call.
    /// </summary>
    public void RefreshBlock(int xMin, int yMin, int xMax, int yMax)
    {
        if (m_blockInfoList.Count == 0)
        {
            CreateBlocks();
        }
        // Clamps the view to the terrain before the overlap tests; the max edges become at most
        // MaxX - 1 and MaxY - 1.
        CorrectViewData(ref xMin, ref yMin, ref xMax, ref yMax);
        foreach(var block in m_blockInfoList)
        {
            if (block.IsCrossOver(xMin, yMin, xMax, yMax))
            {
                block.ShowBlock(m_terrainInfo.GridSize);
            }
            else
            {
                block.HideGround();
            }
        }
    }

    public void RefreshTerrain(int xMin, int yMin, int xMax, int yMax)
    {
        // The loop limits are taken before clamping and are exclusive, while the min edges are
        // clamped below; for example, xMin -3 and xMax 10 with MaxX 8 walk x from 0 to 7.
        int xEnd = Math.Min(xMax, m_terrainInfo.MaxX);
        int yEnd = Math.Min(yMax, m_terrainInfo.MaxY);
        CorrectViewData(ref xMin, ref yMin, ref xMax, ref yMax);
        for (int i = xMin; i < xEnd; ++i)
        {
            for (int j = yMin; j < yEnd; ++j)
            {
                // Cells are numbered column by column: with Height 20, cell (3,5) gets id 65.
                int id = i * m_terrainInfo.Height + j;
                m_tempObjectList.Add(id);

                // A cell that was present last time is marked -1 in the old list rather than
                // removed, so the release pass skips it and its objects stay.
                int localIndex = m_preLoadList.FindIndex((innerID) => innerID == id);
                if (-1 == localIndex)
                {
                    m_currentLoadList.Add(id);
                    continue;
                }
                m_preLoadList[localIndex] = -1;
            }
        }

        // Any id that was not marked has left the view, so its objects go back to the pool.
        foreach (int id in m_preLoadList)
        {
            if (-1 == id)
                continue;
            ReleaseTerrain(id);
        }

        foreach (int id in m_currentLoadList)
        {
            CreateTerrain(id);
        }

        m_currentLoadList.Clear();
        m_preLoadList.Clear();
        // Swaps the lists so this call's cells become the previous set for the next call, and the
        // cleared old list is reused to collect ids.
        List<int> temp = this.m_preLoadList;
        this.m_preLoadList = this.m_tempObjectList;
        this.m_tempObjectList = temp;
    }

    private void CorrectViewData(ref int xMin, ref int yMin, ref int xMax, ref int yMax)
    {
        if (xMin < m_terrainInfo.MinX)
            xMin = m_terrainInfo.MinX;

        if (yMin < m_terrainInfo.MinY)
            yMin = m_terrainInfo.MinY;

        if (xMax >= m_terrainInfo.MaxX)
            xMax = m_terrainInfo.MaxX - 1;

        if (yMax >= m_terrainInfo.MaxY)
            yMax = m_terrainInfo.MaxY - 1;
    }

    private void CreateTerrain(int id)//真正的创建物体
    {
        // Every scene object whose id equals the cell id is created, so one cell can hold several
        // objects.
        List<SceneObject> sceneObjectList = GameData.Instance.objcetList;//场景根据地图里面的物体为单位
        foreach (SceneObject sceneObject in sceneObjectList)
        {
            if (id != sceneObject.id)
                continue;

            InitObject(id, sceneObject.type, sceneObject.name, sceneObject.parentName, sceneObject.rotate);
        }
    }

    /// <summary>
    /// Returns null when no prefab is found for the name and type; otherwise it returns a
    /// positioned and configured object.
    /// </summary>
    public GameObject InitObject(int id, ModelType modelType, string objName, string parentName, Orientation orientation)
    {
        GameObject obj = CreateObj(objName, modelType);
        if (null == obj)
        {
            return null;
        }

        ConfigObj(obj, id, modelType, objName, parentName, orientation);
        return obj;
    }

    public void ConfigObj(GameObject obj, int id, ModelType modelType, string objName, string parentName, Orientation orientation)
    {
        // Turns the cell id back into grid x and y and centres the object in that cell; with
        // Height 20 and GridSize 4, id 65 is cell (3,5) and lands at (14, 0, 22).
        int x = id / this.m_terrainInfo.Height;
        int y = id % this.m_terrainInfo.Height;
        obj.transform.position = new Vector3(x * m_terrainInfo.GridSize + m_terrainInfo.GridSize / 2, 0,
                y * m_terrainInfo.GridSize + m_terrainInfo.GridSize / 2);
        // Each Orientation step adds a quarter turn about the Y axis.
        obj.transform.rotation = Quaternion.Euler(0, (int)orientation * 90, 0);

        // Terrain pieces whose name has D as its first underscore-separated part get a
        // MeshCollider on every child mesh that lacks one, and the collider uses that mesh as its
        // shape.
        if (ModelType.Terrain == modelType && "D" == objName.Split('_')[0])
        {
            // add collider
            Component[] components = obj.GetComponentsInChildren(typeof(MeshFilter));
            foreach (MeshFilter mf in components)
            {
                if (null == mf.GetComponent<MeshCollider>())
                {
                    MeshCollider mc = mf.gameObject.AddComponent(typeof(MeshCollider)) as MeshCollider;
                    mc.sharedMesh = mf.sharedMesh;
                }
            }
        }

        // The name encodes base name, cell and id; ReleaseTerrain rebuilds exactly this string to
        // find the object, so both places must change together.
        obj.name = objName + "(Clone)_" + x + "_" + y + "_" + id;//给物体命名

        // If the parent is missing, the object stays under PoolRoot, where CreateObj put it, and
        // only a warning is logged.
        GameObject layer = GameObject.Find(parentName);//查找父物体
        if (null == layer) { Debug.LogWarning("NullParentObj"); }
        if (null != layer) obj.transform.parent = layer.transform;////添加父物体
    }

    private void ReleaseTerrain(int id)//释放物体
    {
        List<SceneObject> sceneObjectList = GameData.Instance.objcetList;
        foreach (SceneObject sceneObject in sceneObjectList)
        {
            if (id != sceneObject.id)
                continue;
            // GameObject.Find matches only active objects, and pooled objects are inactive and
            // renamed, so an object already released isn't found and ReleaseObj gets null and
            // returns.
            GameObject obj = GameObject.Find(sceneObject.name + "(Clone)_" + (id / m_terrainInfo.Height) + "_" + (id % m_terrainInfo.Height) + "_" + id);
            ReleaseObj(obj, sceneObject.name);
        }
    }

    #region Static Methods
    /// <summary>
    /// Any type that isn't listed, Terrain included, falls back to the terrain resources.
    /// </summary>
    private static GameObject LookupPrefab(string objName, ModelType modelType)
    {
        switch (modelType)
        {
            case ModelType.Build:
                return GameData.GetPrefabByName(objName);
            case ModelType.BuildUpgrading:
                return GameData.GetUpgradingByName(objName);
            case ModelType.GameObject:
                return GameData.GetSystemPrefabByName(objName);
            case ModelType.Effect:
                return GameData.GetEffectByName(objName);
            default:
                return GameData.GetTerrainResources(objName);
        }
    }//加载对应的地貌

    /// <summary>
    /// Reuses a pooled object of that name when there is one, or else instantiates the prefab; both
    /// paths rename the object to base name plus (Clone) and parent it under PoolRoot, and null is
    /// returned only when no prefab exists.
    /// </summary>
    public static GameObject CreateObj(string objName, ModelType modelType)
    {
        if (m_pool.ContainsKey(objName))
        {
            LinkedList<GameObject> pool = m_pool[objName];

            if (pool.Count > 0)
            {
                // Takes the most recently released object, so the pool works last in, first out.
                GameObject obj = pool.Last.Value;
                pool.RemoveLast();
                // A pooled object destroyed in the meantime compares equal to null; it is dropped
                // and a fresh instance is made instead.
                if (null != obj)
                {
                    obj.SetActiveRecursively(true);
                    obj.name = objName + "(Clone)";

                    if (null == m_poolRoot)
                    {
                        m_poolRoot = new GameObject();
                        m_poolRoot.name = "PoolRoot";
                    }
                    obj.transform.parent = m_poolRoot.transform;

                    return obj;
                }
            }
        }

        GameObject prefab = LookupPrefab(objName, modelType);

        if (prefab == null)
            return null;

        GameObject go = UnityEngine.Object.Instantiate(prefab, Vector3.zero, Quaternion.identity) as GameObject;
        go.name = objName + "(Clone)";

        if (null == m_poolRoot)
        {
            m_poolRoot = new GameObject();
            m_poolRoot.name = "PoolRoot";
        }
        go.transform.parent = m_poolRoot.transform;

        return go;
    }

    public static void ReleaseObj(GameObject obj, string objName)
    {
        if (null == obj)
        {
            return;
        }

        // In small-memory mode objects are destroyed rather than pooled, so the pool does not
        // grow.
        if (AOCSettings.Singleton.IsSmallMemoryMode)
        {
            UnityEngine.Object.Destroy(obj);
            return;
        }

        if (null == m_poolRoot)
        {
            m_poolRoot = new GameObject();
            m_poolRoot.name = "PoolRoot";
        }
        obj.transform.parent = m_poolRoot.transform;

        obj.name = objName + "(Clone)";
        // Deactivation hides the object while it waits in the pool; CreateObj activates it again
        // when it is reused.
        obj.SetActiveRecursively(false);

        if (!m_pool.ContainsKey(objName))
        {
            m_pool.Add(objName, new LinkedList<GameObject>());
        }

        LinkedList<GameObject> pool = m_pool[objName];


        pool.AddLast(obj);
    }

    /// <summary>
    /// Gets the pool key by cutting the name at (Clone): Tree_01(Clone)_3_5_65 goes to the Tree_01
    /// pool, and a name without (Clone), or one that starts with it, is used whole.
    /// </summary>
    public static void ReleaseObj(GameObject obj)
    {
        if (null == obj)
        {
            return;
        }

        if (AOCSettings.Singleton.IsSmallMemoryMode)
        {
            UnityEngine.Object.Destroy(obj);
            return;
        }

        string objName = obj.name;
        int pos = objName.IndexOf("(Clone)");

        if (pos > 0)
        {
            objName = objName.Substring(0, pos);
        }

        ReleaseObj(obj, objName);
    }
    #endregion
}
