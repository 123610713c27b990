/*
 * Builds and sends a convoy to a conquest target. The convoy holds one knight, troop counts and
 * resource amounts, and its capacity comes from a war-institute limit. InitData must run before
 * the window is shown, because the capacity, target ID, destination and journey time all come from
 * it. OnShow clears the load. The knight, troop and resource child windows then edit the shared
 * KnightItem, SendTroops and SendResources objects and call back updateTroops or updateResource,
 * which redraw the rows and recompute the capacity left. OnSend posts one request with the whole
 * load and flags the matching conquest in the war-institute window.
 */
using UnityEngine;

public class UI_SendConvoy : UIGameWindow
{
    UIImageButton close;

    UIImageButton btn_send;

    /// <summary>
    /// Row showing the chosen knight; its Knight is null when no knight is loaded, and OnSend then
    /// sends knight ID 0.
    /// </summary>
    private KnightItem knight = new KnightItem();

    Transform troops_group;

    UIImageButton btn_load_troops;

    UILabel lbl_troops_title;

    UIGrid troops_grid;

    Transform title_group;

    UILabel capacity_left;

    UILabel dest;

    UILabel journey_time;

    UILabel lbl_capacity_left;

    UILabel lbl_dest;

    UILabel lbl_journey_time;

    UISlider slider;

    Transform resource_group;

    UIImageButton btn_load_resource;

    UIGrid resource_grid;

    UILabel lbl_resource_title;

    UILabel title;

    UISlicedSprite windows_bk;

    UISlicedSprite title_bk;

    public override void OnCreate()
    {
        // The panel depth is moved to -50 before base setup runs; the knight list child window
        // uses -100.
        UIToolkits.ChangePositionZ(mNGUIPanel.transform, -50);

        base.OnCreate();

        DeleteAfterHideInSmallMemMode = true;

        close = mNGUIPanel.transform.FindChild<UIImageButton>("close");
        btn_send = mNGUIPanel.transform.FindChild<UIImageButton>("btn_send");

        knight.OnCreate(mNGUIPanel.transform.FindChild("knight"));
        
        troops_group = mNGUIPanel.transform.FindChild("troops_group");
        btn_load_troops = troops_group.transform.FindChild<UIImageButton>("btn_load_troops");
        lbl_troops_title = troops_group.transform.FindChild<UILabel>("lbl_troops_title");
        troops_grid = troops_group.transform.FindChild<UIGrid>("troops_grid");
        // Rows are bound to the template here, but their count and icons are set further down,
        // after the title and resource widgets are found.
        troopsList.Init(troops_grid.transform.FindChild("troops"));

        title_group = mNGUIPanel.transform.FindChild("title_group");
        capacity_left = title_group.transform.FindChild<UILabel>("capacity_left");
        dest = title_group.transform.FindChild<UILabel>("dest");
        journey_time = title_group.transform.FindChild<UILabel>("journey_time");
        lbl_capacity_left = title_group.transform.FindChild<UILabel>("lbl_capacity_left");
        lbl_dest = title_group.transform.FindChild<UILabel>("lbl_dest");
        lbl_journey_time = title_group.transform.FindChild<UILabel>("lbl_journey_time");
        slider = title_group.transform.FindChild<UISlider>("slider");

        resource_group = mNGUIPanel.transform.FindChild("resource_group");
        btn_load_resource = resource_group.transform.FindChild<UIImageButton>("btn_load_resource");
        resource_grid = resource_group.transform.FindChild<UIGrid>("resource_grid");
        resourceList.Init(resource_grid.transform.FindChild("resource"));
        // One row per entry of Data_Player.ResourceType, in that array's order; updateResource
        // fills the numbers by the same index.
        resourceList.Count = Data_Player.ResourceType.Length;
        for (int i = 0; i < Data_Player.ResourceType.Length; ++i )
        {
            resourceList[i].SpriteName = Global_Func.GetBigResourceIcon(Data_Player.ResourceType[i]);
        }
        lbl_resource_title = resource_group.transform.FindChild<UILabel>("lbl_resource_title");

        title = mNGUIPanel.transform.FindChild<UILabel>("title");
        windows_bk = mNGUIPanel.transform.FindChild<UISlicedSprite>("windows_bk");
        title_bk = mNGUIPanel.transform.FindChild<UISlicedSprite>("title_bk");

        //fill military table
        troopsList.Count = Data_Military.KnigthMilitary.Length;
        // Row i stands for Data_Military.KnigthMilitary[i]; updateTroops writes counts in that
        // same order.
        for (int i = 0; i < Data_Military.KnigthMilitary.Length; ++i)
        {
            troopsList[i].SpriteName = Global_Func.GetMilitarySpriteName(Data_Military.KnigthMilitary[i]);
        }

        close.TouchClick(OnClose);
        btn_send.TouchClick(OnSend);
        btn_load_resource.TouchClick(OnClickResource);
        btn_load_troops.TouchClick(OnClickTroops);
        // The whole window object is deactivated at the end of creation, so it stays hidden until
        // shown.
        mUIObject.SetActiveRecursively(false);
    }

    void OnClose(object sender, UITouchClick.ClickArgs args)
    {
        HideWindow();
    }

    void OnSend(object sender, UITouchClick.ClickArgs args)
    {
        // The helper returns true when nothing would be sent, so an empty convoy shows a message
        // and no request goes out.
        if (CheckLoadDataIsEmptyOrNot())
        {
            TUI.Msg(GameData.Language["TEXT_SendResourcesToCampaign_MustNotEmpty"]);
            return;
        }

        // All seven troop counts and six resource amounts go out in one request with the knight
        // ID; campaign carries the target territory ID set by InitData.
        GameData.GameLogic.CurrentTerritory.Session.Request(new TerritoryMessage.RPC_C2GS_SendResourcesToCampaign()
        {
            knightid = knight.Knight != null ? knight.Knight.ID : 0,
            archers = troops.archers,
            cannons = troops.cannons,
            swordsmen = troops.swordsmen,
            cavalry = troops.cavalry,
            crossbow = troops.crossbow,
            halbert = troops.halbert,
            knights = troops.knights,
            food = resource.food,
            wood = resource.wood,
            ore = resource.ore,
            preciousStone = resource.preciousStone,
            gold = resource.gold,
            population = resource.population,
            campaign = TargetTerritoryID,
        });
        HideWindow();
        //change status
        UI_WarInstitute ui_warInstitute = UIWindowManager.Singleton.GetUIWindow<UI_WarInstitute>();
        // Only a visible war-institute window is touched; each conquest entry equal to the one
        // from InitData gets the flag, and nothing is flagged when that window is not visible.
        if (ui_warInstitute != null && ui_warInstitute.Visible)
        {
            foreach (var item in ui_warInstitute.mConquest)
            {
                if (item == ConquestInfomation)
                {
                    item.mIsConvoyRecordMessageToClient = true;
                }
            }
        }
    }

    /// <summary>
    /// Returns true only when no knight is set and every resource and troop count is zero or below;
    /// a knight or any one positive count makes it false.
    /// </summary>
    bool CheckLoadDataIsEmptyOrNot()
    {
        bool isEmpty = true;
        if (knight.Knight != null) { isEmpty = false; }
        if (resource.food > 0 || resource.gold > 0 || resource.ore > 0 || resource.population > 0 || resource.preciousStone > 0 || resource.wood > 0) { isEmpty = false; }
        if (troops.archers > 0 || troops.cannons > 0 || troops.cavalry > 0 || troops.crossbow > 0 || troops.halbert > 0 || troops.knights > 0 || troops.swordsmen > 0) { isEmpty = false; }
        return isEmpty;
    }

    public override void OnShow()
    {
        base.OnShow();

        this.SetTopWindow();

        // The load is cleared on each show: no knight, all six resource slots and all seven troop
        // slots set to zero, then the rows and capacity are redrawn.
        knight.Knight = null;

        for (int i = 0; i < resource.Value.Length; ++i)
            resource.Value[i] = 0;
        // updateResource and updateTroops both return early unless IsVisible, so this redraw
        // depends on the window counting as visible at this point.
        updateResource();

        for (int i = 0; i < troops.troopNumber.Length; ++i)
            troops.troopNumber[i] = 0;
        updateTroops();

        ResetWidget();
        UpdateLanguage();
    }

    public override void OnShowEffectPlayOver()
    {
        base.OnShowEffectPlayOver();

        knight.Knight = null;
    }

    /// <summary>
    /// Resource and Troops return the same objects the child editors write into, so changes made
    /// through them show up in this window's load.
    /// </summary>
    public Data_Knight Knight { get { return knight.Knight; } }

    public SendResources Resource { get { return resource; } }

    void updateResource()
    {
        if (!IsVisible)
            return;

        // Row i gets the amount for Data_Player.ResourceType[i], matching the icon set in
        // OnCreate, then the capacity left is recomputed.
        for (int i = 0; i < Data_Player.ResourceName.Length; ++i)
        {
            resourceList[i].Number = resource[Data_Player.ResourceType[i]];
        }

        updateConvoyLeft();
    }

    void OnClickResource(object sender, UITouchClick.ClickArgs args)
    {
        // Troop space is summed with the same integer formula as updateConvoyLeft and passed to
        // the resource editor with the total limit; the editor gets the shared resource object and
        // calls updateResource on OK.
        int num = 0;
        foreach (var i in Data_Military.KnigthMilitary)
        {
            var convoy = GameData.Instance.GetConvoyTroopsLimit(i);
            num += troops[i] / convoy.Units * convoy.SpaceRequired;
        }

        var wnd = UIWindowManager.Singleton.CreateWindow<UI_SendConvoyResource>(UIWindowManager.Anchor.Left);
        wnd.OK = updateResource;
        wnd.Fill(resource, num, CurrentConvoyLimit.Limit);
        wnd.ShowAsChildWindow(true, this);
    }

    public SendTroops Troops { get { return troops; } }

    void updateTroops()
    {
        if (!IsVisible)
            return;

        for (int i = 0; i < Data_Military.KnigthMilitary.Length; ++i)
        {
            troopsList[i].Number = troops[Data_Military.KnigthMilitary[i]];
        }

        updateConvoyLeft();
    }

    void OnClickTroops(object sender, UITouchClick.ClickArgs args)
    {
        // Mirror of OnClickResource: resource space is summed and passed to the troop editor with
        // the total limit, and the editor calls updateTroops on OK.
        int num = 0;
        foreach (var i in Data_Player.ResourceType)
        {
            var convoy = GameData.Instance.GetConvoyResourceLimit(i);
            num += resource[i] / convoy.Units * convoy.SpaceRequired;
        }

        var wnd = UIWindowManager.Singleton.CreateWindow<UI_SendConvoyTroops>(UIWindowManager.Anchor.Left);
        wnd.OK = updateTroops;
        wnd.Fill(troops, num, CurrentConvoyLimit.Limit);
        wnd.ShowAsChildWindow(true, this);
    }

    public override void UpdateUIData()
    {
        base.UpdateUIData();
        //display dest and journeytime
        var s_dest = GameData.GameLogic.mUser.mTerritoryDistributeList.Find(i => i.ID == TargetTerritoryID);
        dest.UI_Extensions().Text(s_dest != null ? s_dest.Name : string.Empty);
        //max
        slider.UI_Extensions().MaxSteps(CurrentConvoyLimit.Limit);
        updateConvoyLeft();
        journey_time.UI_Extensions().Text(Global_Func.FormatTime(JourneyTime));
    }

    /// <summary>
    /// Capacity left is the limit minus each item's space, computed per type as amount / Units *
    /// SpaceRequired with integer division, so a remainder smaller than one Units block takes no
    /// space. Example: limit 100 and food 250 with Units 100 and SpaceRequired 3 gives 250/100 = 2,
    /// then 2*3 = 6, leaving 94 before troops.
    /// </summary>
    void updateConvoyLeft()
    {
        var num = CurrentConvoyLimit.Limit;
        foreach (var i in Data_Player.ResourceType)
        {
            var convoy = GameData.Instance.GetConvoyResourceLimit(i);
            num -= resource[i] / convoy.Units * convoy.SpaceRequired;
        }
        foreach (var i in Data_Military.KnigthMilitary)
        {
            var convoy = GameData.Instance.GetConvoyTroopsLimit(i);
            num -= troops[i] / convoy.Units * convoy.SpaceRequired;
        }
        capacity_left.UI_Extensions().Text(Global_Func.FormatNumber(num));
        // A negative result turns the label red, pins the slider at 0 and disables Send; exactly 0
        // still allows sending.
        capacity_left.color = num >= 0 ? Global_Func.number : Global_Func.red;
        slider.UI_Extensions().Value(num > 0 ? num : 0);
        btn_send.UI_Extensions().Enable(num >= 0 ? true : false);
    }

    public override void UpdateLanguage()
    {
        base.UpdateLanguage();

        lbl_dest.UI_Extensions().Text(GameData.Language["TEXTID_Convey_Destination"] + ":");
        // The value label is placed 5 units right of its caption's right edge, so the caption text
        // must be set first.
        dest.UI_Extensions().Left(lbl_dest.UI_Extensions().Right() + 5);
        // This shows the conquest name from InitData, while UpdateUIData writes a name looked up
        // by territory ID into the same label; whichever runs later is displayed.
        dest.text = Destination;

        lbl_journey_time.UI_Extensions().Text(GameData.Language["TEXTID_Convey_JourneyTime"] + ":");
        journey_time.UI_Extensions().Left(lbl_journey_time.UI_Extensions().Right() + 5);
        journey_time.text = Global_Func.FormatTime(JourneyTime);

        lbl_capacity_left.UI_Extensions().Text(GameData.Language["TEXTID_Convey_CapacityLeft"] + ":");
        lbl_resource_title.text = GameData.Language["Resource"];
        lbl_troops_title.text = GameData.Language["Troops"];
        title.text = string.Empty;
    }

    /// <summary>
    /// Set by InitData; read as the capacity for the slider, the child editors and the capacity
    /// sum.
    /// </summary>
    protected Data_WarInstituteConvoyLimit CurrentConvoyLimit { get; set; }

    protected Conquest ConquestInfomation { get; set; }

    protected int TargetTerritoryID { get; set; }

    protected string Destination { get; set; }

    protected int JourneyTime { get; set; }

    //{target,jour}
    public void InitData(Data_WarInstituteConvoyLimit convoyLimit, Conquest conquest, float jour)
    {
        CurrentConvoyLimit = convoyLimit;
        ConquestInfomation = conquest;
        // The target ID comes from the conquest and is used for the destination lookup and as
        // campaign in OnSend.
        TargetTerritoryID = conquest.mID;
        Destination = conquest.mConquestName;
        // jour is truncated toward zero when stored, so 12.9 becomes 12.
        JourneyTime = (int)jour;
    }

    /// <summary>
    /// Knight row with a select button, which opens the knight list, and a remove button that
    /// clears the choice.
    /// </summary>
    class KnightItem : KnightInfoItem
    {
        UILabel lbl_select_knight;

        UIImageButton knight_remove;

        UIImageButton btn_load_knight;

        public override void OnCreate(Transform trans)
        {
            base.OnCreate(trans);
            lbl_select_knight = transform.FindChild<UILabel>("lbl_select_knight");
            btn_load_knight = transform.FindChild<UIImageButton>("btn_load_knight");
            knight_remove = transform.FindChild<UIImageButton>("knight_remove");
            // Remove assigns through the setter below, so the remove button is disabled again.
            knight_remove.TouchClick((o, arg) => { Knight = null; });
            btn_load_knight.TouchClick(OnClickKnight);
        }

        void OnClickKnight(object sender, UITouchClick.ClickArgs args)
        {
            var wnd = UIWindowManager.Singleton.CreateWindow<UI_SendConvoyKnightList>(UIWindowManager.Anchor.Left);
            // The list window calls this only when its OK is pressed with a knight selected.
            wnd.ClickAction = knight => { Knight = knight; };
            wnd.ShowAsChildWindow();
        }

        /// <summary>
        /// Hides the base property so that each assignment also enables the remove button only
        /// while a knight is set.
        /// </summary>
        public new Data_Knight Knight
        {
            get { return base.Knight; }
            set
            {
                base.Knight = value;
                knight_remove.UI_Extensions().Enable(null != value);
            }
        }
    }

    /// <summary>
    /// One table row with an icon and a formatted number; both resource rows and troop rows use it.
    /// </summary>
    class Item : UITableItem
    {
        UILabel num;

        UISprite pic;

        public override void OnCreate(Transform trans)
        {
            base.OnCreate(trans);
            num = transform.FindChild<UILabel>("num");
            pic = transform.FindChild<UISprite>("pic");
        }

        public string SpriteName { set { pic.spriteName = value; } }

        public int Number { set{ num.text = Global_Func.FormatNumber(value); } }

        public Color Color { set{ num.color = value; } }
    }

    private UITableItemManager<Item> resourceList = new UITableItemManager<Item>();

    public class SendResources
    {
        public int[] Value = new int[6];

        public int population { get { return this[Enum_ResourceType.Population]; } set { this[Enum_ResourceType.Population] = value; } }

        public int gold { get { return this[Enum_ResourceType.Gold]; } set { this[Enum_ResourceType.Gold] = value; } }

        public int food { get { return this[Enum_ResourceType.Food]; } set { this[Enum_ResourceType.Food] = value; } }

        public int wood { get { return this[Enum_ResourceType.Wood]; } set { this[Enum_ResourceType.Wood] = value; } }

        public int ore { get { return this[Enum_ResourceType.Ore]; } set { this[Enum_ResourceType.Ore] = value; } }

        public int preciousStone { get { return this[Enum_ResourceType.PreciousStone]; } set { this[Enum_ResourceType.PreciousStone] = value; } }

        /// <summary>
        /// Maps an enum value to its slot by subtracting one, so Enum_ResourceType values must lie
        /// in 1..6: the type with value 1 lives in Value[0], and any value outside that range
        /// throws IndexOutOfRangeException.
        /// </summary>
        public int this[Enum_ResourceType type]
        {
            get { return Value[(int)type - 1]; }
            set { Value[(int)type - 1] = value; }
        }
    }

    SendResources resource = new SendResources();

    private UITableItemManager<Item> troopsList = new UITableItemManager<Item>();

    public class SendTroops
    {
        public int[] troopNumber = new int[7];

        public int swordsmen { get { return this[Enum_MilitaryType.Swordsmen]; } set { this[Enum_MilitaryType.Swordsmen] = value; } }

        public int halbert { get { return this[Enum_MilitaryType.Halbert]; } set { this[Enum_MilitaryType.Halbert] = value; } }

        public int archers { get { return this[Enum_MilitaryType.Archers]; } set { this[Enum_MilitaryType.Archers] = value; } }

        public int crossbow { get { return this[Enum_MilitaryType.Crossbow]; } set { this[Enum_MilitaryType.Crossbow] = value; } }

        public int cavalry { get { return this[Enum_MilitaryType.Cavalry]; } set { this[Enum_MilitaryType.Cavalry] = value; } }

        public int knights { get { return this[Enum_MilitaryType.Knights]; } set { this[Enum_MilitaryType.Knights] = value; } }

        public int cannons { get { return this[Enum_MilitaryType.Cannons]; } set { this[Enum_MilitaryType.Cannons] = value; } }

        /// <summary>
        /// Same minus-one mapping as SendResources: Enum_MilitaryType values must lie in 1..7, or
        /// the array index throws.
        /// </summary>
        public int this[Enum_MilitaryType type]
        {
            get { return troopNumber[(int)type - 1]; }
            set { troopNumber[(int)type - 1] = value; }
        }
    }

    SendTroops troops = new SendTroops();
}
