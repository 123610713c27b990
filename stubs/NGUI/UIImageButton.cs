// Stand-in for the NGUI toolkit: UIImageButton, a button that swaps its sprite on hover and press.
using UnityEngine;

/// <summary>
/// Shows normalSprite, hoverSprite or pressedSprite on its target sprite as the pointer moves
/// over it (OnHover) and presses it (OnPress).
/// </summary>
public class UIImageButton : MonoBehaviour
{
    public UISprite target;
    public string normalSprite;
    public string hoverSprite;
    public string pressedSprite;

    private void Awake()
    {
        FindTarget();
    }

    private void OnEnable()
    {
        if (target != null) target.spriteName = normalSprite;
    }

    private void Start()
    {
        FindTarget();
    }

    private void OnHover(bool isOver)
    {
        if (enabled && target != null)
        {
            target.spriteName = isOver ? hoverSprite : normalSprite;
            target.MakePixelPerfect();
        }
    }

    private void OnPress(bool pressed)
    {
        if (enabled && target != null)
        {
            target.spriteName = pressed ? pressedSprite : normalSprite;
            target.MakePixelPerfect();
        }
    }

    /// <summary>
    /// The sprite the button's prefab links: the first sprite below the button, else its child
    /// "Background" (which a placeholder prefab creates on lookup).
    /// </summary>
    private void FindTarget()
    {
        if (target != null) return;
        UISprite[] sprites = GetComponentsInChildren<UISprite>();
        target = sprites.Length > 0 ? sprites[0] : null;
        if (target == null)
        {
            Transform background = transform.FindChild("Background");
            if (background != null) target = background.GetComponent<UISprite>();
        }
    }
}
