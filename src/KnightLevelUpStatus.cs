/// <summary>
/// Defines status codes 0 to 3 for a knight level-up, each with a matching message string. ToString
/// indexes the array directly, so a code outside 0 to 3 throws IndexOutOfRangeException.
/// </summary>
public static class KnightLevelUpStatus
{
    public const int Succ = 0;
    public const int Failed = 1;
    public const int NotLevelUp = 2;
    public const int Defult = 3;

    public static string[] KnightLevelUpStatusStr = new string[]{
        " Level up Successfully!",
        " Level up Failed!",
        " Not Level up!",
        " Level up Default!"

    };
    public static string ToString(int status)
    {
        return KnightLevelUpStatusStr[status];
    }
}
