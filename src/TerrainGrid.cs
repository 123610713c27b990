/*
 * Turns the pointer position into a terrain grid cell and acts on taps on that cell: revealing
 * fog, selecting a building, or opening a build window. Update calls UpdateFaceSet at most every
 * 0.1 s of real time. UpdateFaceSet raycasts from the camera, writes the cell and its validity
 * into FACESELECT's static fields, and refreshes ModelState. OnTap forces that refresh first and
 * then reads the same FACESELECT fields. Init must run first so the fog revealer is cached and the
 * grid width and border offsets are copied into FACESELECT.
 */
using UnityEngine;
using System.Collections.Generic;
using ProtoBuf;

public class TerrainGrid
{
    /// <summary>
    /// One recorded cell flag; lookups scan the list in order.
    /// </summary>
    private class BLOCKSTATE
    {
        public int posx;
        public int posz;
        public bool v;
    }

    /// <summary>
    /// Shared by all instances and built once on first use.
    /// </summary>
    static Material lineMaterial = null;

    FogofWarRevealer fogRevealer;

    List<BLOCKSTATE> blocklist = new List<BLOCKSTATE>();

    /// <summary>
    /// Later calls reuse the existing material. HideAndDontSave keeps the material and its shader
    /// out of the hierarchy and out of saved scenes.
    /// </summary>
    public static void CreateLineMaterial()
    {
        if (!lineMaterial)
        {
            lineMaterial = new Material("Shader \"Lines/Colored Blended\" {SubShader { Pass {  Blend SrcAlpha OneMinusSrcAlpha  ZWrite Off Cull Off Fog { Mode Off }  BindChannels { Bind \"vertex\", vertex Bind \"color\", color }} } }");
            lineMaterial.hideFlags = HideFlags.HideAndDontSave;
            lineMaterial.shader.hideFlags = HideFlags.HideAndDontSave;
        }
    }
    public void ClearBlockState()
    {
        blocklist.Clear();
    }

    /// <summary>
    /// The cast applies to each coordinate before the integer division. With grdwid 10, (25.7, 9)
    /// gives (2, 0). No border offset is subtracted here.
    /// </summary>
    public Vector2 GetGridXY(Vector2 pos)
    {
        int x = (int)pos.x / FACESELECT.grdwid;
        int y = (int)pos.y / FACESELECT.grdwid;
        return new Vector2(x, y);
    }
    /// <summary>
    /// grdwid is an int, so grdwid / 2 rounds down: with x = 2 and grdwid 10, pos.x = 25. Height
    /// comes from the current game area.
    /// </summary>
    public Vector3 GetWorldPosition(int x, int y)
    {
        Vector3 pos = new Vector3();
        pos.x = x * FACESELECT.grdwid + FACESELECT.grdwid / 2;
        pos.y = GameState.Instance.mCurGameArea.currentGameAreaHeight;
        pos.z = y * FACESELECT.grdwid + FACESELECT.grdwid / 2;
        return pos;
    }
    /// <summary>
    /// Appends without checking for an existing entry for the same coordinates.
    /// </summary>
    public void SetBlockState(int i, int j, bool v)
    {
        BLOCKSTATE bs = new BLOCKSTATE();
        bs.posx = i;
        bs.posz = j;
        bs.v = v;//是否障碍。。
        blocklist.Add(bs);
    }

    /// <summary>
    /// The first matching entry wins, so later SetBlockState calls for the same cell are never
    /// seen. Unrecorded cells read false.
    /// </summary>
    public bool GetBlockState(int i, int j)
    {
        foreach (BLOCKSTATE bs in blocklist)
        {
            if (bs.posx == i && bs.posz == j)
            {
                return bs.v;
            }
        }
        return false;
    }

    /// <summary>
    /// Returns true when the cell lies outside the map. The value 2 is always replaced by the map
    /// config. With a width of 20, i = 20 gives true and i = 19 gives false.
    /// </summary>
    public bool CheckInBoader(int i, int j)
    {
        int width = 2;
        int heigt = 2;

        width = Global_Func.GetMapConfig().mapWidthCount;
        heigt = Global_Func.GetMapConfig().mapHeightCount;

        if (i < 0 || i > width - 1 || j < 0 || j > heigt - 1)
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Both OnGUI and UpdateFaceSet stop here while the camera is in stare mode or a load is in
    /// progress.
    /// </summary>
    private bool IsUnableDisplay()
    {
        if (GameState.Instance.mCameraController.IsStareMode())
        {
            return true;
        }
        Loading loading = GameData.Loading;
        if (loading != null && loading.IsLoading())
        {
            return true;
        }
        return false;
    }

    public float max(float a, float b)
    {
        if (a > b)
        {
            return a;
        }
        return b;
    }

    public void Init()
    {
        // Cached once, so a revealer swapped in later is not seen until Init runs again.
        fogRevealer = GameState.Instance.mCurGameArea.mFogOfWarRevealer;

        InitMapSet();
    }

    public void InitMapSet()
    {
        FACESELECT.grdwid = Global_Func.GetMapConfig().grdwid;
        FACESELECT.boaderwid = Global_Func.GetMapConfig().startX;
        FACESELECT.boaderhei = Global_Func.GetMapConfig().startZ;

        // ModelState's remembered state is set to -100 before SetStateModel is called with -2 for
        // the current cell.
        ModelState.oldmodelstate = -100;
        ModelState.SetStateModel(-2, FACESELECT.m_x, FACESELECT.m_z);

        ClearBlockState();
    }
    public void OnGUI()
    {
        if (IsUnableDisplay())
        {
            return;
        }
        // Debug overlay showing the selected cell and its grid info id, or -1 when that cell has
        // no grid info.
        if (GameData.GlobalData.bShowGrid)
        {
            int tx = FACESELECT.m_x;
            int tz = FACESELECT.m_z;
            int gridInfoId = -1;
            GridInfo gridInfo = Global_Func.GetGridInfoByPos(tx, tz);
            if (gridInfo != null)
            {
                gridInfoId = gridInfo.id;
            }
            string msg = "faceselect x =" + tx + "\tz = " + tz + " position:" + gridInfoId.ToString();
            Color clr = new Color(1, 1, 1, 1);
            Color clr1 = new Color(0, 0, 0, 1);
            TUI.MakeStroke(new Rect(120, 170, 500, 50), msg.ToString(), clr, clr1, 1f, null);
        }

    }

    public void OnTap(Vector2 fingerPos)
    {

        // The forced refresh makes FACESELECT reflect this tap and not the last throttled update.
        UpdateFaceSet(true);

        if (FACESELECT.valid == false)
        {
            return;
        }

        //有迷雾先除去迷雾
        if (fogRevealer != null)
        {
            // The grid's start offsets are converted to cells to give absolute coordinates: startX
            // 100, grdwid 10, m_x 3 gives 13. A fogged cell uses up the tap, so nothing is
            // selected or built.
            ITerritoryFogLogic tfl = GameData.GameLogic.CurrentTerritory;
            int scene = (int)GameData.GameLogic.CurrentScene;
            if (tfl.GetGridFogStatus(scene, FACESELECT.m_x + Global_Func.GetMapConfig().startX / FACESELECT.grdwid,
                FACESELECT.m_z + Global_Func.GetMapConfig().startZ / FACESELECT.grdwid))
            {
                if (GameState.Instance.mUIHideController.lockInGameTap)
                {
                    return;
                }
                fogRevealer.OnMouseClick(fingerPos);
                return;
            }
        }

        BuildingSuper buildingSuper = NewBuildingMgr.Mgr.GetBuildingByBuildingPos(FACESELECT.m_x, FACESELECT.m_z);

        //如果有Quest，就先看是否自动点击范围里，然后是否是锁定位置
        bool bCheckQuest = false;
        // A quest target, either by ground cell or by building type, lets the tap through even
        // while lockInGameTap is set.
        if (GameData.GameLogic.IsQuestUsable)
        {
            bCheckQuest = QuestManager.Singleton.CheckTargetAutoClickGroundXY(FACESELECT.m_x, FACESELECT.m_z);
            if (buildingSuper != null && !bCheckQuest)
            {
                bCheckQuest = QuestManager.Singleton.CheckTargetAutoClickBuildingType(buildingSuper.GetBuildingType());
            }
        }

        if (bCheckQuest == false && GameState.Instance.mUIHideController.lockInGameTap)
        {
            return;
        }

        if (GameData.GameLogic.IsViewerMode)
        {
            // Viewer mode selects only buildings that are not resource stashes. Outside viewer
            // mode, the result is passed on even when it is null.
            if (buildingSuper != null && !buildingSuper.isResourceStash())
            {
                NewBuildingMgr.Mgr.SetSelectBuilding(buildingSuper);
            }
        }
        else
        {
            NewBuildingMgr.Mgr.SetSelectBuilding(buildingSuper);
        }


        // In grid edit mode the tap ends after selection.
        if (GameData.GlobalData.bEditGrid)
        {
            return;
        }

        // Test to see if its usable
        int state = NewBuildingMgr.Mgr.CheckValid(BuildingType.None, new Vector2((float)FACESELECT.m_x, (float)FACESELECT.m_z), false);

        // Only terrain states from 0 up to Count - 3 open a build flow: with Count 6 that is 0 to
        // 3. Negative states do nothing.
        if (0 <= state && state < GameData.Instance.TerrainType.Count - 2)
        {
            int posid = Global_Func.GetGridIDByPos(FACESELECT.m_x, FACESELECT.m_z);
            if (posid < 0)
            {
                TUI.Msg("Out of range X= " + FACESELECT.m_x + " Z =" + FACESELECT.m_z);
                return;
            }
            else if (GameState.Instance.mUIHideController.lockInGameTap)
            {
                return;
            }
            else if (Global_Func.isProvince() || Global_Func.isWorld())
            {
                //大地图地块只能建一种建筑时直接打开建造窗口，否则打开建筑列表。
                if (ProvinceBuild(posid, state))
                {
                    return;
                }
            }
            // Also reached when ProvinceBuild returns false.
            CastleBuild(state, posid);
        }
    }

    /// <summary>
    /// Points the camera at the cell centre at height 15. Stare mode then makes IsUnableDisplay
    /// pause grid updates. It then opens the building list for this cell and terrain state.
    /// </summary>
    private void CastleBuild(int state, int posid)
    {
        if (GameData.GameLogic.IsViewerMode)
        {
            return;
        }

        Vector3 objPosition = FACESELECT.GetUnGridedLocationCenter(new Vector3(FACESELECT.m_x, 0, FACESELECT.m_z));
        objPosition.y = 15;
        GameState.Instance.SetCameraStareTarget(objPosition);

        UI_BuildingList win = UIWindowManager.Singleton.CreateWindow<UI_BuildingList>();
        win.mPosition = posid;
        win.Terrain = state;
        win.ShowDialogWindow();
    }

    /// <summary>
    /// Handles the tap only when the terrain state allows exactly one building type. Otherwise it
    /// returns false so the caller falls back to the building list.
    /// </summary>
    private bool ProvinceBuild(int posid, int state)
    {

        if (GameData.Instance.GetCanConstructBuildingCount(state) != 1)
        {
            return false;
        }

        BuildingType buildingType = UIConditionManager.GetBuildingTypeID(state);
        UI_Harvester_Build win = UIWindowManager.Singleton.CreateWindow<UI_Harvester_Build>();
        win.SetData(buildingType, 1, posid);
        win.ShowDialogWindow();

        return true;
    }

    public void OnDoubleTap(Vector2 fingerPos)
    {

    }

    /// <summary>
    /// Measured in real time, so pausing or scaling game time does not stop the updates.
    /// </summary>
    float lastUpdateFaceTime = 0;
    public void UpdateFaceSet(bool bForce)
    {
        if (IsUnableDisplay())
            return;

        // On iPhone, an unforced update with no touches clears validity but keeps the previous m_x
        // and m_z for the model refresh.
        if (!bForce && GameData.gamePlatform == RuntimePlatform.IPhonePlayer && FingerGestures.Touches.Count == 0)
        {
            FACESELECT.valid = false;
        }
        else
        {
            RaycastHit hit;
            Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
            // A miss within 1500 units leaves FACESELECT unchanged and skips the model refresh.
            if (!Physics.Raycast(ray, out hit, 1500))
            {
                // Ignore view outside of terrain
                return;
            }

            // Border offsets are removed to get grid-local coordinates. The raw hit point is kept
            // in m_fx and m_fz.
            float pointx = hit.point.x - FACESELECT.boaderwid;
            float pointz = hit.point.z - FACESELECT.boaderhei;
            FACESELECT.m_fx = hit.point.x;
            FACESELECT.m_fz = hit.point.z;
            int x = (int)(pointx / FACESELECT.grdwid);
            int z = (int)(pointz / FACESELECT.grdwid);


            GridInfo gridinfo = Global_Func.GetGridInfoByPos(x, z);
            if (gridinfo != null)
            {
                // The cell is replaced by the coordinates stored in the grid entry's posinfo.
                FACESELECT.m_x = gridinfo.posinfo.posx;
                FACESELECT.m_z = gridinfo.posinfo.posz;
            }
            else
            {
                FACESELECT.m_x = x;
                FACESELECT.m_z = z;
            }

            if (gridinfo == null)
            {
                FACESELECT.valid = false;
            }
            else if (Global_Func.GetCurrentGameState() == GAMESTATE.CASTLE)
            {
                // check having enough space 
                float lx = FACESELECT.m_x * FACESELECT.grdwid;
                float lz = FACESELECT.m_z * FACESELECT.grdwid;
                float ls = lx + 0.15f * gridinfo.posinfo.lengthx * FACESELECT.grdwid;
                float rs = lz + 0.15f * gridinfo.posinfo.lengthz * FACESELECT.grdwid;
                float le = lx + 0.85f * gridinfo.posinfo.lengthx * FACESELECT.grdwid;
                float re = lz + 0.85f * gridinfo.posinfo.lengthz * FACESELECT.grdwid;
                if (pointx >= ls && pointz >= rs && pointx <= le && pointz <= re)
                {
                    FACESELECT.valid = true;
                }
                else
                {
                    FACESELECT.valid = false;
                }
            }
            else
            {
                FACESELECT.valid = true;
            }
        }
        NewBuildingMgr mgr = NewBuildingMgr.Mgr;
        if (mgr != null)
        {
            mgr.UpdateBuildingOnMouseOver();
        }
        int state = NewBuildingMgr.Mgr.CheckValid(BuildingType.None, new Vector2((float)FACESELECT.m_x, (float)FACESELECT.m_z), false);
        // The state is recomputed even when the selection is invalid, so the marker model follows
        // the last stored cell.
        ModelState.SetStateModel(state, FACESELECT.m_x, FACESELECT.m_z);
    }
    public void Update()
    {
        // Limits the raycast and model refresh to about ten per second.
        float deltaTime = Time.realtimeSinceStartup - lastUpdateFaceTime;
        if (deltaTime > 0.1f)
        {
            lastUpdateFaceTime = Time.realtimeSinceStartup;
            UpdateFaceSet(false);
        }
    }
}
