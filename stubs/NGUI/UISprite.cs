// Stand-in for the NGUI toolkit: UISprite, a widget drawing one named sprite of an atlas.
using UnityEngine;

/// <summary>
/// A widget showing the sprite spriteName of its atlas; its scale is its size in pixels.
/// </summary>
public class UISprite : UIWidget
{
    private UIAtlas mAtlas;
    private string mSpriteName = string.Empty;

    public UIAtlas atlas
    {
        get { return mAtlas; }
        set { mAtlas = value; }
    }

    public string spriteName
    {
        get { return mSpriteName; }
        set { mSpriteName = value ?? string.Empty; }
    }
}
