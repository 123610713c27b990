/*
 * Fills an NGUI table with one KnightAvatar per knight, gives each one a click handler, and
 * reports the selected knight through KnightSelectAction. OnCreate must run first to find the
 * panel, the table and the template avatar. Assigning KnightList then rebuilds the items and
 * clears the selection by invoking the action with null. OnClick moves the selected frame from the
 * previous item to the clicked one, and OnUpdate refreshes backgrounds at most once a second.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class KnightListControl   
{
    private  UIPanel knight_list;
    private UITable table;    
    
    private List<Data_Knight> knightList;
    private UITableItemManager<KnightAvatar> avatarList = new UITableItemManager<KnightAvatar>();

    public void OnCreate(Transform transform)
    {
        knight_list = transform.FindChild("knight_list").GetComponent<UIPanel>();
        table = knight_list.transform.FindChild("table").GetComponent<UITable>();
        Transform avatar = table.transform.FindChild("knight_avatar");
        BoxCollider col = avatar.gameObject.AddComponent<BoxCollider>();
        col.size = new Vector3(120f, 110f, 0f);
        // The collider covers the 120 by 110 area right of and below the pivot, so its center sits
        // at half the size with y negated; z comes from the constructor and is -5 by default.
        col.center = new Vector3(60f, -55f, BoxColliderZ);
        avatarList.Init(avatar);
    }
    private float BoxColliderZ = -5.0f;
    public KnightListControl(float boxColliderZ)
    {
        BoxColliderZ = boxColliderZ;
    }
    public KnightListControl()
    {
    }
    
    public List<Data_Knight> KnightList
    {
        set
        {
            InitKnightList(value);
        }
    }
    private void InitKnightList(List<Data_Knight> list)
    {
        knightList = list;
        avatarList.Count = knightList.Count;
      
        for (int i = 0; i < knightList.Count; i++)
        {
            UITouchClick click = avatarList[i].gameObject.GetComponent<UITouchClick>();
            if(null == click)
            {
                click = avatarList[i].gameObject.AddComponent<UITouchClick>();
            }
            // Removing the handler before adding it keeps exactly one handler per item when the
            // same UITouchClick is reused across list assignments.
            click.Click -= OnClick;
            click.Click += OnClick;
            click.UserState = avatarList[i];
            avatarList[i].Knight = knightList[i];            
            avatarList[i].Frame = "UI_bar_Knight_list_icon_frame";
        }
        table.Reposition();
        if(KnightSelectAction != null)
        {
            KnightSelectAction(null);
        }
    }

    KnightAvatar lastClick;

    /// <summary>
    /// Reads the clicked avatar from UserState; lastClick holds the previous pick, so only one
    /// frame shows as selected.
    /// </summary>
    private void OnClick(object sender, UITouchClick.ClickArgs arg)
    {
        if (lastClick != null)
        {
            lastClick.Frame = "UI_bar_Knight_list_icon_frame";
        }
        KnightAvatar aa = (KnightAvatar)arg.UserState;
        if (aa != null)
        {            
            aa.Frame = "UI_bar_Knight_list_icon_frame_selected";
            if (KnightSelectAction != null)
            {
                KnightSelectAction(aa.Knight);
            }
        }
        lastClick = aa;
    }

    public Action<Data_Knight> KnightSelectAction
    {
        get;set;
    }

    float last_time;
    public void OnUpdate()
    {
        // Throttle: with last_time at 10.0, any call before Time.time reaches 11.0 returns early.
        if(last_time + 1.0f > Time.time)
        {
            return;
        }
        last_time = Time.time;

        for (int i = 0; i < avatarList.Count; i++)
        {
            if(avatarList[i] == null)
            {
                continue;
            }
            avatarList[i].Background = Global_Func.GetKnightBKSpriteName(avatarList[i].Knight); 
        }
        
    }   
    public int getListCount
    {
        get 
        {
            return avatarList.Count;
        }
    }
}
