/*
 * Represents one row of the mail list. OnCreate binds the tick button and three labels by child
 * name, then routes clicks on the tick button to Select and clicks on the whole row to Click. Each
 * callback passes the row itself, so one owner can handle every row.
 */
using System;
using UnityEngine;

/// <summary>
/// 邮件列表一行的数据组件
/// </summary>
public class UI_MessageData : UITableItem
{
    #region UI组件
    public UIImageButton btn_selected;
    public UILabel lbl_subject_data;
    public UILabel lbl_object_data;
    public UILabel lbl_value_data;
    #endregion

    private bool _isSelected = false;
    /// <summary>
    /// Setting this swaps the tick button's sprites. When selected, the button shows
    /// "Select_button_2" normally and "Select_button_1" on hover; when unselected, the reverse.
    /// Pressed always shows "Select_button_2". The Background child's sprite is not touched here.
    /// </summary>
    public bool IsSelected
    {
        get { return _isSelected; }
        set
        {
            _isSelected = value;
            btn_selected.normalSprite = value ? "Select_button_2" : "Select_button_1";
            btn_selected.hoverSprite = value ? "Select_button_1" : "Select_button_2";
            btn_selected.pressedSprite = "Select_button_2";
        }
    }

    public bool IsReaded;

    public int MsgID;

    public Action<UI_MessageData> Select;
    public Action<UI_MessageData> Click;

    /// <summary>
    /// Must run before any property setter, because the setters all write to the fields bound here.
    /// </summary>
    public override void OnCreate(Transform trans)
    {
        base.OnCreate(trans);

        btn_selected = transform.FindChild("btn_selected").GetComponent<UIImageButton>();
        lbl_subject_data = transform.FindChild("lbl_subject_data").GetComponent<UILabel>();
        lbl_object_data = transform.FindChild("lbl_object_data").GetComponent<UILabel>();
        lbl_value_data = transform.FindChild("lbl_value_data").GetComponent<UILabel>();
        UIToolkits.AddChildComponentMouseClick(btn_selected.gameObject, OnSelect);
        UIToolkits.AddChildComponentMouseClick(trans.gameObject, OnClick);
    }

    /// <summary>
    /// Write-only. Sets the normal sprite to the value and hover to the current pressed sprite,
    /// then redraws the Background child with the new normal sprite.
    /// </summary>
    public string Reset
    {
        set
        {
            btn_selected.normalSprite = value;
            btn_selected.hoverSprite = btn_selected.pressedSprite;
            UIToolkits.GetChildComponent<UISprite>(btn_selected.gameObject.transform, "Background").spriteName = btn_selected.normalSprite;
        }
    }

    /// <summary>
    /// Write-only. Applies one colour to all three labels.
    /// </summary>
    public Color SetColor
    {
        set
        {
            lbl_subject_data.color = value;
            lbl_object_data.color = value;
            lbl_value_data.color = value;
        }
    }

    void OnSelect(object sender, UIMouseClick.ClickArgs args)
    {
        if (Select != null)
            Select(this);
    }

    void OnClick(object sender, UIMouseClick.ClickArgs args)
    {
        if (Click != null)
            Click(this);
    }
}
