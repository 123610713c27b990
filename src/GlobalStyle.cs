using UnityEngine;

/// <summary>
/// Shared UI colours.
/// </summary>
public class GlobalStyle
{
    /// <summary>
    /// Colour from 0-255 channel values, fully opaque.
    /// </summary>
    public static Color MakeColor(int r, int g, int b)
    {
        return new Color(r / 255f, g / 255f, b / 255f, 1f);
    }
}
