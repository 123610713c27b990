/// <summary>
/// Index into UIWindowManager.AnchorObject for anchors that are not window anchors.
/// </summary>
public enum AnchorType
{
    DynamicUI = 9,
}
