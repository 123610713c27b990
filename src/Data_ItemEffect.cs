/// <summary>
/// What an item does when used, keyed by EffectID.
/// </summary>
public class Data_ItemEffect
{
    public Data_ItemEffect()
    { }

    public int EffectID { get; set; }
    public ItemEffectType Type { get; set; }

    /// <summary>
    /// True for effects used on one building, knight or fortress (speed-up, rename, scout,
    /// teleport); the others apply to the whole territory.
    /// </summary>
    public bool IsTargeted()
    {
        switch (Type)
        {
            case ItemEffectType.TimeSpeed:
            case ItemEffectType.RenameKnight:
            case ItemEffectType.RenameFortress:
            case ItemEffectType.InstantScout:
            case ItemEffectType.TeleportBuilding:
                return true;
        }
        return false;
    }
}
