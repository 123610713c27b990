using UnityEngine;

/// <summary>
/// A knight's portrait in a report: the portrait with level, and the knight's name under it in
/// the child name.
/// </summary>
public class ReportKnightAvatar : KnightAvatar
{
    private UILabel lbl_name;

    public override void OnCreate(Transform trans)
    {
        base.OnCreate(trans);
        lbl_name = transform.FindChild("name").GetComponent<UILabel>();
    }

    public new Data_Knight Knight
    {
        get
        {
            return base.Knight;
        }
        set
        {
            base.Knight = value;
            lbl_name.text = value == null ? string.Empty : value.Name;
        }
    }
}
