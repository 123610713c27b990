// Stand-in for the NGUI toolkit: UIFilledSprite, a sprite drawn partly filled (progress bars).
/// <summary>
/// A sprite drawn only over part of its area, as a bar fills.
/// </summary>
public class UIFilledSprite : UISprite
{
}
