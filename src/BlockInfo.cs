using UnityEngine;

/// <summary>
/// A terrain block placed on the world map: the cells it covers and its scene object, shown when
/// it crosses the view.
/// </summary>
public class BlockInfo
{
    private float mLengthX;
    private float mLengthY;
    private int mXMin;
    private int mYMin;
    private int mXMax;
    private int mYMax;

    public BlockInfo(float lengthX, float lengthY, int xMin, int yMin, int xMax, int yMax)
    {
        mLengthX = lengthX;
        mLengthY = lengthY;
        mXMin = xMin;
        mYMin = yMin;
        mXMax = xMax;
        mYMax = yMax;
    }

    /// <summary>
    /// Block kind, from the last three digits of its name.
    /// </summary>
    public int Type;

    public GameObject BlockObj;

    /// <summary>
    /// Name of the ground piece under the block.
    /// </summary>
    public string GroundName;

    /// <summary>
    /// True when the block's cells overlap the view rectangle.
    /// </summary>
    public bool IsCrossOver(int xMin, int yMin, int xMax, int yMax)
    {
        return mXMin <= xMax && mXMax >= xMin && mYMin <= yMax && mYMax >= yMin;
    }

    /// <summary>
    /// Places the block object over the centre of its cells and shows it.
    /// </summary>
    public void ShowBlock(int gridSize)
    {
        if (BlockObj == null)
        {
            return;
        }
        BlockObj.transform.position = new Vector3((mXMin + mLengthX / 2f) * gridSize, 0f, (mYMin + mLengthY / 2f) * gridSize);
        BlockObj.active = true;
    }

    public void HideGround()
    {
        if (BlockObj != null)
        {
            BlockObj.active = false;
        }
    }
}
