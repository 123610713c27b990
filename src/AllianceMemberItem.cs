/*
 * A table row that shows one alliance member and reports clicks on its Info button. Setting Member
 * stores the record and fills the Donation, Name and Vp labels and the Title sprite from it. The
 * Info handler, wired once in OnCreate, passes the stored member to Click when a handler is set.
 * Title 2 shows "lord", title 1 shows "knight", and any other value hides the Title sprite.
 */
using System;

public class AllianceMemberItem :UITableItem
{
    public delegate void MemberOnClick(JsonSyn.AllianceMemberListResult.AllianceMember member);

    public MemberOnClick Click { get; set; }

    public override void OnCreate(UnityEngine.Transform trans)
    {
        base.OnCreate(trans);
        UIImageButton info = UIToolkits.GetChildComponent<UIImageButton>(transform, "Info");
        // The handler reads _Member at click time, so it reports whichever member was assigned
        // last, or null if none was.
        UIToolkits.AddChildComponentMouseClick(info.gameObject, new EventHandler<UIMouseClick.ClickArgs>((s, e) => 
        {
            if (Click != null)
            {
                Click(_Member);
            }
        }));



    }


    private JsonSyn.AllianceMemberListResult.AllianceMember _Member;
    public JsonSyn.AllianceMemberListResult.AllianceMember  Member
    {
        get
        {
            return _Member; 
        }

        set
        {
            this._Member = value;
            // Init reads child widgets of transform, so OnCreate must have run before Member is
            // set.
            this.Init(); 
        }
    }

    private void Init()
    {
       UnityEngine.GameObject obj =  transform.gameObject;  
       UILabel innerDonnation = UIToolkits.GetChildComponent<UILabel>(obj.transform, "Donation");
       UILabel innerName = UIToolkits.GetChildComponent<UILabel>(obj.transform, "Name");
       UISprite innerTitle = UIToolkits.GetChildComponent<UISprite>(obj.transform, "Title");
       UILabel innerVp = UIToolkits.GetChildComponent<UILabel>(obj.transform, "Vp");
  


        innerDonnation.text = Global_Func.FormatNumber(Member.Donation);
        innerName.text = Member.Name;
        innerVp.text = string.Format("{0}",Member.VictoryPointTotal);
        switch (Member.Title)
        {
            case 2: innerTitle.spriteName = "lord"; break;
            case 1: innerTitle.spriteName = "knight"; break;
            default: innerTitle.gameObject.SetActiveRecursively(false); break;

        }
    
    }
}
