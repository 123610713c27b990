/*
 * Table item that shows one knight as a portrait sprite, a level label, a background sprite and a
 * frame sprite, found as named children in OnCreate. Setting Knight fills the portrait, level and
 * background from the data, or a placeholder set when it is null; the other setters change single
 * parts.
 */
using UnityEngine;

public class KnightAvatar : UITableItem
{
    private UISprite avatar;
    private UILabel lv;
    private UISprite bk;
    private UISprite frame;
    private Data_Knight mKnight;

    public override void OnCreate(Transform trans)
    {
        base.OnCreate(trans);
        // Expects children named avatar, bk, lv and frame; if one is missing, FindChild returns
        // null and the GetComponent call throws.
        avatar = transform.FindChild("avatar").GetComponent<UISprite>();
        bk = transform.FindChild("bk").GetComponent<UISprite>();
        lv = transform.FindChild("lv").GetComponent<UILabel>();
        frame = transform.FindChild("frame").GetComponent<UISprite>();        
    }

    public string Level
    {
        set
        {
            lv.text = value;
        }
    }

    public string Avatar
    {
        set
        {
            avatar.spriteName = value;
        }
    }

    public string Background
    {
        set
        {
            bk.spriteName = value;
        }
    }

    public string Frame
    {
        set
        {
            frame.spriteName = value;
        }
    }

    public Data_Knight Knight
    {
        set
        {
            mKnight = value;

            if (mKnight != null)
            {               
                avatar.spriteName = mKnight.Portrait.ToString();
                lv.text = mKnight.Level.ToString();
                bk.spriteName = Global_Func.GetKnightBKSpriteName(mKnight);
            }
            else
            {
                avatar.spriteName = "10000";
                lv.text = "?";
                bk.spriteName = Global_Func.GetKnightBKSpriteName(null);
            }

            // Resizes the portrait to its new sprite's native size in both branches.
            avatar.MakePixelPerfect();
        }
        get 
        {
            return mKnight;
        }
    }
}
