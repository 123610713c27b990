using UnityEngine;

/// <summary>
/// One cost entry: an icon and an amount, as in the upgrade, build and training requirements.
/// The child objects type and num must exist under its transform.
/// </summary>
public class ResourceReq : UITableItem
{
    private UISprite type;
    private UILabel num;

    public override void OnCreate(Transform trans)
    {
        base.OnCreate(trans);
        type = transform.FindChild("type").GetComponent<UISprite>();
        num = transform.FindChild("num").GetComponent<UILabel>();
    }

    public string spriteName
    {
        set
        {
            type.spriteName = value;
        }
    }

    public string text
    {
        set
        {
            num.text = value;
        }
    }

    /// <summary>
    /// Colour of the amount, e.g. red when the player has too little.
    /// </summary>
    public Color color
    {
        set
        {
            num.color = value;
        }
    }

    public float Alpha
    {
        set
        {
            type.alpha = value;
            num.alpha = value;
        }
    }
}
