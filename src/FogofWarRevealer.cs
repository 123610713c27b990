/*
 * Links a fog-of-war mesh object to per-scene territory fog state. Init caches the scene's fog
 * object and creates a FogofWar helper; LoadFogData then clears fog for cells the territory
 * reports as not fogged and opens fog around the town center. Cell changes are staged in the
 * helper (0 revealed, 1 fogged) and only show when ApplyColor runs. Init must run first, since
 * most other methods use what it stores.
 */
using UnityEngine;
using System;

public class FogofWarRevealer
{
    public GameObject mFogofWar = null;
    Mesh mFogofWarMesh;
    FogofWar mFogofWarScript;

    public int mBorderZ;
    public int mBorderX;
    
    public Vector3 mTownCenter;
    
	public FogofWarRevealer ()
	{
	}

    public void Init()
    {
        mFogofWar = GameState.Instance.mFogOfWar;
        mFogofWarMesh = mFogofWar.GetComponent<MeshFilter>().mesh;


        mFogofWarScript = new FogofWar();

        // Grid index of the fog object's origin: world position divided by cell width, truncated
        // toward zero; for example z = 25 with a width of 10 gives 2.
        mBorderZ = (Int32)(mFogofWar.transform.position.z / FACESELECT.grdwid);
        mBorderX = (Int32)(mFogofWar.transform.position.x / FACESELECT.grdwid);

        mFogofWarScript.Init();
    }

    public void  OnMouseClick(Vector3 mouseDownPos)
    {
        // Adds the map's start offset, in whole cells, to the selected cell to get map-wide grid
        // coordinates.
        int x = FACESELECT.m_x + (Global_Func.GetMapConfig().startX / FACESELECT.grdwid);
        int z = FACESELECT.m_z + (Global_Func.GetMapConfig().startZ / FACESELECT.grdwid);

        // In viewer mode the dialog never opens, even for an eligible cell.
        if (
            IsAbleSendArmy(x, z) &&
            !GameData.GameLogic.IsViewerMode)
        {
                SendArmy();
        }
    }

    /// <summary>
    /// Truncates the world position to grid cells and has the territory open fog there; the fog
    /// mesh is not changed here.
    /// </summary>
    public void InitialReveal(Int32 sence,Vector3 InitialPos)
    {
        float x = InitialPos.x;
        float z = InitialPos.z;
        int xplot = (int)(x / FACESELECT.grdwid);
        int zplot = (int)(z / FACESELECT.grdwid);

        GameData.GameLogic.CurrentTerritory.OpenFog(sence, xplot, zplot);
    }

    public void InitialFog()
    {
        bool hasData = false;
        // Stages every cell whose territory fog status is false as revealed (0), without applying
        // it yet.
        for (int j = 0; j < Global_Func.GetMapConfig().mapHeightCount; j++)
            for (int i = 0; i < Global_Func.GetMapConfig().mapWidthCount; i++)
            {
                int grid_x = i;
                int grid_y = j;
                if (!GameData.GameLogic.CurrentTerritory.GetGridFogStatus((int)GameData.GameLogic.CurrentScene, grid_x, grid_y))
                {

                    mFogofWarScript.SetfogColor(grid_x, grid_y, 0f, false);
                    hasData = true;
                }
            }
        // Applies staged colours once, and only if at least one cell changed.
        if (hasData)
        {
            mFogofWarScript.ApplyColor();
        }
    }


    public void HideorRevealFog(Boolean quickReveal)
    {
       
        // True activates the fog object; false hides it entirely.
        mFogofWar.active = quickReveal;
       
    }

    public void InitialFogByCheatWin()
    {
        // With the cheat on, the fog object is deactivated; with it off, the object is left
        // unchanged.
        if (GameData.Instance.mFogCheat)
        {
            HideorRevealFog(!GameData.Instance.mFogCheat);
        }
        
    }

    public void LoadFogData(BuildingUnion TownCenter, Int32 Scene)
    {
        InitialFogByCheatWin();
        InitialFog();

        // Opening around the town center is skipped if any link in the chain is null.
        if (null != TownCenter &&
            null != TownCenter.mSurface &&
            null != TownCenter.mSurface.sceneObj)
        {
            InitialReveal(Scene, TownCenter.mSurface.sceneObj.transform.position);
            mTownCenter = TownCenter.mSurface.sceneObj.transform.position;
        }

    }

    
    /// <summary>
    /// True only when the cell itself fails IsAbleSetFogColor and at least one of its four
    /// neighbours passes it.
    /// </summary>
    public bool IsAbleSendArmy(int GridX, int GridZ)
    {
        if (mFogofWarScript.IsAbleSetFogColor(GridX + 1, GridZ) &&
            mFogofWarScript.IsAbleSetFogColor(GridX - 1, GridZ) &&
            mFogofWarScript.IsAbleSetFogColor(GridX, GridZ + 1) &&
            mFogofWarScript.IsAbleSetFogColor(GridX, GridZ - 1) &&
            mFogofWarScript.IsAbleSetFogColor(GridX, GridZ))
        {
           return false;
        }

        if (!mFogofWarScript.IsAbleSetFogColor(GridX + 1, GridZ)&&
           !mFogofWarScript.IsAbleSetFogColor(GridX - 1, GridZ) &&
           !mFogofWarScript.IsAbleSetFogColor(GridX, GridZ + 1) &&
           !mFogofWarScript.IsAbleSetFogColor(GridX, GridZ - 1) &&
           !mFogofWarScript.IsAbleSetFogColor(GridX, GridZ))
        {
            return false;
        }
        if (mFogofWarScript.IsAbleSetFogColor(GridX, GridZ))
        {
            return false;
        }

        return true;
    }
    public void SendArmy()
    {
        // Uses the cell currently selected in FACESELECT, not an argument.
        Int32 buildid = Global_Func.GetGridIDByPos(FACESELECT.m_x, FACESELECT.m_z);
        Vector3 worldpos = FACESELECT.GetUnGridedLocationCenter(new Vector3(FACESELECT.m_x, 0.0f, FACESELECT.m_z));
        UI_Barbarian_Info window = UIWindowManager.Singleton.CreateWindow<UI_Barbarian_Info>();
        window.Model = FaceModel.UnchartedRgion;
        window.BuildPostion = buildid;
        window.WorldPostion = worldpos;
        POSINFO info = Global_Func.GetGridPosition(buildid, false);
        window.Title = string.Format("{0} ({1},{2})", GameData.Language["TEXTID_BUILDING_NAME_UnknownLand"], info.posx, info.posz);
        window.Content = GameData.Language["TEXTID_BUILDING_CONTENT_UnknownLand"];
        window.Picture = "UntamedLand_Icon";
        window.ShowDialogWindow();
    }

    /// <summary>
    /// Staged only; call ApplyRevalFogOfWar afterwards to make it visible.
    /// </summary>
    public void DelayRevealFogOFWarAt(int x, int y)
    {
        mFogofWarScript.SetfogColor(x, y, 0f, false);
    }

    public void DelayResetFogOFWarAt(int x, int y)
    {
        mFogofWarScript.SetfogColor(x, y, 1f, false);
    }

    /// <summary>
    /// Commits staged colours, then notifies the view manager that the view position changed.
    /// </summary>
    public void ApplyRevalFogOfWar()
    {
        mFogofWarScript.ApplyColor();
        GameState.Instance.ViewManager.OnViewPositionChanged();
    }
}
