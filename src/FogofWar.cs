/*
 * Builds a flat fog mesh over the scene and paints a fog texture onto it, with each scene grid
 * cell mapped to a block of texture pixels. Init must run first: it finds the fog object, creates
 * the texture and sizes the per-cell pixel block. It then fills the mesh's vertices, UVs and
 * triangles in that order and fills the texture with opaque black. SetfogColor later writes an
 * alpha into one cell's pixel block, offset by the revealer's border, and uploads the texture at
 * once or leaves that to ApplyColor after several writes.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class FogofWar
{
    public Material mFogofWarMaterial;
    public Texture2D mTexture;
    Mesh mFogMesh;
    GameObject mGameObj;
    float mFogMaterialAlpha=1;
    /// <summary>
    /// With 2 by 2 vertices the mesh is a single quad of two triangles, mGridSize long on each
    /// side.
    /// </summary>
    int mGridXNum=2;
    int mGridZNum=2;
    public float mGridSize=512f*5;
    public int mPreGridXPixNumber;
    public int mPreGridZPixNumber;
    float RAYCAST_HEIGHT = 2000;
    public int mTextureHeight=512;
    public int mTextureWidth=512;
    public List<Vector3> mVerticesList=new List<Vector3>();
    public List<int> mTriangsList = new List<int>();
    public List<Vector2> mPixelListToRevealed = new List<Vector2>();

    public FogofWar()
    {
    }

    public void Init()
    {

        mGameObj= GameObject.Find("Fog-Of-War");
        mTexture = new Texture2D(128,128,TextureFormat.ARGB32,false);
        mFogofWarMaterial = AOCSettings.Singleton.mFogofWarMaterial;
        mFogMesh = mGameObj.GetComponent<MeshFilter>().mesh;
        // Pixels per grid cell: the texture spans mGridSize world units over mTextureWidth pixels,
        // so with the defaults (2560 units over 512 pixels, 5 units per pixel) a cell width of 50
        // gives 10 pixels.
        mPreGridXPixNumber =(int)( FACESELECT.grdwid / (mGridSize/mTextureWidth));
        mPreGridZPixNumber = (int)(FACESELECT.grdwid / (mGridSize/mTextureHeight));

        // The mesh is cleared before new vertices are assigned, because Unity rejects a vertex
        // array that the existing triangles index past.
        mFogMesh.Clear();
        GetFogMeshVertices();
        GetFogMeshUV();
        GetFogMeshTriangs();
        SetFogMesh();
    }
    //获取顶点
    public Vector3 VerticePosition(Vector3 pos,float x,float z)
    {
        RaycastHit raycastHit = new RaycastHit();
     
        // Casts straight down from RAYCAST_HEIGHT at the offset point; the result keeps the local
        // x and z with the hit height, which is 0 when nothing is hit because raycastHit keeps its
        // default.
        Ray ray = new Ray(new Vector3(x+pos.x, RAYCAST_HEIGHT, z+pos.z), -Vector3.up);
        Physics.Raycast(ray, out raycastHit, Mathf.Infinity);
        Vector3 p=new Vector3(x,raycastHit.point.y,z);
        return p;
    }

    #region 设置Mesh
    //获取顶点
    public void GetFogMeshVertices()
    {
        for (int z = 0; z < mGridZNum; z++)
        {
            for (int x = 0; x < mGridXNum; x++)
            {
                // Vertices are laid out row by row along x, so vertex (x, z) sits at index x + z *
                // mGridXNum, which the triangle indices rely on.
                mVerticesList.Add(new Vector3(x * mGridSize, GameState.Instance.mCurGameArea.currentGameAreaHeight, z * mGridSize));
                
            }
        }
 
        mFogMesh.vertices = mVerticesList.ToArray();
    }
    //获取UV
    public void GetFogMeshUV()
    {
        Vector2[] uv = new Vector2[this.mVerticesList.Count];
        for (int i = 0; i < uv.Length; ++i)
        {
            // UVs run from 0 to 1 across the mesh, so the whole texture stretches over mGridSize.
            uv[i] = new Vector2(this.mVerticesList[i].x / mGridSize, this.mVerticesList[i].z / mGridSize);
        }
        mFogMesh.uv = uv;
    }
    //获取三角形顶点顺序
    public void GetFogMeshTriangs()
    {
        for (int i = 0; i < mGridZNum - 1; ++i)
        {
            for (int j = 0; j < mGridXNum - 1; ++j)
            {
                // p1 is the cell's corner in row i and p2 the same corner in row i+1; the two
                // triangles share the p1 to p2+1 diagonal.
                int p1 = j + i * mGridXNum;
                int p2 = j + (i + 1) * mGridXNum;
                mTriangsList.Add(p1);
                mTriangsList.Add(p2);
                mTriangsList.Add(p2 + 1);
                mTriangsList.Add(p1);
                mTriangsList.Add(p2 + 1);
                mTriangsList.Add(p1 + 1);
            }
        }
        mFogMesh.triangles = mTriangsList.ToArray();
        mFogMesh.RecalculateNormals();
        mFogMesh.RecalculateBounds();
    }
    public void SetFogMesh()
    {
        // Replaces the 128 by 128 texture created in Init with the configured size before it is
        // filled.
        mTexture.Resize(mTextureHeight, mTextureWidth, TextureFormat.ARGB32, false);
        mGameObj.renderer.castShadows = false;
        mGameObj.renderer.receiveShadows = false;
        mGameObj.renderer.material = mFogofWarMaterial;
        mGameObj.renderer.material.mainTexture = mTexture;
        mGameObj.renderer.material.shader = Shader.Find("AOC/Fog-of-War");
        for (int y = 0; y < mTexture.height; y++)
        {
            for (int x = 0; x < mTexture.width; x++)
            {
                Color pixelColor = new Color(0, 0, 0, mFogMaterialAlpha);
                mTexture.SetPixel(x, y, pixelColor);
            }
        }
        mTexture.Apply();
    }
    /// <summary>
    /// 外部调用直接设置整个格子颜色
    /// </summary>
    /// <param name="x"></param>
    /// <param name="z"></param>
    public bool IsAbleSetFogColor(int x, int z)
    {
        if (x < 0 || z < 0)
        {
            
            return false;
        }
        // A cell whose fog status is already set for the current scene is not painted, and neither
        // are negative coordinates.
        if (GameData.GameLogic.CurrentTerritory.GetGridFogStatus((int)GameData.GameLogic.CurrentScene, x, z))
        {
           
            return false;
        }
        return true;
    }
    public void SetfogColor(int x, int z, float FogColorAlpha,bool doApply)
    {
        FogofWarRevealer rerealer=GameState.Instance.mCurGameArea.mFogOfWarRevealer;
        if(rerealer==null)
            return;



        // Removes the revealer's border offset to turn scene grid coordinates into mesh-relative
        // ones.
        z -= rerealer.mBorderZ;
        x -= rerealer.mBorderX;
        {
            int gridStartZ = mPreGridZPixNumber * z;
            int gridStartX = mPreGridXPixNumber * x;

            Color pixelColor = new Color(0, 0, 0, FogColorAlpha);
            // Paints one cell's block of pixels; with 10 pixels per cell, cell (2,3) after the
            // offset covers x 20 to 29 and z 30 to 39.
            for (int j = gridStartZ; (gridStartZ <= j && j < (gridStartZ + mPreGridZPixNumber)); j++)
            {
                for (int i = gridStartX; (gridStartX <= i && i < (gridStartX + mPreGridXPixNumber)); i++)
                {
                    mTexture.SetPixel(i, j, pixelColor);
                }
            }
            // Callers painting many cells can pass false and call ApplyColor once, because each
            // Apply uploads the whole texture.
            if (doApply)
            {
                mTexture.Apply();
            }
        }
   
    }

    public void ApplyColor()
    {
        mTexture.Apply();
    }

    #endregion
}
