/*
 * A selectable fortress entry in a UI table. OnCreate binds the sprite and three labels from named
 * children and makes sure the object has a UITouchClick. It then forwards each touch to the public
 * Click action with this item, so the list owner knows which fortress was tapped.
 */
using System;

internal class Fortress : UITableItem
{
    public UIFilledTexture sprite;
    public UILabel lbl_name;
    public UILabel lbl_lv_data;
    public UILabel lbl_position;
    public int BuildingID;
    public override void OnCreate(UnityEngine.Transform trans)
    {
        base.OnCreate(trans);
        sprite = (transform.FindChild("sprite") as UnityEngine.Transform).GetComponent<UIFilledTexture>();
        lbl_name = (transform.FindChild("lbl_name") as UnityEngine.Transform).GetComponent<UILabel>();
        lbl_lv_data = (transform.FindChild("lbl_lv_data") as UnityEngine.Transform).GetComponent<UILabel>();
        lbl_position = (transform.FindChild("lbl_position") as UnityEngine.Transform).GetComponent<UILabel>();
        UITouchClick touchClick = gameObject.GetComponent<UITouchClick>();
        if (null == touchClick)
            touchClick = gameObject.AddComponent<UITouchClick>();
        // Removing the handler before adding it keeps a single subscription if OnCreate runs again
        // on the same object.
        touchClick.Click -= this.OnClick;
        touchClick.Click += this.OnClick;
    }

    public System.Action<Fortress> Click;

    void OnClick(object sender, UITouchClick.ClickArgs args)
    {
        if (Click != null)
            Click(this);
    }
}
