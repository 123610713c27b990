/// <summary>
/// Screen corner a quest tip can point to instead of a control.
/// </summary>
public enum ArchorEnum
{
    Invalid = 0,
    RightBottom = 1,
}
