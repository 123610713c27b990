// Stand-in for the NGUI toolkit: UIAtlas, the texture sheet that sprites are cut from.
using UnityEngine;

/// <summary>
/// A sprite sheet; its material carries the sheet's texture.
/// </summary>
public class UIAtlas : MonoBehaviour
{
    /// <summary>
    /// No atlas art ships, so an atlas carries a blank material.
    /// </summary>
    [SerializeField]
    private Material mMaterial = new Material();

    public Material spriteMaterial
    {
        get { return mMaterial; }
        set { mMaterial = value; }
    }
}
