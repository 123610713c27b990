/// <summary>
/// Categories start at Misc = 1, so SpeedUp is 2 and RareItems 5.
/// </summary>
public enum ItemCategory
{
    Misc = 1,
    SpeedUp,
    Combat,
    Bundles,
    RareItems
}
