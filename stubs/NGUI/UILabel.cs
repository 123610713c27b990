// Stand-in for the NGUI toolkit: UILabel, a widget showing a line or block of text.
using System.Text.RegularExpressions;
using UnityEngine;

/// <summary>
/// A text widget. Its scale is the font's pixel size, so relativeSize is the printed size in
/// lines and font heights: a wide (CJK, full-width) character advances one height, any other half.
/// Colour tags ([rrggbb], [-]) print nothing, and lineWidth (pixels) wraps the text at spaces.
/// </summary>
public class UILabel : UIWidget
{
    private static readonly Regex sColorTag = new Regex(@"\[([0-9a-fA-F]{6}|-)\]");

    private string mText = string.Empty;
    private int mLineWidth;

    public string text
    {
        get { return mText; }
        set { mText = value ?? string.Empty; }
    }

    /// <summary>
    /// Maximum width of a line in pixels; 0 does not wrap.
    /// </summary>
    public int lineWidth
    {
        get { return mLineWidth; }
        set { mLineWidth = value; }
    }

    public override Vector2 relativeSize
    {
        get
        {
            float scale = transform.localScale.x;
            string printed = sColorTag.Replace(mText.Replace("\\n", "\n"), string.Empty);
            Vector2 size = printed.Length == 0 ? Vector2.one
                : Measure(printed, (mLineWidth > 0 && scale > 0f) ? mLineWidth / scale : 0f);
            size.x = Mathf.Max(size.x, scale > 1f ? mLineWidth / scale : 1f);
            size.y = Mathf.Max(size.y, 1f);
            return size;
        }
    }

    /// <summary>
    /// Width of the widest line and the number of lines, wrapping at maxWidth (0 for none).
    /// </summary>
    private static Vector2 Measure(string printed, float maxWidth)
    {
        float widest = 0f;
        int lines = 0;
        foreach (string paragraph in printed.Split('\n'))
        {
            ++lines;
            float width = 0f;
            float widthAtSpace = -1f;
            foreach (char c in paragraph)
            {
                float advance = Advance(c);
                if (maxWidth > 0f && width > 0f && width + advance > maxWidth)
                {
                    ++lines;
                    if (c == ' ')
                    {
                        widest = Mathf.Max(widest, width);
                        width = 0f;
                        widthAtSpace = -1f;
                        continue;
                    }
                    if (widthAtSpace > 0f)
                    {
                        // The word being written moves down to the new line.
                        widest = Mathf.Max(widest, widthAtSpace - Advance(' '));
                        width -= widthAtSpace;
                    }
                    else
                    {
                        widest = Mathf.Max(widest, width);
                        width = 0f;
                    }
                    widthAtSpace = -1f;
                }
                width += advance;
                if (c == ' ') widthAtSpace = width;
            }
            widest = Mathf.Max(widest, width);
        }
        return new Vector2(widest, lines);
    }

    private static float Advance(char c)
    {
        return c >= '\u1100' ? 1f : 0.5f;
    }
}
