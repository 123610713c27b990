// Stand-in for the NGUI toolkit: UITexture, a widget drawing a whole texture.
using UnityEngine;

/// <summary>
/// A widget showing a whole texture; its scale is its size in pixels.
/// </summary>
public class UITexture : UIWidget
{
    private Texture mTexture;

    public Texture mainTexture
    {
        get { return mTexture; }
        set { mTexture = value; }
    }

    /// <summary>
    /// Sizes the widget to its texture's pixels, then rounds like any widget.
    /// </summary>
    public override void MakePixelPerfect()
    {
        if (mTexture != null)
        {
            Vector3 scale = transform.localScale;
            scale.x = mTexture.width;
            scale.y = mTexture.height;
            transform.localScale = scale;
        }
        base.MakePixelPerfect();
    }
}
