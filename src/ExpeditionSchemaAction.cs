/// <summary>
/// Members count up implicitly from Battle = 1, so Expedition is 5.
/// </summary>
public enum ExpeditionSchemaAction
{
    Battle = 1,
    Build,
    Scout,
    DeDefense,
    Expedition
}
