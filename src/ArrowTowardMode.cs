/// <summary>
/// 箭头方向
/// </summary>
public enum ArrowTowardMode
{
    /// <summary>
    /// Values are implicit, 0 to 3 in listed order, so inserting a member shifts those after it.
    /// </summary>
    Left,
    Right,
    RightDown,
    LeftUp,
}
