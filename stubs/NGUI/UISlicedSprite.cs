// Stand-in for the NGUI toolkit: UISlicedSprite, a sprite stretched by nine-slicing.
/// <summary>
/// A sprite whose borders keep their size while the middle stretches to the scale.
/// </summary>
public class UISlicedSprite : UISprite
{
}
