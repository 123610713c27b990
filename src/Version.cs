/// <summary>
/// The client's own version: sent with every version query and territory login, shown on the login
/// and option screens, and checked against the version the version server suggests.
/// </summary>
public static class Version
{
    public const string current = "1.0.0";

    public static string Text
    {
        get
        {
            return "Ver " + current;
        }
    }

    /// <summary>
    /// True when this client is at least the suggested version, comparing the dot-separated parts
    /// as numbers from the left ("1.2.10" is newer than "1.2.9"); a missing part counts as 0.
    /// </summary>
    public static bool VerfiryResource(string suggest)
    {
        string[] mine = current.Split('.');
        string[] theirs = suggest.Split('.');
        int count = System.Math.Max(mine.Length, theirs.Length);
        for (int i = 0; i < count; i++)
        {
            int a = i < mine.Length ? ParsePart(mine[i]) : 0;
            int b = i < theirs.Length ? ParsePart(theirs[i]) : 0;
            if (a != b)
            {
                return a > b;
            }
        }
        return true;
    }

    private static int ParsePart(string part)
    {
        int value;
        int.TryParse(part.Trim(), out value);
        return value;
    }
}
