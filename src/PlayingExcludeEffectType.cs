/// <summary>
/// Which effect a UIEffectPlayer is playing.
/// </summary>
public enum PlayingExcludeEffectType
{
    None,
    ShowEffect,
    HideEffect,
}
