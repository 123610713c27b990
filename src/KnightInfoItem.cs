using UnityEngine;

/// <summary>
/// A knight row: the knight's portrait and name. A null knight shows the placeholder portrait and
/// no name. The children knight_avatar and lbl_name must exist under its transform.
/// </summary>
public class KnightInfoItem : UITableItem
{
    private KnightAvatar avatar;
    private UILabel lbl_name;
    private Data_Knight mKnight;

    public override void OnCreate(Transform trans)
    {
        base.OnCreate(trans);
        avatar = new KnightAvatar();
        avatar.OnCreate(transform.FindChild("knight_avatar"));
        lbl_name = transform.FindChild("lbl_name").GetComponent<UILabel>();
    }

    public virtual Data_Knight Knight
    {
        get
        {
            return mKnight;
        }
        set
        {
            mKnight = value;
            avatar.Knight = value;
            lbl_name.text = value == null ? string.Empty : value.Name;
        }
    }
}
