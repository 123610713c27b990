using UnityEngine;

/// <summary>
/// A texture widget that shows the texture resource named by spriteName, and can be greyed.
/// </summary>
public class UIFilledTexture : UITexture
{
    private string mSpriteName;

    public string spriteName
    {
        get
        {
            return mSpriteName;
        }
        set
        {
            mSpriteName = value;
            mainTexture = Resources.Load(value, typeof(Texture)) as Texture;
        }
    }

    /// <summary>
    /// Greys the texture out (true) or shows it in full colour.
    /// </summary>
    public void Gray(bool gray)
    {
        color = gray ? new Color(0.5f, 0.5f, 0.5f, color.a) : new Color(1f, 1f, 1f, color.a);
    }
}
