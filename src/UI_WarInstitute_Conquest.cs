/*
 * Two windows and their list rows for joining a campaign. UI_WarInstitute_JoinConquest builds rows
 * from GameData.Instance.mCampaignList. A row click wraps that row's territory in a ConquestInfo
 * and opens UI_WarInstitute_Conquest through SetConquest. The detail window fills its requirement
 * rows from the current territory's campaign initialize data and marks each amount the player
 * lacks in red; Init_UI_Interface then reads those red labels, the join limit and the campaign's
 * fill to enable or block joining. Joining goes through a knight picker, then JoinTerritory, then
 * a first-join callback that sends the required troops and resources. QuitConquest is a separate
 * row type with its own labels, selection highlight and click event.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Conquest简易信息窗口
/// </summary>
public class UI_WarInstitute_Conquest : UIGameWindow
{
    /// <summary>
    /// Slot caps for the two requirement grids; they equal the lengths of RequireResource (6) and
    /// RequireMilitary (7), so the break in Init_UI_Data stops the loop only once every type has
    /// been seen.
    /// </summary>
    private const int MaxRequementResourceCount = 6;
    private const int MaxRequementMilitaryCount = 7;


    #region --------- 定义变量 ---------

    //---------------------------------------------------
    //_UICommon
    //---------------------------------------------------

    protected UILabel lbl_title = null;                                 // 标题

    //---------------------------------------------------
    // 开启时间组 
    //---------------------------------------------------

    // 名称
    protected UILabel lbl_name = null;
    // 战役模式
    protected UILabel lbl_mode = null;

    protected UILabel lbl_text_mode = null;
    
    // 战役种类
    protected UILabel lbl_size = null;

    protected UILabel lbl_text_size = null;
    
	// 距战役开启时间
	protected UILabel	lbl_time							= null;

	protected UILabel	lbl_time_data						= null;


    //---------------------------------------------------
    // 战役需求组
    //---------------------------------------------------

    // 热血沸腾
    protected UILabel lbl_content = null;
    // 战役需求
    protected UILabel lbl_require = null;
    // 领主骑士
    protected UILabel lbl_knights = null;
    // 军事需求
    protected UIGrid req_military = null;
    // 资源需求
    protected UIGrid req_resources = null;


    //---------------------------------------------------
    // 按钮组
    //---------------------------------------------------

    // 出征
    protected UIImageButton btn_join = null;
    // 关闭
    protected UIImageButton btn_close = null;

	//---------------------------------------------------
	// 消息组
	//---------------------------------------------------
	
	// 消息内容
	protected UILabel	lbl_tex_message					= null;
	// 提示标志
	protected UISprite	message_notice					= null;
	// 消息背景
	protected UISlicedSprite	message_bk				= null;
	// 消息面板
	protected Transform	messagePanel					= null;



	// 战役任务
	protected ConquestInfo		mCampaign				= null;
    // 战役初始化故事
    protected Data_CampaignInitialize mCampaignInitialize = new Data_CampaignInitialize();
    // 可加入战役最大数量
    protected int mCanJoinCampain;

    /// <summary>
    /// 可加入战役最大数量
    /// </summary>
    public int CanJoinCampain
    {
        get { return mCanJoinCampain; }
        set { mCanJoinCampain = value; }
    }

    /// <summary>
    /// Row pools for the requirement grids; setting Count resizes the pool. Init_UI_Interface
    /// iterates them afterwards to find unmet requirements.
    /// </summary>
    private UITableItemManager<JoinConquestRequire> mResourcesRequire = new UITableItemManager<JoinConquestRequire>();
    private UITableItemManager<JoinConquestRequire> mMilitaryRequire = new UITableItemManager<JoinConquestRequire>();

    /// <summary>
	/// 战役任务
	/// </summary>
	public ConquestInfo	CampainInfo
	{
		get {
			return mCampaign;
		}
		
		set {
			mCampaign						= value;
		}
	}

    /// <summary>
    /// Entry point used by the list window. Init_UI_Data must run before Init_UI_Interface, because
    /// the latter decides whether joining is allowed by reading the label colors the former set.
    /// </summary>
    public void SetConquest(ConquestInfo info, int canJoinCampain)
    {
        CampainInfo = info;
        CanJoinCampain = canJoinCampain;

        Init_UI_Data();
        Init_UI_Interface();
    }

	protected bool	isVisable							= true;
	protected string	strError						= string.Empty;

    /// <summary>
    /// Color for a met requirement; red marks an unmet one. Init_UI_Interface compares label colors
    /// to red by equality, so the same red value must be used in both places.
    /// </summary>
    private readonly Color number = GlobalStyle.MakeColor(203, 250, 250);
    private readonly Color red = GlobalStyle.MakeColor(233, 45, 45);
    /// <summary>
    /// Resource types in display order; only those with a positive required amount get a row.
    /// </summary>
    private readonly Enum_ResourceType[] RequireResource = new Enum_ResourceType[]{
        Enum_ResourceType.Gold,
        Enum_ResourceType.Food,
        Enum_ResourceType.Wood,
        Enum_ResourceType.Ore,
        Enum_ResourceType.PreciousStone,
        Enum_ResourceType.Population
    };
    /// <summary>
    /// Military types in display order, filtered the same way as RequireResource.
    /// </summary>
    private readonly Enum_MilitaryType[] RequireMilitary = new Enum_MilitaryType[]{
        Enum_MilitaryType.Swordsmen,
        Enum_MilitaryType.Halbert,
        Enum_MilitaryType.Archers,
        Enum_MilitaryType.Crossbow,
        Enum_MilitaryType.Cavalry,
        Enum_MilitaryType.Knights,
        Enum_MilitaryType.Cannons
    };

    #endregion


    #region --------- 初始化方法 ---------

    /// <summary>
    /// Sets the small-memory delete flag and moves the panel to local z -50 before base.OnCreate,
    /// then binds child widgets by name. The two row pools use the "resource" and "military"
    /// children as their templates.
    /// </summary>
    public override void OnCreate()
    {
        DeleteAfterHideInSmallMemMode = true;
        UI_Extensions.LocalPositionZ(mNGUIPanel.transform, -50);
        base.OnCreate();

        lbl_title = this.GetChildComponent<UILabel>("lbl_title");
        lbl_name = this.GetChildComponent<UILabel>("lbl_name");
        lbl_mode = this.GetChildComponent<UILabel>("lbl_mode");
        lbl_text_mode = this.GetChildComponent<UILabel>("lbl_text_mode");
        lbl_size = this.GetChildComponent<UILabel>("lbl_size");
        lbl_text_size = this.GetChildComponent<UILabel>("lbl_text_size");
        lbl_time = this.GetChildComponent<UILabel>("lbl_time");
        lbl_time_data = this.GetChildComponent<UILabel>("lbl_time_data");            
        lbl_content = this.GetChildComponent<UILabel>("lbl_content");
        lbl_require = this.GetChildComponent<UILabel>("lbl_require");
        lbl_knights = this.GetChildComponent<UILabel>("lbl_knights");
        req_military = this.GetChildComponent<UIGrid>("req_military");
        req_resources = this.GetChildComponent<UIGrid>("req_resources");
        btn_join = this.GetChildComponent<UIImageButton>("btn_join");
        btn_close = this.GetChildComponent<UIImageButton>("btn_close");


		
		lbl_tex_message							= this.GetChildComponent<UILabel>("lbl_tex_message");
		message_notice							= this.GetChildComponent<UISprite>("message_notice");
		message_bk								= this.GetChildComponent<UISlicedSprite>("message_bk");
		messagePanel							= UIToolkits.FindChild(mUIObject.transform, "messagePanel");

		AddChildComponentMouseClick("btn_join", OnJoin);
        AddChildComponentMouseClick("btn_close", OnClose);

        mResourcesRequire.Init(UIToolkits.FindChild(mUIObject.transform, "resource"));
        mMilitaryRequire.Init(UIToolkits.FindChild(mUIObject.transform, "military"));
    }

	/// <summary>
	/// Keeps the message panel hidden until Init_UI_Interface decides whether a blocking message is
	/// needed.
	/// </summary>
	public override void OnShow()
	{
		base.OnShow();
		messagePanel.gameObject.SetActiveRecursively(false);
	}

	/// <summary>
	/// Re-runs the join checks once the show effect finishes, so the button and message match the
	/// current state.
	/// </summary>
	public override void OnShowEffectPlayOver()
	{
		base.OnShowEffectPlayOver();
		
		Init_UI_Interface();
	}
	#endregion



	#region --------- Protected 方法 ---------

	/// <summary>
	/// Needs mCampaign and its Territory set. For a start 26h 30m away, time.Days=1, Hours=2,
	/// Minutes=30 gives "1d:2h:30m"; seconds are dropped. Once the start is past, the same format
	/// shows elapsed time under a different caption.
	/// </summary>
	protected void Init_UI_Data()
    {
        lbl_title.text = GameData.Language["UI_WarInstitute_Conquest_Title"];
        lbl_name.text = mCampaign.mName;
        lbl_knights.text = GameData.Language["UI_WarInstitute_Conquest_RequireKnights"];
        lbl_content.text = GameData.Language["UI_WarInstitute_Conquest_content"];

        if (mCampaign.Territory.Start > DateTime.UtcNow)
        {
            lbl_time.text = GameData.Language["TEXTID_LABEL_TimeToStart"];
            var time = mCampaign.Territory.Start - DateTime.UtcNow;
            lbl_time_data.text = string.Format("{0}d:{1}h:{2}m", time.Days, time.Hours, time.Minutes);
        }
        else
        {
            lbl_time.text = GameData.Language["TEXTID_LABEL_WARIN_ElapsedTime"];
            var time = DateTime.UtcNow - mCampaign.Territory.Start;
            lbl_time_data.text = string.Format("{0}d:{1}h:{2}m", time.Days, time.Hours, time.Minutes);
        }

        // Requirement amounts come from the current territory's campaign initialize data, not from
        // mCampaign.
        mCampaignInitialize = GameData.GameLogic.CurrentTerritory.FindCampaignInitialize();

        int resourceCount = 0;
        int militaryCount = 0;

        // Fills the row counts for the two pools. The loops below advance index only for types
        // with a positive amount, so rows are packed without gaps: Gold 0, Food 500, Wood 200 puts
        // Food in row 0 and Wood in row 1.
        mCampaignInitialize.GetCampaignInitializeNumber(ref resourceCount, ref militaryCount);
        mResourcesRequire.Count = resourceCount;
        int index = 0;
        foreach (Enum_ResourceType resource in RequireResource)
        {
            int num = mCampaignInitialize.GetCampaignInitializeResource(resource);

            if (num <= 0) continue;

            mResourcesRequire[index].lbl_number.text = num.ToString();
            mResourcesRequire[index].pic_image.spriteName = Global_Func.GetResourceIcon(resource);
            // An amount is unmet (red) only when the player holds strictly less than required;
            // holding exactly the amount counts as met.
            mResourcesRequire[index].color = GameData.Instance.mProtagonist.GetResource(resource) < num ? red : number;
            index++;

            if (index >= MaxRequementResourceCount) break;
        }

        // Re-lays out the grid after its rows change.
        req_resources.Reposition();

        // Same packing as for resources: military types with an amount of zero or less are skipped
        // and get no row.
        mMilitaryRequire.Count = militaryCount;
        index = 0;
        foreach (Enum_MilitaryType military in RequireMilitary)
        {
            int num = mCampaignInitialize.GetCampaignInitializeMilitary(military);

            if (num <= 0) continue;

            mMilitaryRequire[index].lbl_number.text = num.ToString();
            mMilitaryRequire[index].pic_image.spriteName = Global_Func.GetMilitarySpriteName(military);
            mMilitaryRequire[index].color = GameData.Instance.mProtagonist.mMilitary.GetMilitaryNumber(military) < num ? red : number;
            index++;

            if (index >= MaxRequementMilitaryCount) break;
        }

        req_military.Reposition();
    }

	/// <summary>
	/// Runs four checks in order: join limit, troops, resources, campaign full. Each failing check
	/// disables btn_join and overwrites info, so the shown message comes from the last check that
	/// failed. For example, lacking troops in a full campaign shows the Full text.
	/// </summary>
	protected void Init_UI_Interface()
	{
		bool canAttack = true;
		var info = string.Empty;
		
		btn_join.Enable(true);
        // Counts the user's distribute entries of type Campaign for which IsBrowseSession holds;
        // joining is blocked once that count reaches mCanJoinCampain, and a limit of 0 always
        // blocks.
        var myCampaignList = GameData.GameLogic.mUser.mTerritoryDistributeList.FindAll(i =>
            i.Type == DistributeType.Campaign && GameData.GameLogic.IsBrowseSession(i.ID));
        int count = 0;
        if(myCampaignList != null)
        {
            count = myCampaignList.Count;
        }
        if (count >= mCanJoinCampain)
        {
            canAttack = false;
            info = GameData.Language["UI_WarInstitute_Conquest_ConquestLimit"];
            btn_join.Enable(false);
        }

        // A red number label in any military row means an unmet troop requirement.
        foreach (var joinConquestRequire in mMilitaryRequire)
        {
            if(joinConquestRequire.lbl_number.color == red)
            {
                canAttack = false;
                info = GameData.Language["UI_WarInstitute_Conquest_Military"];
                btn_join.Enable(false);
            }
        }

        foreach (var joinConquestRequire in mResourcesRequire)
        {
            if(joinConquestRequire.lbl_number.color == red)
            {
                canAttack = false;
                info = GameData.Language["UI_WarInstitute_Conquest_Resources"];
                btn_join.Enable(false);
            }
        }

        // A campaign counts as full when Joins has reached Limit or the territory reports IsFull.
        if (mCampaign.Territory.Joins >= mCampaign.Territory.Limit || mCampaign.Territory.IsFull)
        {
            canAttack = false;
            info = GameData.Language["UI_WarInstitute_Conquest_Full"];
            btn_join.Enable(false);
        }

		if(canAttack)
        {
			messagePanel.gameObject.SetActiveRecursively(false);
        }
        else
        {
			// The message is set before measuring, because the width calculation below uses the
			// label's relativeSize for this text.
			lbl_tex_message.text					= info;
			
			
			// Resizes the background to the text and lines up the icon and the text. Example:
			// label scale.x 20 and relativeSize.x 10 give width 260; with the background at x 0
			// the icon goes to -130+0+10 = -120 and the text to -120+30 = -90.
			float	width							= 0;
			Vector3	scale							= new Vector3();
			
			// 计算新的长度值
			width									= lbl_tex_message.gameObject.transform.localScale.x  * lbl_tex_message.relativeSize.x + 60;
			
			
			// 设置止式攻击文本信息的显示节点
			scale									= message_bk.gameObject.transform.localScale;
			scale									= new Vector3(width, scale.y, scale.z);
			
			// The background must be resized first, since the icon position is taken from its new
			// width.
			message_bk.gameObject.transform.localScale							= scale;		
			
			
			// 重新设置效果图标的显示节点
			width									= -width / 2 + message_bk.gameObject.transform.localPosition.x + 10;
			scale									= message_notice.gameObject.transform.localPosition;
			scale									= new Vector3(width, scale.y, scale.z);
			
			// The icon is moved next, because the text position below is read from the icon's new
			// x.
			message_notice.gameObject.transform.localPosition					= scale;
			
			
			// 修改提示信息的显示节点
			width									= message_notice.gameObject.transform.localPosition.x + 30;
			
			scale									= lbl_tex_message.gameObject.transform.localPosition;
			scale									= new Vector3(width, scale.y, scale.z);
			
			lbl_tex_message.gameObject.transform.localPosition					= scale;
			
			messagePanel.gameObject.SetActiveRecursively(true);
		}
	}

    /// <summary>
    /// Opens the knight picker as a child window. Choosing a knight calls JoinTerritory with this
    /// campaign's ID. The callback hides this window and any visible join list. It also sets
    /// FirstJoinTerritory, so the troop and resource request is sent only when that hook fires, not
    /// here.
    /// </summary>
    protected void OnJoin(object obj, UIMouseClick.ClickArgs args)
    {
        var knightWindow = UIWindowManager.Singleton.CreateWindow<UI_SendConvoyKnightList>(UIWindowManager.Anchor.Left);

        knightWindow.ClickAction = knight =>
        {
            GameData.GameLogic.mUser.mSession.JoinTerritory(mCampaign.mID, territory =>
            {
                territory.FirstJoinTerritory = () =>
                {
                    // Amounts are read from mCampaignInitialize when the hook fires, so they
                    // reflect whatever Init_UI_Data last loaded, and the full required amounts are
                    // sent with the chosen knight.
                    GameData.GameLogic.CurrentTerritory.Session.Request(new TerritoryMessage.RPC_C2GS_SendResourcesToCampaign()
                    {
                        knightid = knight.ID,
                        archers = mCampaignInitialize.GetCampaignInitializeMilitary(Enum_MilitaryType.Archers),
                        cannons = mCampaignInitialize.GetCampaignInitializeMilitary(Enum_MilitaryType.Cannons),
                        swordsmen = mCampaignInitialize.GetCampaignInitializeMilitary(Enum_MilitaryType.Swordsmen),
                        cavalry = mCampaignInitialize.GetCampaignInitializeMilitary(Enum_MilitaryType.Cavalry),
                        crossbow = mCampaignInitialize.GetCampaignInitializeMilitary(Enum_MilitaryType.Crossbow),
                        halbert = mCampaignInitialize.GetCampaignInitializeMilitary(Enum_MilitaryType.Halbert),
                        knights = mCampaignInitialize.GetCampaignInitializeMilitary(Enum_MilitaryType.Knights),
                        food = mCampaignInitialize.GetCampaignInitializeResource(Enum_ResourceType.Food),
                        wood = mCampaignInitialize.GetCampaignInitializeResource(Enum_ResourceType.Wood),
                        ore = mCampaignInitialize.GetCampaignInitializeResource(Enum_ResourceType.Ore),
                        preciousStone = mCampaignInitialize.GetCampaignInitializeResource(Enum_ResourceType.PreciousStone),
                        gold = mCampaignInitialize.GetCampaignInitializeResource(Enum_ResourceType.Gold),
                        population = mCampaignInitialize.GetCampaignInitializeResource(Enum_ResourceType.Population),
                        campaign = territory.ID
                    });
                };

                HideWindow();

                var joinConquest = UIWindowManager.Singleton.GetUIWindow<UI_WarInstitute_JoinConquest>();

                if (joinConquest != null && joinConquest.Visible)
                {
                    joinConquest.HideWindow();
                }
            });
        };
        
        knightWindow.ShowAsChildWindow(false, this);
    }

    /// <summary>
    /// After hiding, asks the parent to refresh; when the parent is UI_WarInstitute_JoinConquest
    /// this reruns its Init_UI_Data and rebuilds its list.
    /// </summary>
    protected void OnClose(object obj, UIMouseClick.ClickArgs args)
    {
        HideWindow();
        if (Parent != null)
        {
            Parent.UpdateUIData();
        }

    }

    #endregion

}

/// <summary>
/// One row in the open campaign list, holding the campaign's territory data and a selection
/// highlight.
/// </summary>
public class JoinConquest : UITableItem
{
    public UILabel lbl_status_data;
    public UILabel lbl_name_data;
    public UILabel lbl_players_data;
    public UISlicedSprite sprite_select;

    public int mID;
    public DateTime mActive;
    private Data_Distribute_TerritoryAndServer _territroy;

    public Action<JoinConquest> Click;

    public enum CampaignStatus
    {
        Waiting,
        Active,
        Closed
    }

    /// <summary>
    /// Binds child widgets by name, adding a UITouchClick if the row lacks one; removing OnClick
    /// before adding it keeps the handler from being registered twice if OnCreate runs again.
    /// </summary>
    public override void OnCreate(Transform trans)
    {
        base.OnCreate(trans);
        lbl_status_data = transform.FindChild("lbl_status_data").GetComponent<UILabel>();
        lbl_name_data = transform.FindChild("lbl_name_data").GetComponent<UILabel>();
        lbl_players_data = transform.FindChild("lbl_players_data").GetComponent<UILabel>();
        sprite_select = transform.FindChild("sprite_select").GetComponent<UISlicedSprite>();

        var tc = gameObject.GetComponent<UITouchClick>();
        if (null == tc)
            tc = gameObject.AddComponent<UITouchClick>();
        tc.Click -= OnClick;
        tc.Click += OnClick;
    }

    /// <summary>
    /// Write-only; toggles only the selection highlight, not the row itself.
    /// </summary>
    public bool Visible
    {
        set { sprite_select.gameObject.SetActiveRecursively(value); }
    }

    /// <summary>
    /// The setter requires a non-null value; it copies ID and Active and shows the players as
    /// "Joins/Limit", for example "3/10".
    /// </summary>
    public Data_Distribute_TerritoryAndServer Territory
    {
        get { return _territroy; }
        set
        {
            _territroy = value;

            mID = value.ID;
            mActive = value.Active;
            lbl_name_data.text = value.Name;
            lbl_players_data.text = string.Format("{0}/{1}", value.Joins, value.Limit);
        }
    }

    protected void OnClick(object obj, UITouchClick.ClickArgs args)
    {
        if (Click != null)
        {
            Click(this);
        }
    }

    /// <summary>
    /// Called every frame through the window's OnUpdate; the status text is the enum name
    /// ("Waiting" before start, "Active" after), not a language lookup.
    /// </summary>
    public void Update()
    {
        if (Territory == null)
        {
            return;
        }

        if (Territory.Start > DateTime.UtcNow)
        {
            lbl_status_data.text = CampaignStatus.Waiting.ToString();
        }
        else
        {
            lbl_status_data.text = CampaignStatus.Active.ToString();
        }
    }

}

/// <summary>
/// Data handed from a list row to the detail window.
/// </summary>
public class ConquestInfo
{
    public int mID;
    public DateTime mActive;
    public string mName;
    public string mPlayerRank;

    private Data_Distribute_TerritoryAndServer _territroy;

    /// <summary>
    /// Setting Territory also fills mID, mActive, mName and mPlayerRank, so in an object
    /// initializer any field assigned after Territory overrides the value it copied; mPlayerRank
    /// holds the "Joins/Limit" text.
    /// </summary>
    public Data_Distribute_TerritoryAndServer Territory
    {
        get { return _territroy; }
        set
        {
            _territroy = value;

            mID = value.ID;
            mActive = value.Active;
            mName = value.Name;
            mPlayerRank = string.Format("{0}/{1}", value.Joins, value.Limit);
        }
    }
}

/// <summary>
/// 加入战役窗口
/// </summary>
public class UI_WarInstitute_JoinConquest : UIGameWindow
{
    #region --------- 定义变量 ---------

    /// <summary>
    /// 可加入战役最大数量
    /// </summary>
    public int CanJoinCampain
    {
        get { return mCanJoinCampain; }
        set { mCanJoinCampain = value; }
    }

    //---------------------------------------------------
    // _UIWindow_Common 窗口通用节点
    //---------------------------------------------------

    // 界面标题
    protected UILabel lbl_title = null;
    protected UILabel lbl_status = null;
    protected UILabel lbl_name = null;
    protected UILabel lbl_players = null;
    protected UIGrid table = null;
    private UITableItemManager<JoinConquest> mJoinConquest = new UITableItemManager<JoinConquest>();
    protected Transform pvp_map = null;
    protected int mCanJoinCampain;

    private JoinConquest lastConquest;

    #endregion


    #region --------- 初始化方法 ---------

    /// <summary>
    /// Uses the pvp_map child as the row template and starts with no rows; rows appear only when
    /// UpdateUIData runs.
    /// </summary>
    public override void OnCreate()
    {
        DeleteAfterHideInSmallMemMode = true;
        UI_Extensions.LocalPositionZ(mNGUIPanel.transform, -50);
        base.OnCreate();

        lbl_title = this.GetChildComponent<UILabel>("lbl_title");
        lbl_status = this.GetChildComponent<UILabel>("lbl_status");
        lbl_name = this.GetChildComponent<UILabel>("lbl_name");
        lbl_players = this.GetChildComponent<UILabel>("lbl_players");
        table = this.GetChildComponent<UIGrid>("table");
        pvp_map = UIToolkits.FindChild(mUIObject.transform, "pvp_map");

        mJoinConquest.Init(pvp_map);
        mJoinConquest.Count = 0;

        AddChildComponentMouseClick("close", OnClose);
    }

    /// <summary>
    /// Only sends the open campaign query; the rows are built later in UpdateUIData from
    /// GameData.Instance.mCampaignList.
    /// </summary>
    public override void OnShow()
    {
        base.OnShow();
        GameData.GameLogic.mUser.mSession.QueryOpenCampaignList();
    }

    public override void UpdateUIData()
    {
        base.UpdateUIData();

        Init_UI_Data();
    }

    /// <summary>
    /// Refreshes each row's Waiting/Active status every frame.
    /// </summary>
    public override void OnUpdate()
    {
        base.OnUpdate();
        if (mJoinConquest.Count > 0)
        {
            foreach (JoinConquest child in mJoinConquest)
            {
                UpdataAction(child);
            }
        }
    }
    #endregion


    #region --------- Protected 方法 ---------

    /// <summary>
    /// Keeps a campaign only when it is of type Campaign, is not among the user's territories for
    /// which IsBrowseSession holds, has Status 0, and has Active at or before now. A campaign that
    /// passes the first three tests but becomes active in an hour is left out until a later
    /// rebuild.
    /// </summary>
    protected void Init_UI_Data()
    {
        lbl_title.text = string.Format(GameData.Language["TEXTID_LABEL_JoinWarCampaign"]);
        lbl_status.text = string.Format(GameData.Language["TEXTID_LABEL_Status"]);
        lbl_name.text = string.Format(GameData.Language["UI_WarInstitute_JoinConquest_Name"]);
        lbl_players.text = string.Format(GameData.Language["TEXTID_LABEL_PlayersDo"]);

        var campaigns = GameData.Instance.mCampaignList;
        // With no campaign data the list is emptied rather than left showing old rows.
        if (campaigns == null || campaigns.Count <= 0)
        {
            mJoinConquest.Count = 0;
            return;
        }

        var browseTerritories = new List<int>();
        var list = GameData.GameLogic.mUser.mTerritoryDistributeList;
        if (list.Count > 0)
        {
            foreach (var territroy in list)
            {
                if (!GameData.GameLogic.IsBrowseSession(territroy.ID)) continue;
                browseTerritories.Add(territroy.ID);
            }
        }

        List<Data_Distribute_TerritoryAndServer> mList = new List<Data_Distribute_TerritoryAndServer>();
        foreach (var campaign in campaigns)
        {
            if (campaign.Type != DistributeType.Campaign)
                continue;

            if (browseTerritories.IndexOf(campaign.ID) != -1)
            {
                continue;
            }

            if (campaign.Status != 0)
                continue;

            if (campaign.Active <= DateTime.UtcNow)
            {
                mList.Add(campaign);
            }
        }

        // Each rebuild clears every highlight and reassigns Click and Territory, because pooled
        // rows can hold a different campaign after a rebuild.
        mJoinConquest.Count = mList.Count;
        int index = 0;
        foreach (var pair in mList)
        {
            mJoinConquest[index].Territory = pair;
            mJoinConquest[index].Visible = false;
            UpdataAction(mJoinConquest[index]);
            mJoinConquest[index].Click = OnClick;
            index++;
        }
        // Re-lays out the rows, then the window widgets, after the row count changes.
        table.Reposition();
        ResetWidget();
    }

    protected void UpdataAction(JoinConquest item)
    {
        item.Update();
    }

    /// <summary>
    /// Keeps a single highlighted row: picking another row moves the highlight, and picking the
    /// same row keeps it. Every click opens the detail window with that row's data.
    /// </summary>
    protected void OnClick(JoinConquest item)
    {
        if (lastConquest != null)
        {
            if ((object) lastConquest != (object) item)
            {
                lastConquest.Visible = false;
                item.Visible = true;
                lastConquest = item;
            }
            else
            {
                lastConquest.Visible = true;
            }
        }
        else
        {
            item.Visible = true;
            lastConquest = item;
        }

        // Territory is assigned first, so the following fields replace what its setter copied with
        // the row's values and label texts.
        ConquestInfo info = new ConquestInfo
        {
            Territory = item.Territory,
            mID = item.mID,
            mActive = item.mActive,
            mName = item.lbl_name_data.text,
            mPlayerRank = item.lbl_players_data.text
        };

        UI_WarInstitute_Conquest emWindow =
            UIWindowManager.Singleton.CreateWindow<UI_WarInstitute_Conquest>(UIWindowManager.Anchor.Left);

        // Sets the slide-in positions (x 420 to 675) before the window is shown.
        var toTween = emWindow.mUIObject.gameObject.GetComponent<AocTweenPosition>();
        toTween.from = new Vector3(420f, 0, 0);
        toTween.to = new Vector3(675f, 0, 0);

        
        // The window is shown before SetConquest fills it, and OnShowEffectPlayOver then repeats
        // the join checks.
        emWindow.ShowAsChildWindow(false, this);
        emWindow.SetConquest(info, mCanJoinCampain);
    }

    /// <summary>
    /// Hides the detail window when it is visible, so it does not stay open without its list.
    /// </summary>
    protected void OnClose(object obj, UIMouseClick.ClickArgs args)
    {
        UI_WarInstitute_Conquest emWindow = UIWindowManager.Singleton.GetUIWindow<UI_WarInstitute_Conquest>();
        if (emWindow != null && emWindow.IsVisible)
        {
            emWindow.HideWindow();
        }

        HideWindow();
    }
    #endregion

}

/// <summary>
/// List row with icon, name, rank, player and time labels plus plain data properties; it binds its
/// children and click handler the same way JoinConquest does.
/// </summary>
public class QuitConquest : UITableItem
{
    public UISprite sprite_icon;		            
    public UISlicedSprite sprite_select;         
    public UILabel lbl_name;				        
    public UILabel lbl_rank;				        
    public UILabel lbl_rank_data;			        
    public UILabel lbl_player;			        
    public UILabel lbl_player_data;		        
    public UILabel lbl_time;                       
    public UILabel lbl_time_data;

    public int mID{ get; set; }
	public int mStatus { get; set; }
    public int mIndex { get; set; }
    public DateTime mStart { get; set; }
    public float mSendTime { get; set; }
    public int mRank { get; set; }
    public int mJoins { get; set; }
    public int mLimit { get; set; }

    public Action<QuitConquest> Click;

    public override void OnCreate(Transform trans)
    {
        base.OnCreate(trans);

        sprite_icon = transform.FindChild("sprite_icon").GetComponent<UISprite>();
        sprite_select = transform.FindChild("sprite_select").GetComponent<UISlicedSprite>();
        lbl_name = transform.FindChild("lbl_name").GetComponent<UILabel>();
        lbl_rank = transform.FindChild("lbl_rank").GetComponent<UILabel>();
        lbl_rank_data = transform.FindChild("lbl_rank_data").GetComponent<UILabel>();
        lbl_player = transform.FindChild("lbl_player").GetComponent<UILabel>();
        lbl_player_data = transform.FindChild("lbl_player_data").GetComponent<UILabel>();
        lbl_time = transform.FindChild("lbl_time").GetComponent<UILabel>();
        lbl_time_data = transform.FindChild("lbl_time_data").GetComponent<UILabel>();
        
        var tc = gameObject.GetComponent<UITouchClick>();
        if (null == tc)
            tc = gameObject.AddComponent<UITouchClick>();
        tc.Click -= OnClick;
        tc.Click += OnClick;
    }

    /// <summary>
    /// Write-only; toggles only the selection highlight sprite.
    /// </summary>
    public bool Visible
    {
        set
        {
            sprite_select.gameObject.SetActiveRecursively(value);
        }
    }

    /// <summary>
    /// Forwards the touch to the Click subscriber with this row; with no subscriber the touch is
    /// ignored.
    /// </summary>
    private void OnClick(object sender, UITouchClick.ClickArgs args)
    {
        if (Click != null)
        {
            Click(this);
        }
    }
}
