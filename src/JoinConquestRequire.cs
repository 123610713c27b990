/*
 * Table row for one join requirement: OnCreate looks up a number label and an image sprite, and
 * the color setter tints only the number label.
 */
using UnityEngine;

//参加战役要求类
public class JoinConquestRequire : UITableItem
{
    public enum ConquesRequrie
    {
        Resources,//资源需求
        Military  //军事等级需求
    }
    //参战资源需求状态
    public UILabel lbl_number;

    public UISlicedSprite pic_image;

    public Color color { set { lbl_number.color = value; } }

    //创建控件
    public override void OnCreate(Transform trans)
    {
        base.OnCreate(trans);
        lbl_number = transform.FindChild("lbl_number").GetComponent<UILabel>();
        pic_image = transform.FindChild("pic_image").GetComponent<UISlicedSprite>();
    }
}
