/*
 * Row widget for one campaign in a selectable list. OnCreate binds its child sprites and labels by
 * name and hooks a touch handler, and each tap is passed on through the Click delegate with the
 * row itself as the argument. The data fields have no behaviour of their own here;
 * UI_InviteCampaignList fills them, reads them back when drawing and uses them when a row is
 * selected.
 */
using System;
using UnityEngine;

class Campaign : UITableItem
{
    public UISlicedSprite sprite_bk;

    public UISlicedSprite sprite_select;

    public UISprite sprite_icon;

    public UILabel lbl_name;

    public UILabel lbl_rank;

    public UILabel lbl_rank_data;

    public UILabel lbl_player;

    public UILabel lbl_player_data;

    public int ID;

    public string Name { get; set; }

    public string Time;

    public float SendTime;
    /// <summary>
    /// 战役开始时间
    /// </summary>
    public DateTime Active;
    /// <summary>
    /// 战役当前玩家数量
    /// </summary>
    public int Joins;
    /// <summary>
    /// 战役容纳玩家数量上限值
    /// </summary>
    public int Limit;
    /// <summary>
    /// 自己战役排名
    /// </summary>
    public int PlayerRank;

    public bool IsEnable;

    public Action<Campaign> Click;

    /// <summary>
    /// 战役的所属区域
    /// </summary>
    public Data_Distribute_TerritoryAndServer Territory { get; set; }

    /// <summary>
    /// Child names must match the prefab, because a FindChild that returns null makes the following
    /// GetComponent call throw.
    /// </summary>
    public override void OnCreate(Transform trans)
    {
        base.OnCreate(trans);
        sprite_bk = this.transform.FindChild("sprite_bk").GetComponent<UISlicedSprite>();
        sprite_select = this.transform.FindChild("sprite_select").GetComponent<UISlicedSprite>();
        sprite_icon = this.transform.FindChild("sprite_icon").GetComponent<UISprite>();
        lbl_name = this.transform.FindChild("lbl_name").GetComponent<UILabel>();
        lbl_rank = this.transform.FindChild("lbl_rank").GetComponent<UILabel>();
        lbl_rank_data = this.transform.FindChild("lbl_rank_data").GetComponent<UILabel>();
        lbl_player = this.transform.FindChild("lbl_player").GetComponent<UILabel>();
        lbl_player_data = this.transform.FindChild("lbl_player_data").GetComponent<UILabel>();
        // A UITouchClick is added only when the row lacks one, so a prefab that already carries
        // the component reuses it.
        UITouchClick btn = this.gameObject.GetComponent<UITouchClick>() ;
        if ( null == btn )
        {
            btn = gameObject.AddComponent<UITouchClick>() ;
        }
        // Removing the handler before adding it keeps a single subscription even if OnCreate runs
        // again on the same object.
        btn.Click -= OnClick ;
        btn.Click += OnClick ;
    }

    private void OnClick( object sender , UITouchClick.ClickArgs args ) 
    {
        // With no Click assigned, a tap does nothing.
        if ( null != Click )
        {
            Click.Invoke( this ) ;
        }
    }
}
