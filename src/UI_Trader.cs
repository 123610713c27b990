/*
 * Runs the trading-post window: it shows daily trade units and the units left, lists four
 * resources with buy and sell prices, and opens helper windows for buying, selling and refreshing
 * the market. OnCreate binds widgets and fills the four TraderItem rows. UpdateUIData computes the
 * remaining units and the next level's gain, then calls UpdateLanguage so the benefits text uses
 * the fresh number. Row clicks reach this window through static delegates on TraderItem that
 * OnShow sets and OnHide clears. The refresh item window gets its handlers attached when opened
 * and detached when it closes.
 */
using System;

using UnityEngine;



public class UI_Trader : UI_FormBase
{
    protected Transform summary;
    protected UILabel lbl_trader_number;
    protected UILabel lbl_summary;
    protected UILabel trader_number;
    protected Transform trader_group;
    protected UILabel lbl_action; 
    protected UILabel lbl_trader_left_number;
    protected UILabel trader_left_number;
    protected UILabel lbl_buy_at;
    protected UILabel lbl_sell_at;
    protected UIGrid trader_grid;
    protected UIImageButton bt_refesh;

    /// <summary>
    /// Extra trade units the next building level adds over the current one; 0 when either level has
    /// no limit row.
    /// </summary>
    private int nNextExchangeLimit;
    /// <summary>
    /// Units still available today, never below 0; handed to the buy and sell windows.
    /// </summary>
    private int nExchangeNumber;

    // icon_list
    UITableItemManager<TraderItem> Trader = new UITableItemManager<TraderItem>();

    public override void OnCreate()
    {
        CreateBenefits(-185);
        base.OnCreate();

        summary = mNGUIPanel.transform.FindChild("summary");
        lbl_trader_number = summary.transform.FindChild<UILabel>("lbl_trader_number");
        lbl_summary = summary.transform.FindChild<UILabel>("lbl_summary");
        trader_number = summary.transform.FindChild<UILabel>("trader_number");
        bt_refesh = summary.transform.FindChild<UIImageButton>("bt_refesh");

        trader_group = mNGUIPanel.transform.FindChild("trader_group");
        lbl_action = trader_group.transform.FindChild<UILabel>("lbl_action");
        lbl_trader_left_number = trader_group.transform.FindChild<UILabel>("lbl_trader_left_number");
        trader_left_number = trader_group.transform.FindChild<UILabel>("trader_left_number");
        lbl_sell_at = trader_group.transform.FindChild<UILabel>("lbl_sell_at");
        lbl_buy_at = trader_group.transform.FindChild<UILabel>("lbl_buy_at");
        trader_grid = trader_group.transform.FindChild<UIGrid>("trader_grid");

        Trader.Init(trader_grid.transform.FindChild("resource"));
        // Four rows are filled in a fixed order: food, wood, ore, precious stone. Setting
        // ResourceType also loads each row's icon and prices.
        Trader.Count = 4;
        Trader[0].ResourceType = Enum_ResourceType.Food;
        Trader[1].ResourceType = Enum_ResourceType.Wood;
        Trader[2].ResourceType = Enum_ResourceType.Ore;
        Trader[3].ResourceType = Enum_ResourceType.PreciousStone;

        trader_grid.gameObject.SetActiveRecursively(false);
      
        bt_refesh.gameObject.AddChildComponentMouseClick( OnRefresh );
    }

    public override void UpdateLanguage()
    {
        base.UpdateLanguage();

        lbl_summary.Text(GameData.Language["TEXTID_LABEL_Warehouse_summary"]);
        lbl_trader_number.Text(GameData.Language["TEXTID_LABEL_TradeUnitsPreDay"] + ":");
        lbl_action.Text(GameData.Language["TEXTID_LABEL_Actions"]);
        lbl_trader_left_number.Text(GameData.Language["TEXTID_LABEL_TradeUnitsLeftToday"] + ":");
        lbl_buy_at.Text(GameData.Language["Buy"]);
        lbl_sell_at.Text(GameData.Language["Sell"]);

        // Uses nNextExchangeLimit from the last UpdateUIData; before the first call it holds the
        // field default 0.
        SetBenefits(new string[] { string.Format("+{0} {1}", Global_Func.FormatNumber(nNextExchangeLimit), GameData.Language["TEXTID_LABEL_TradePreDay"]) });
    }

    public override void UpdateUIData()
    {
        int level = building.GetBuildingLevel();
        Data_ExchangeLimit exchange_limit = GameData.Instance.mExchangeLimitList.Find(i => i.Level == level);
        if (exchange_limit != null)
        {
            // Example: a limit of 10 with 12 used gives -2, clamped to 0; with 4 used it gives 6.
            nExchangeNumber = exchange_limit.Limit - GameData.Instance.mProtagonist.ExchangeNumber;
            if (nExchangeNumber < 0)
            {
                nExchangeNumber = 0;
            }
            trader_left_number.Text(Global_Func.FormatNumber(nExchangeNumber));
            trader_number.Text(Global_Func.FormatNumber(exchange_limit.Limit));
        }
        else
        {
            trader_left_number.Text("0");
            trader_number.Text("0");
        }

        // Placed after the texts are set, 5 units right of each caption.
        trader_left_number.Left(lbl_trader_left_number.Right() + 5);
        trader_number.Left(lbl_trader_number.Right() + 5);

        Data_ExchangeLimit next_exchange_limit = GameData.Instance.mExchangeLimitList.Find(i => i.Level == (level + 1));
        if (exchange_limit != null && next_exchange_limit != null)
        { 
            // Example: a limit of 10 at this level and 15 at the next gives +5 in the benefits
            // line.
            nNextExchangeLimit = next_exchange_limit.Limit - exchange_limit.Limit; 
        }
        else{ 
            nNextExchangeLimit = 0;
        }

        // Called last so the benefits string picks up the new nNextExchangeLimit.
        UpdateLanguage();
    }

    public override void OnShow()
    {
        base.OnShow();

        // Asks the session for the player's exchange count each time the window is shown.
        GameData.GameLogic.CurrentTerritory.Session.RPC_C2GS_ExchangeNumber();

        // The delegates are static and shared by every TraderItem, so row clicks go to the window
        // that last ran OnShow until OnHide sets them to null.
        TraderItem.BuyAction = OnBuy;
        TraderItem.SellAction = OnSell;
    }

    public override void OnHide()
    {
        base.OnHide();

        TraderItem.BuyAction = null;
        TraderItem.SellAction = null;
    }

    void OnBuy(Enum_ResourceType type)
    {
        UI_TraderAssign win = UIWindowManager.Singleton.CreateWindow<UI_TraderAssign>();
        win.Buy = true;
        // The trade window gets the units left and the price row for the type, as GetResourcePrice
        // returns it.
        win.ExchangeNumber = nExchangeNumber;
        win.ExchangePrice = GameData.Instance.GetResourcePrice(type);
        win.ShowAsChildWindow(false, this);
    }

    void OnSell(Enum_ResourceType type)
    {
        UI_TraderAssign win = UIWindowManager.Singleton.CreateWindow<UI_TraderAssign>();
        win.Buy = false;
        win.ExchangeNumber = nExchangeNumber;
        win.ExchangePrice = GameData.Instance.GetResourcePrice(type);
        win.ShowAsChildWindow(false, this);
    }

    void OnRefresh( object sender, UIMouseClick.ClickArgs e )
    {
        UI_UseItem win = UIWindowManager.Singleton.GetUIWindow<UI_UseItem>();
        // An existing use-item window is reused if there is one.
        if( win == null )
        {
            win = UIWindowManager.Singleton.CreateWindow<UI_UseItem>();
        }
        win.Init( ItemCategory.SpeedUp, ItemEffectType.RefreshMarket, null );
        // Each handler is removed before it is added, so opening a reused window again does not
        // attach it twice.
        win.OnClose -= OnClose;
        win.OnItemBuyClick -= OnItemBuyClick;
        win.OnItemUseClick -= OnItemUseClick;
        win.OnClose += OnClose;
        win.OnItemBuyClick += OnItemBuyClick;
        win.OnItemUseClick += OnItemUseClick;
		win.ShowAsChildWindow();

		win.Title.text = "Refresh Market";

		AocTweenPosition pos = win.mUIObject.gameObject.GetComponent<AocTweenPosition>();
		// Without a tween component the position change is skipped; otherwise the window tweens to
		// (0, 0, -100).
		if( pos == null ) { return; }
		pos.to = new UnityEngine.Vector3( 0f, 0f, -100 );
    }

    void OnClose(object ssender, EventArgs se)
    {
        // Detaches all three handlers, so the next open of the same window starts with none
        // attached.
        UI_UseItem winBack = ssender as UI_UseItem;
        winBack.OnItemBuyClick -= OnItemBuyClick;
        winBack.OnItemUseClick -= OnItemUseClick;
        winBack.OnClose -= OnClose;
    }

    void OnItemUseClick(object ssender, UI_UseItem.ItemClickArgs es)
    {
        // Refreshes the market with the chosen item's ID, then hides the item window.
        GameData.GameLogic.CurrentTerritory.Session.UserItemForRefreshMarket(es.Data.Data.ItemID);
        (ssender as UI_UseItem).HideWindow();
    }

    void OnItemBuyClick(object ssender, UI_UseItem.ItemClickArgs es)
    {
        // Buying passes the item ID and the full item data to the user session; the item window
        // stays open.
        GameData.GameLogic.mUser.mSession.BuyMarketItem(es.Data.Data.ItemID, es.Data);
    }

    /// <summary>
    /// One resource row: it shows the icon and prices and forwards button clicks with its resource
    /// type.
    /// </summary>
    private class TraderItem : UITableItem
    {
        protected UIImageButton btn_sell;
        protected UIImageButton btn_buy;

        protected UILabel lbl_buy;
        protected UILabel lbl_sell;

        protected UISprite pic;

        Enum_ResourceType resourceType;

        public static Action<Enum_ResourceType> BuyAction;

        public static Action<Enum_ResourceType> SellAction;

        public override void OnCreate(Transform t)
        {
            base.OnCreate(t);

            btn_sell = transform.FindChild<UIImageButton>("btn_sell");
            btn_buy = transform.FindChild<UIImageButton>("btn_buy");
            lbl_buy = transform.FindChild<UILabel>("lbl_buy");
            lbl_sell = transform.FindChild<UILabel>("lbl_sell");
            pic = transform.FindChild<UISprite>("pic");

            // Clicks read ResourceType at click time and do nothing while no window has set the
            // delegate.
            btn_buy.TouchClick((o, arg) => 
            {
                if (BuyAction != null)
                {
                    BuyAction(ResourceType);
                }
            });

            btn_sell.TouchClick((o, arg) => 
            {
                if (SellAction != null)
                {
                    SellAction(ResourceType);
                }
            });
        }

        public Enum_ResourceType ResourceType
        {
            get { return resourceType; }
            set
            {
                resourceType = value;
                pic.spriteName = Global_Func.GetBigResourceIcon(value);
                Data_ExchangePrice price_data = GameData.Instance.GetResourcePrice(value);
                // With no price row, the type and icon are kept, but the price labels keep their
                // previous text.
                if (price_data == null)
                {
                    Debug.LogWarning(string.Format("Data_ExchangePrice is empty . {0}", value));
                    return;
                }

                lbl_buy.Text(price_data.BuyPrice.ToString());
                lbl_sell.Text(price_data.SellPrice.ToString());
            }
        }
    }
}
