/*
 * A window showing one alliance's details and its member list. Setting AllianceID sends two server
 * requests for the current territory. On success, AllianceMainData fills the header labels and
 * shows the window; on failure it hides the window. On success, AllianceMemberList rebuilds the
 * rows. OnCreate caches the child widgets and pulls the row template out of the table. ListData
 * destroys the table's children and clones the template once per member, and each row's Info
 * button opens that member's profile as a child window.
 */
using UnityEngine;
using System;


public class UI_AllianceInfor : UIGameWindow
{

    private UISlicedSprite Background;

    private UIImageButton Close;

    private UILabel AllianceName;

    private UISlicedSprite AllianceInfoBackground;

    private UILabel MotoTitle;

    private UILabel Members;

    private UILabel Moto;

    private UIPanel MemberList;

    private UILabel Name;

    private UIPanel Panel;

    private UITable Table;

    private Transform DataItem;

    private UILabel VpTotal;

    private UILabel Donation;

    private UILabel Title;

    private UILabel Label;

    private UILabel VPTotal;

    private UILabel Rank;

    private UILabel VPTotalTitle;

    private UILabel RankTitle;

    private GameObject Item; 

    /// <summary>
    /// Raised from OnHide each time the window is hidden, with an empty EventArgs.
    /// </summary>
    public  event EventHandler OnClose;

    public override void OnCreate()
    {
        base.OnCreate();
        this.DeleteAfterHideInSmallMemMode = true;
        // If a named child is missing, FindChild returns null and the next member access throws,
        // so OnCreate stops part way.
        this.Background = this.mNGUIPanel.transform.FindChild("Background").GetComponent<UISlicedSprite>();
        this.Close = this.mNGUIPanel.transform.FindChild("Close").GetComponent<UIImageButton>();
        this.AllianceName = this.mNGUIPanel.transform.FindChild("AllianceName").GetComponent<UILabel>();
        this.AllianceInfoBackground = this.mNGUIPanel.transform.FindChild("AllianceInfoBackground").GetComponent<UISlicedSprite>();
        this.MotoTitle = this.mNGUIPanel.transform.FindChild("MotoTitle").GetComponent<UILabel>();
        this.Members = this.mNGUIPanel.transform.FindChild("Members").GetComponent<UILabel>();
        this.Moto = this.mNGUIPanel.transform.FindChild("Moto").GetComponent<UILabel>();
        this.MemberList = this.mNGUIPanel.transform.FindChild("MemberList").GetComponent<UIPanel>();
        // These list labels are looked up under MemberList, not under the window panel.
        this.Name = this.MemberList.transform.FindChild("Name").GetComponent<UILabel>();
        this.Panel = this.MemberList.transform.FindChild("Panel").GetComponent<UIPanel>();
        this.Table = this.Panel.transform.FindChild("Table").GetComponent<UITable>();
        this.DataItem = this.Table.transform.FindChild("DataItem");
        this.Item = this.DataItem.gameObject;
        // The template is moved out of the table, under the window panel and hidden, so the clear
        // step in ListData does not destroy it and Table.Reposition does not lay it out as a row.
        this.Item.transform.parent = this.mNGUIPanel.transform;
        this.Item.SetActiveRecursively(false);
        this.VpTotal = this.MemberList.transform.FindChild("VpTotal").GetComponent<UILabel>();
        this.Donation = this.MemberList.transform.FindChild("Donation").GetComponent<UILabel>();
        this.Title = this.MemberList.transform.FindChild("Title").GetComponent<UILabel>();
        this.Label = this.mNGUIPanel.transform.FindChild("Label").GetComponent<UILabel>();
        this.VPTotal = this.mNGUIPanel.transform.FindChild("VPTotal").GetComponent<UILabel>();
        this.Rank = this.mNGUIPanel.transform.FindChild("Rank").GetComponent<UILabel>();
        this.VPTotalTitle = this.mNGUIPanel.transform.FindChild("VPTotalTitle").GetComponent<UILabel>();
        this.RankTitle = this.mNGUIPanel.transform.FindChild("RankTitle").GetComponent<UILabel>();


        this.AddChildComponentMouseClick("Close", new EventHandler<UIMouseClick.ClickArgs>((s,e) => {
            this.HideWindow();
        }));
    }

    private int _allianceID;

    public int AllianceID {
        get {
            return this._allianceID;
        }

        set {
            // Every assignment sends both requests again, even when the value is unchanged.
            this._allianceID = value;
            this.InitData();
        }
    }

    private void InitData()
    {
        SessionMessage.GSRequester AllianceMainData = new SessionMessage.GSRequester("AllianceMainData",GameData.GameLogic.CurrentTerritory.Session);
        // Both IDs are sent as strings, so an AllianceID of 42 goes out as "42".
        AllianceMainData.Paramater
            .AddParam("AllianceID",string.Format("{0}",this.AllianceID))
            .AddParam("TerritoryID",string.Format("{0}",GameData.GameLogic.CurrentTerritory.ID));

        AllianceMainData.Completed+=(sender,e)=>
        {
            if(e.Success)
            {
                JsonSyn.AlliancePageDataResult result = org.vxwo.csharp.json.JsonTool.Deserialize<JsonSyn.AlliancePageDataResult>(e.JsonValue);
                // The window is shown only after a successful reply that also deserializes to a
                // non-null result; a successful reply that yields null neither shows nor hides it.
                if(result!=null)
                {
                    this.SetAllianceData(result);
                    this.ShowWindow();
                }
            }

            else
            {
                HideWindow();
            }
        };
        AllianceMainData.Request();




        // This request is sent on its own, not from the first one's handler, so the member list is
        // filled whether or not the main data succeeded.
        SessionMessage.GSRequester AllianceMemberList = new SessionMessage.GSRequester("AllianceMemberList",GameData.GameLogic.CurrentTerritory.Session);
        AllianceMemberList.Paramater
            .AddParam("AllianceID",string.Format("{0}",this.AllianceID))
            .AddParam("TerritoryID",string.Format("{0}",GameData.GameLogic.CurrentTerritory.ID));

        AllianceMemberList.Completed+=(sender,e)=>
        {
            // On failure nothing happens, so the rows from any earlier load stay in the table.
            if(e.Success)
            {
                JsonSyn.AllianceMemberListResult result = org.vxwo.csharp.json.JsonTool.Deserialize<JsonSyn.AllianceMemberListResult>(e.JsonValue);
                this.ListData(result);

            }
        };
        AllianceMemberList.Request();
    }

    /// <summary>
    /// Returns null when trans has no direct child with this name; GetComponent runs only on a
    /// child that was found.
    /// </summary>
    private T GetInnerChildComponent<T>(string name,Transform trans) where T : Component
    {
        GameObject obj = this.GetInnerChild(name, trans);
        if(obj!=null)
        {
            return obj.GetComponent<T>();
        }

        return null; 
    }

    /// <summary>
    /// Searches only the direct children of trans, in child order, and returns the first one whose
    /// name matches exactly.
    /// </summary>
    private GameObject GetInnerChild(string name,Transform trans)
    {
        for (int i = 0; i < trans.GetChildCount(); i++)
        {

            Transform t = trans.GetChild(i);
            if (t.name == name )
            {
                return t.gameObject;
            }
        }
        return null;
    }

    public void SetAllianceData(JsonSyn.AlliancePageDataResult result)
    {
        this.Moto.text = result.Moto;
        // An alliance named Foo at level 5 shows as "Foo Lv 5", and rank 3 of 20 shows as "3/20".
        this.AllianceName.text = string .Format("{0} Lv {1}",result.Name,result.Level);
        this.Rank.text = string.Format("{0}/{1}",result.Rank,result.RankCount);
        this.VPTotal.text = string.Format("{0}",result.VictoryPoint);
        // The format string comes from the language table, with the member count as {0} and the
        // maximum as {1}.
        this.Members.text = string.Format(GameData.Language["UI_ALLIANCE_MembersFormat"], result.Members, result.MemberMax);
    }

    private void ListData(JsonSyn.AllianceMemberListResult result)
    {
        // Children are copied out first because setting a child's parent removes it from Table's
        // children, which would shift the indices during the loop.
        System.Collections.Generic.List<GameObject> objs = new System.Collections.Generic.List<GameObject>();
        for(int i=0;i<this.Table.gameObject.transform.GetChildCount();i++)
        {
            objs.Add(this.Table.gameObject.transform.GetChild(i).gameObject); 
        }
        foreach(GameObject g in objs)
        {
            // Detaching first takes the row out of the table at once, because Unity's Destroy only
            // takes effect later in the frame, and the Reposition below would otherwise still lay
            // out the old rows.
            g.transform.parent = null;
            UnityEngine.Object.Destroy(g); 
        }

        // One row per member, in the order the server sent them; an empty list leaves the table
        // empty.
        foreach(JsonSyn.AllianceMemberListResult.AllianceMember member in result.Members)
        {
            this.CreateItem(member); 
        }


        this.Table.Reposition(); 
    }

    private GameObject CreateItem(JsonSyn.AllianceMemberListResult.AllianceMember member)
    {
        // Each row is a clone of the hidden template, so it starts with the template's layout
        // and children.
        GameObject obj =  UnityEngine.Object.Instantiate(this.Item) as GameObject; 
        obj.SetActiveRecursively(true);
        obj.transform.parent = this.Table.gameObject.transform;
        // Reparenting keeps the world scale, so local scale is reset to one to match the table.
        obj.transform.localScale = Vector3.one;
        obj.transform.localPosition = this.Item.transform.position;
        UILabel innerDonnation = this.GetInnerChildComponent<UILabel>("Donation", obj.transform);
        UILabel innerName = this.GetInnerChildComponent<UILabel>("Name", obj.transform);
        UISprite innerTitle = this.GetInnerChildComponent<UISprite>("Title", obj.transform);
        UILabel innerVp = this.GetInnerChildComponent<UILabel>("Vp", obj.transform);
        // Each of these widgets must be a direct child of the clone; a missing one is null, and
        // the access to it below throws.
        UIImageButton innerInfo = this.GetInnerChildComponent<UIImageButton>("Info", obj.transform);


        UIToolkits.AddChildComponentMouseClick(innerInfo.gameObject, new EventHandler<UIMouseClick.ClickArgs>((s, e) =>
        {
            // The member comes from the UserState attached to this click component below; if it is
            // not an AllianceMember, the click does nothing.
            JsonSyn.AllianceMemberListResult.AllianceMember _member = e.UserState as JsonSyn.AllianceMemberListResult.AllianceMember;
            if (_member == null)
            {
                return;
            }
            UI_Profile profile = UIWindowManager.Singleton.CreateWindow<UI_Profile>();
            AocTweenPosition position = profile.mUIObject.gameObject.GetComponent<AocTweenPosition>();
            // The profile window slides from y 0 to y 120, at z -10, when it appears.
            position.from = new Vector3(0, 0, -10);
            position.to = new Vector3(0, 120, -10);
            profile.ID = _member.PlayerID;
             // The profile is shown as a child of this window.
             profile.ShowAsChildWindow(true,this);

        
        })).UserState = member;
        innerDonnation.text = Global_Func.FormatNumber(member.Donation);
        innerName.text = member.Name;
        innerVp.text = string.Format("{0}",member.VictoryPointTotal);
        // Title 2 maps to the "lord" sprite and title 1 to "knight"; any other title hides the
        // sprite on this row.
        switch (member.Title)
        {
            case 2: innerTitle.spriteName = "lord"; break;
            case 1: innerTitle.spriteName = "knight"; break;
            default: innerTitle.gameObject.SetActiveRecursively(false);break;
        }


        return obj; 
    }
     
    public override void OnShow()
    {
        base.OnShow();
        // ShowWindow turns on the whole window, the template too, so it is hidden again.
        this.Item.SetActiveRecursively(false);
    }

    public override void OnHide()
    {
        base.OnHide();
        if(OnClose!=null)
        {
            OnClose(this, new System.EventArgs()); 
        }
   
    }

 


}
