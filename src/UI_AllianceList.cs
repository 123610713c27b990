/// <summary>
/// Shows the current territory's alliances as a ranked table and lets the player apply to join one.
/// Each time the window is shown, InitData clears the rows and requests the list over the territory
/// session. The reply is sorted and written into AllianceItem rows through SetListData. An
/// item-change event from the table manager sends a join application for that row's alliance, and
/// the list is reloaded when the server reports success. The Create button hides this window and
/// opens the alliance form, and the button is shown only while the player belongs to no alliance.
/// </summary>
public class UI_AllianceList : UIGameWindow 
{
    private UIImageButton Create;

    private UIPanel SubPanel;

    private UITable Table;

    private UnityEngine.GameObject Item;

    public override void OnCreate()
    {
        base.OnCreate();
        DeleteAfterHideInSmallMemMode = true;
        AddChildComponentMouseClick("Close", new System.EventHandler<UIMouseClick.ClickArgs>((s, e) => 
        {
            HideWindow(); 
        }));

        AddChildComponentMouseClick("Create", new System.EventHandler<UIMouseClick.ClickArgs>((s, e) => 
        {
            // This window is hidden first. An existing form window is reused if the manager has
            // one; otherwise a new one is created.
            HideWindow();
            UI_AllianceFormFirst win = UIWindowManager.Singleton.GetUIWindow<UI_AllianceFormFirst>(); 
            if(win==null)
            {
                win =  UIWindowManager.Singleton.CreateWindow<UI_AllianceFormFirst>(); 
            }
            win.ShowDialogWindow();
     
        }));



       this.Create = this.GetChildComponent<UIImageButton>("Create");
       this.SubPanel = this.GetChildComponent<UIPanel>("SubPanel");
       this.Table = this.SubPanel.gameObject.transform.FindChild("Table").gameObject.GetComponent<UITable>();
       this.Item = this.Table.gameObject.transform.FindChild("Item").gameObject;
       // TableManager is assigned only here, so OnCreate must run before OnShow calls InitData.
       // The Item child serves as the row template passed to Init.
       TableManager = new UITableItemManager<UI_AllianceList.AllianceItem>();
       TableManager.Init(this.Item.transform);
       TableManager.OnItemChange += new System.EventHandler<UITableItemChangeArgs>(this.TableManager_OnItemChange);

    }

    private void TableManager_OnItemChange(object sender, UITableItemChangeArgs e)
    {
        
        // Both the row and its data record are marked applied before the request is sent. Because
        // the data record carries the flag too, a row later rebuilt from that record keeps its
        // disabled Join button.
        JsonSyn.AllianceListResult.AllianceData data = (e.NewItem as UI_AllianceList.AllianceItem).Alliance;
        (e.NewItem as UI_AllianceList.AllianceItem).IsApply = true;
        data.IsApply = true;
        SessionMessage.GSRequester joinRequest = new SessionMessage.GSRequester("ApplyJoinAlliance",GameData.GameLogic.CurrentTerritory.Session);
        joinRequest.Paramater.AddParam("AllianceID", data.AllianceID.ToString());
        joinRequest.Completed+=(ssender, se)=>
        {
            if (se.Success)
            {
                // A successful application refetches the whole list rather than patching the
                // single row.
                this.InitData();
            }
        };
        joinRequest.Request();
    }

    private UITableItemManager<AllianceItem> TableManager
    {
        get;
        set;
    }

    public override void OnHide()
    {
        base.OnHide();
    }

    public override void OnShow()
    {
        base.OnShow();
        this.InitData();
    }


    public class AllianceItem : UITableItem
    {

        private  JsonSyn.AllianceListResult.AllianceData _Alliance;

        public  UILabel LordName { get; set; }

        public  UILabel Members { get; set; }

        public  UILabel Name { get; set; }

        public  UILabel VP { get; set; }

        public  UILabel Rank { get; set; }

        public  UIImageButton Button { get; set; }

        public  UILabel ButtonLabel { get; set; }

        public JsonSyn.AllianceListResult.AllianceData Alliance
        {
            get
            {
                return _Alliance; 
            }

            set
            {
                this._Alliance = value;
                this.LordName.text = CutString (value.LordName,20);
                this.Members.text = string.Format("{0}/{1}", value.Member, value.MemberMax);
                this.Name.text = CutString(value.Name,20);
                this.VP.text = value.VPTotal.ToString();
                // Setting the flag through the property also updates the Join button, so assigning
                // an alliance refreshes the row's button state.
                this.IsApply = value.IsApply;

            }
        }


        private bool _isApply;
        public bool IsApply
        {
            get
            {
                return _isApply;
            }
            set
            {
                // An applied row has its button disabled and labelled "Applied"; otherwise the
                // button is enabled and reads "Join".
                this.Button.Enable(!value);
                this.ButtonLabel.text = value ? "Applied" : "Join";
                this._isApply = value;
            }
        }

        public override void OnClick()
        {
            base.OnClick();
        }

        public override void OnCreate(UnityEngine.Transform trans)
        {
            base.OnCreate(trans);

            this.LordName = trans.FindChild("LordName").gameObject.GetComponent<UILabel>();
            this.Members = trans.FindChild("Members").gameObject.GetComponent<UILabel>();
            this.Name = trans.FindChild("Name").gameObject.GetComponent<UILabel>();
            this.VP = trans.FindChild("VP").gameObject.GetComponent<UILabel>();
            this.Rank = trans.FindChild("Rank").gameObject.GetComponent<UILabel>();
            this.Button = trans.FindChild("Join").gameObject.GetComponent<UIImageButton>();
            this.ButtonLabel = this.Button.gameObject.transform.FindChild("Label").gameObject.GetComponent<UILabel>();
            UIToolkits.AddChildComponentMouseClick(this.Button.gameObject, new System.EventHandler<UIMouseClick.ClickArgs>((s, e) =>
            {
                this.OnClick();

            })); 
        }

        private string CutString(string str, int len)
        {
            if (str.Length > len)
            {
                // A string longer than len keeps len-1 characters plus "..". With len 20, a
                // 25-character name becomes 19 characters plus "..", which is 21 in total.
                return str.Substring(0, len - 1) + "..";
            }
            return str; 
        }
    }


    
   

    public void InitData() 
    {
        // The rows are emptied at once, before the reply arrives, so stale entries are not shown
        // while the request is pending.
        TableManager.Count = 0; 

        SessionMessage.GSRequester listReqsuter = new SessionMessage.GSRequester("AllianceList",GameData.GameLogic.CurrentTerritory.Session);
        listReqsuter.Paramater.AddParam("TerritoryID", GameData.GameLogic.CurrentTerritory.ID.ToString());
        listReqsuter.Completed += (sender, e) =>
        {
            if (e.Success)
            {


                JsonSyn.AllianceListResult result = org.vxwo.csharp.json.JsonTool.Deserialize<JsonSyn.AllianceListResult>(e.JsonValue);

                this.SetListData(result.Alliances);

            }
        };

        listReqsuter.Request();
    
    
    }

    private void SetListData(System.Collections.Generic.List<JsonSyn.AllianceListResult.AllianceData> datas)
    {
        // Sorted by VPTotal, highest first, so rank 1 leads; equal totals keep no set order.
        datas.Sort((l, r) =>
        {
            if(l.VPTotal > r.VPTotal)
            {
                return -1;
            }

            if(l.VPTotal== r.VPTotal)
            {
                return 0; 
            }

            return 1; 
        });

        // Count is set to the list size first, so every index used below has a row.
        TableManager.Count = datas.Count; 
        int i = 0;   


        foreach(JsonSyn.AllianceListResult.AllianceData d in datas)
        {
            TableManager[i].Alliance = d;
            // A row's rank is one plus the number of other alliances with a strictly higher
            // VPTotal, so ties share a rank and the next rank skips ahead. For example, totals 50,
            // 40, 40 and 10 give ranks 1, 2, 2 and 4.
            TableManager[i].Rank.text = string.Format("{0:0}",datas.FindAll(t=>t.AllianceID != d.AllianceID && t.VPTotal > d.VPTotal).Count + 1); 
           i++; 
        }


        this.ResetWidget();

        // The table lays out its rows again after their count and contents have changed.
        this.Table.repositionNow = true;

        // An AllianceID of zero on the player's data is taken to mean no alliance, and only in
        // that case is Create shown.
        this.Create.gameObject.SetActiveRecursively(GameData.GameLogic.CurrentTerritory.mProtagonist.mData.AllianceID == 0);


    }

}
