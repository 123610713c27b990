/// <summary>
/// Default to IgoreRaycast take 0–2; UI = 1&lt;&lt;3 gives 8, between Water 4 and FogOfWar 9.
/// </summary>
public enum GameLayer
{
    Default,
    TransparentFX,
	IgoreRaycast,
    
	Water = 4,
	UI      = 1<<3,
	FogOfWar = 9,
	UIRoot = 10,
}
