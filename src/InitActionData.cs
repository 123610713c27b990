/// <summary>
/// An action queued on a territory that runs, with its user state, once the territory's scene is
/// built (see Territory.InitTerritoryActions).
/// </summary>
public class InitActionData
{
    public System.Action<object> Action;
    public object UserState;
}
