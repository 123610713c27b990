/// <summary>
/// 方向
/// </summary>
public enum Orientation
{
    /// <summary>
    /// Front 0, Right 1, Back 2, Left 3: adding 2 modulo 4 gives the opposite side.
    /// </summary>
    Front,
    Right,
    Back,
    Left
}
