/*
 * Item shop window that shows one category of items at a time and leaves buy, use and category
 * choices to outside handlers through its three events. Setting Category, or calling UpdateUIData
 * while visible, runs SetData: it reloads the category's items from the session, fills one
 * ShopTableItem per item and highlights the matching tab button. Buy and use clicks on rows arrive
 * through the rows' OnBuy and OnUse delegates and are raised again as OnItemBuyClick and
 * OnItemUseClick. The Buy button opens or toggles the payment window, and OnUpdate and OnShow keep
 * the crown balance label current.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 道具商店窗口（于2014-2-21重新设计）
/// </summary>
/// 对于窗口的设计来说不在窗口内部做任何逻辑设计而是提供一系列事件以及一个数据发布接口
/// 由外部调用实现业务逻辑。
public class UI_ItemShop : UIGameWindow
{
    
	/// <summary>
	/// OnCreate fills the tab slots as 0 Production, 1 SpeedUp, 2 Combat, 3 Chests, 4 RareItems.
	/// SetData picks the slot as the category's integer value minus one, so this order must match
	/// the ItemCategory values.
	/// </summary>
	private UIImageButton[] Buttons = new UIImageButton[5];
	//获得Own Crows字体
	private UILabel OwnCrow ;
	//滑动条面板
	private UIPanel SubPanel;
	//滑动窗口（灰框）
	private UITable Table;
	private UITableItemManager<ShopTableItem> ItemsTable;
	//购买项目的按钮
	private UIImageButton BuyButton;
    private GameObject ItemItem;
    /// <summary>
    /// Holds the table's starting Y, read from the scene in OnCreate. SelectOn puts the table back
    /// there, so a new tab starts from the table's first position.
    /// </summary>
    float _y = 235.5f;

	public UI_ItemShop ()
	{
	}

	/// <summary> 购买触发事件  </summary>
	public event EventHandler<ItemClickArgs> OnItemBuyClick;

	/// <summary> 使用触发事件  </summary>
	public event EventHandler<ItemClickArgs> OnItemUseClick;
    /// <summary> 滑动条面板位置分类选择   </summary>
	public event EventHandler<CategoryArgs> OnSelectCategory;

    private ItemCategory _Category = ItemCategory.Misc;

    /// <summary>
    /// 滑动条上项类型
    /// </summary>
    public ItemCategory Category 
    {
        get { return _Category; }
        set 
        {
            // The setter always calls SetData, so assigning the same category again still reloads
            // the list.
            _Category = value;
            SetData();
        }
    }

    public override void UpdateUIData()
    {
        base.UpdateUIData();
        // A hidden window skips the reload; OnShow refreshes the existing rows when the window is
        // shown again.
        if (!IsVisible)
        {
            return;
        }
        SetData();
    }

    public override void OnHideEffectPlayOver()
    {
        base.OnHideEffectPlayOver();
        
    }
	public override void OnHide ()
	{
        base.OnHide();
	}

    /// <summary>
    /// 窗口生成事件
    /// </summary>
	public override void OnCreate ()
	{
		base.OnCreate () ;
        DeleteAfterHideInSmallMemMode = true;
         SubPanel = GetChildComponent<UIPanel>("SubPanel");
             Table = SubPanel.gameObject.transform.FindChild("Table").GetComponent<UITable>();
		
		//CloseButton关闭窗口事件
		AddChildComponentMouseClick ("CloseButton"      , (s,e) => 
		{
			HideWindow() ;
		
		});
		
		//ChestsButton选择战宝事件①
		AddChildComponentMouseClick ("ChestsButton"     ,  (s,e) => 
		{
			SelectOn ( ItemCategory.Bundles ) ;
		
		});
		
		
		//CombatButton选择战争事件②
		AddChildComponentMouseClick ("CombatButton"     ,  (s,e) => 
		{
			SelectOn ( ItemCategory.Combat ) ;
		
		});
		
		//ProductionButton选择生产事件
		AddChildComponentMouseClick ("ProductionButton" ,  (s,e) => 
		{
			SelectOn ( ItemCategory.Misc ) ;
		
		});
		
		
		AddChildComponentMouseClick ("SpeedUpButton"    ,  (s,e) => 
		{
			SelectOn ( ItemCategory.SpeedUp ) ;
		});
		
		AddChildComponentMouseClick ("RareItemsButton"    ,  (s,e) => 
		{
			SelectOn ( ItemCategory.RareItems ) ;
		});
		
		//获得窗口父物体Shop上面的组件
		OwnCrow = GetChildComponent<UILabel>("OwnCrow") ;
		AddChildComponentMouseClick ( "BuyButton" , OnBuyButtonClick ) ;

		// buttons
		Buttons [3] = mUIObject.transform.FindChild ( "ChestsButton" )       .gameObject.GetComponent<UIImageButton> () ;
		Buttons [2] = mUIObject.transform.FindChild ( "CombatButton" ) .gameObject.GetComponent<UIImageButton> () ;
		Buttons [0] = mUIObject.transform.FindChild ( "ProductionButton" )   .gameObject.GetComponent<UIImageButton> () ;
		Buttons [1] = mUIObject.transform.FindChild ( "SpeedUpButton" )      .gameObject.GetComponent<UIImageButton> () ;
		Buttons [4] = mUIObject.transform.FindChild ( "RareItemsButton" )    .gameObject.GetComponent<UIImageButton> () ;
		BuyButton = mUIObject.transform.FindChild ( "BuyButton" ).gameObject.GetComponent<UIImageButton> () ;
		
		// Production starts highlighted to match the default Misc category.
		UIImageButton button = Buttons [0] ;
		UISprite sprite = button.gameObject.transform.FindChild ( "Background" ).GetComponent<UISprite> () ;
		button.normalSprite = "button_over" ;
		sprite.spriteName   = "button_over" ;

		ItemsTable = new UITableItemManager<ShopTableItem> () ;
		// The table's first child is the row template for ItemsTable.
		ItemsTable.Init ( Table.transform.GetChild ( 0 ) ) ;
		ItemsTable.Count = 0 ;
        _y = Table.gameObject.transform.localPosition.y; 
	}

    private Transform TopLeft { get; set; }

    private Transform BottomRight { get; set; }

    private UIViewport ViewPort { get; set; }

    private Transform RootList { get; set; }
    /// <summary>
    /// 道具数据集
    /// </summary>
    public List<ItemData> Items { get; set; }

    private void setItems()
    {
        // Queries the session with the category's integer value and replaces Items as a whole.
        Items = GameData.GameLogic.mUser.mSession.GetItems((int)this._Category);
    }

	/// <summary>
	/// Sets the product.
	/// </summary>
	public void SetProduct()
	{
		SetButtonStateToNormal () ;

		UIImageButton iBuy = this.BuyButton ;
		if ( iBuy == null )
        {
            return;
        }

		 
	}

	/// <summary>
	/// 每300毫秒调用一次
	/// </summary>
	public override void OnUpdate()
	{
		base.OnUpdate ();
        ResetWidget();

		OwnCrow.text = string.Format ( "{0}" ,  Global_Func.FormatNumber ( GameData.GameLogic.mUser.mSession.mMoney ) ) ;
	}

	public void SetData()
	{
		setItems () ;

        // repositionNow is a flag that NGUI's UITable acts on in a later update, so setting it
        // before the rows are filled still lays out the new rows.
        Table.repositionNow = true;
        
		// Every tab is reset to the normal sprite first; below, only the current category's button
		// is switched to the over sprite.
		SetButtonStateToNormal () ;
        int index = 0;
        ItemsTable.Count = Items.Count;
        foreach (var item in Items)
        {
            // Assigning ItemData binds the row's buttons again, so rows reused from an earlier
            // category pick up the new item.
            ItemsTable[index].ItemData = item;
            //们自己触发处理的事件，驱动UI_InventoryShop的事件
            ItemsTable[index].OnBuy = HandleBuyMouseClickClick;
            ItemsTable[index].OnUse = HandleUseMouseClickClick;
            index++;
        }
            //启示界面，选择之后克秀哦市谁的位置
        UIImageButton button = Buttons[(int)_Category - 1];
        UISprite sprite = button.gameObject.transform.FindChild("Background").GetComponent<UISprite>();
        sprite.spriteName = "button_over";
        button.normalSprite = "button_over";

        ResetWidget();
	}

    /// <summary>
    /// 切换按钮状态
    /// </summary>
	private void SetButtonStateToNormal ()
	{
		if ( Buttons != null && Buttons.Length > 0 )
		{
			for ( int i = 0 ; i < Buttons.Length ; i++ )
			{
				UIImageButton button = Buttons [i] ;
				UISprite       sprite = button.gameObject.transform.FindChild ( "Background" ).GetComponent<UISprite> () ;
				sprite.spriteName   = "button_normal" ;
				button.normalSprite = "button_normal" ;
			}
		}
	}

    /// <summary>
    /// 购买按钮事件
    /// </summary>
    private void OnBuyButtonClick(object obj, UIMouseClick.ClickArgs args)
    {
			  // When the crown mall is disabled, all popups are closed and a notice is shown
			  // instead of the payment window.
			  if (AOCSettings.Singleton.DisableCrownMall)
			  {
				  GameState.Instance.CloseAllPopupWindow();

				  UI_MessageBox.ShowWindow(500, "The Crowns shop is coming soon!", () => {});
			  }
			  else
			  {
				  // Works as a toggle: it creates and shows the payment window if none exists,
				  // hides it if it is visible, and otherwise shows the existing one.
				  UI_Payment payment = UIWindowManager.Singleton.GetUIWindow<UI_Payment>();
				  if (payment == null)
				  {
					  payment = UIWindowManager.Singleton.CreateWindow<UI_Payment>();
					  payment.ShowAsChildWindow();
				  }
				  else if (payment.IsVisible)
				  {
					  payment.HideWindow();
				  }
				  else
				  {
					  payment.ShowAsChildWindow();
				  }
			  }
    }
    /// <summary>
    /// 使用按钮事件
    /// </summary>
    /// <param name="item"></param>
    private void HandleUseMouseClickClick(UIToolItem item)
    {
        if (OnItemUseClick != null)
        {
            // A handler that throws is logged as a warning instead of letting the exception escape
            // from the row's click.
            try
            {
                OnItemUseClick(this, new ItemClickArgs() { Data = item });
            }
            catch (Exception ex)
            {
                Debug.LogWarning(ex);
            }
        }
    }

    /// <summary>
    /// 购买按钮事件
    /// </summary>
    /// <param name="item"></param>
    private void HandleBuyMouseClickClick(UIToolItem item)
    {
        if (OnItemBuyClick != null)
        {
            try
            {
                OnItemBuyClick(this, new ItemClickArgs() { Data = item });
            }
            catch (Exception ex)
            {
                Debug.LogWarning(ex);
            }
        }

    }

    private GameObject uiToolItem{get;set;}

    /// <summary>
    /// 窗口初始话
    /// </summary>
    /// <param name="button"></param>
	private void SelectOn ( ItemCategory button )
	{
        // Only resets the table position and raises OnSelectCategory; the list itself changes when
        // a handler assigns Category.
        UI_Extensions.LocalPositionY(Table.gameObject.transform, _y);

        if (OnSelectCategory != null)
        {
            try
            {
                OnSelectCategory(this, new CategoryArgs() { Button = button });
            }
            catch (Exception ex)
            {
                Debug.LogWarning(ex);
            }
        }
	}

    float lastTimeShowSellOverlay = 0;
    /// <summary>
    /// 窗口显示事件
    /// </summary>
	public override void OnShow ()
	{
		base.OnShow () ;

        // The cross-sell overlay appears only when mBPaidVersion is false, and at most once per
        // 3600 seconds of real time. Because the stamp starts at 0, the first overlay can appear
        // only after the app has run for more than an hour.
        if (!AOCSettings.Singleton.mBPaidVersion && Time.realtimeSinceStartup - lastTimeShowSellOverlay > 3600)
	    {
	        SWavesUnity.Instance.ShowCrossSellOverlay();
	        lastTimeShowSellOverlay = Time.realtimeSinceStartup;
	    }

		OwnCrow.text = string.Format ( "{0}" ,  Global_Func.FormatNumber ( GameData.GameLogic.mUser.mSession.mMoney ) ) ;

        SWavesUnity.Instance.TrackShopVisit();

	    // The Combat tab, slot 2, is hidden every time the window is shown.
	    UI_Extensions.Visible(this.Buttons[2], false);


        // Existing rows are refreshed in place: each row whose ItemID is still in the reloaded
        // list gets the new data, such as an updated OwnerCount. Rows whose item is gone keep
        // their old data, and the row count is not changed here.
        if (ItemsTable.Count > 0)
        {
            setItems();
            for (int i = 0; i < ItemsTable.Count; i++)
            {
                var item = Items.Find(index => ItemsTable[i].ItemData.ItemID == index.ItemID);
                if (item == null)
                {
                    continue;
                }
                ItemsTable[i].ItemData =item;
            }
        }
	}

    /// <summary>
    /// Plain data for one shop item as returned by the session; ShopTableItem reads OwnerCount and
    /// IsCanUsed to enable its use button.
    /// </summary>
    public class ItemData
    {
        public DateTime LimitDate { get; set; }
        public int LimitCount { get; set; }
        public int OwnerCount { get; set; }
        public string Key { get; set; }
        public int Price { get; set; }
        public string Icon { get; set; }
        public int ItemID { get; set; }
        public int Category { get; set; }
        public int GroupNumber { get; set; }
        public bool IsCanUsed { get; set; }
        public int SubCategory { get; set; }
        public ItemEffectType EffectType { get; set; }
        public int Specials
        {
            get;
            set;
        }
    }

    public class ItemClickArgs : EventArgs
    {
        public UIToolItem Data { get; set; }
    }

    public class CategoryArgs : EventArgs
    {
        public ItemCategory Button { get; set; }
    }
}
