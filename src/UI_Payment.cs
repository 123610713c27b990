/*
 * Runs the in-game crown store window. When the window opens with no products, it asks the game's
 * web service for a product list. On iPhone and Samsung Android it then asks the payment manager
 * for store data before filling the rows; elsewhere it uses the web data directly. Rows are sorted
 * by crown count and bound to pooled table items. A click on a row reaches OnBuy through the
 * static ProductItem.Action, which OnShow sets and OnHide clears. OnBuy either calls the page's
 * "getCredits" function (Facebook login) or hides the window and calls the payment manager's Buy.
 */
using System;
using System.Collections.Generic;
using Network;
using org.vxwo.csharp.json;
using UnityEngine;

public class UI_Payment : UIGameWindow
{
    /// <summary>
    /// Product ID kept so OnUpdate can repeat the "getCredits" call once the game has left
    /// full-screen mode.
    /// </summary>
    private string Pay_str = string.Empty;
    /// <summary>
    /// Set by OnBuy on the Facebook path; OnUpdate clears it after its single repeat call.
    /// </summary>
    private bool Pay_CheckScreen;

    /// <summary>
    /// Progress of the product-list load; OnShow sends no new web request while this equals
    /// HasProductList.
    /// </summary>
    public WaitingState waitingState;
    private UIImageButton Close;
    private Transform SubPanel;
    private UILabel OwnerCrown;
    private UIGrid Table;
    /// <summary>
    /// Row pool built from the "Payitem" template in OnCreate; the list handlers set Count, then
    /// bind each row by index.
    /// </summary>
    private UITableItemManager<ProductItem> productsList
        = new UITableItemManager<ProductItem>();

    public override void OnCreate()
    {
        base.OnCreate();
        DeleteAfterHideInSmallMemMode = true;
        Close = mNGUIPanel.transform.FindChild<UIImageButton>("Close");
        SubPanel = mNGUIPanel.transform.FindChild("SubPanel");
        OwnerCrown = SubPanel.transform.FindChild<UILabel>("OwnerCrown");
        Table = SubPanel.transform.FindChild<UIGrid>("Table");

        productsList.Init(Table.transform.FindChild("Payitem"));

        // Starts empty. OnShow treats an empty list as the cue to request products, and the web
        // handlers append to it rather than replace it.
        Products = new List<ProductForBuy>();

        Close.MouseClick(delegate(object s, UIMouseClick.ClickArgs e) { HideWindow(); });
        // Plain assignment replaces any handler the payment manager held before, so the last
        // window created owns these callbacks.
        AOCApplication.Singleton.mPaymentManager.OnProductListReceived = GetProductsFinish;
        AOCApplication.Singleton.mPaymentManager.OnProductListReceiveFailed = GetProductsFailed;
        AOCApplication.Singleton.mPaymentManager.OnPurchaseCancelled = OnPurchaseCancelled;
        AOCApplication.Singleton.mPaymentManager.OnPurchaseFailed = OnPurchaseFailed;
        AOCApplication.Singleton.mPaymentManager.OnPurchaseSucceed = OnPurchaseSucceed;
        AOCApplication.Singleton.mPaymentManager.PerformPurchaseResult = PerformPurchaseResult;
        AOCApplication.Singleton.mPaymentManager.ReceiptConfirmAction = ReceiptConfirmAction;
    }

    //web payment check call back
    public override void OnUpdate()
    {
        base.OnUpdate();
        // Runs every frame. After OnBuy has switched to windowed mode, the first frame that is no
        // longer full screen repeats the external call with the saved ID. It then clears the flag
        // so the call happens only once.
        if (Pay_CheckScreen && !Screen.fullScreen)
        {
            Application.ExternalCall("getCredits", Pay_str);
            Pay_CheckScreen = false;
        }
    }

    /// <summary>
    /// One purchasable entry, combining web fields with store fields. Crow is the crown count, used
    /// both for sorting and for the row's "Digital_" sprite name.
    /// </summary>
    public class ProductForBuy
    {
        public string ProductID { get; set; }
        public string ProductName { get; set; }
        public string Price { get; set; }
        public string Description { get; set; }
        public string Symbol { get; set; }
        public int Crow { get; set; }
        private string _saveText;
        public string SaveText
        {
            get
            {
                return _saveText;
            }
            set
            {
                // Null or empty input is ignored, so any earlier text stays in place.
                if (string.IsNullOrEmpty(value))
                    return;
                // Server text holds a backslash followed by n; this turns each such two-character
                // pair into a real line break.
                _saveText = value.Replace("\\n", "\n");
            }
        }
        public bool IsSave
        {
            get
            {
                // Needs more than two characters, so a short text such as "5%" leaves the save
                // badge hidden.
                return !string.IsNullOrEmpty(this.SaveText) && this.SaveText.Length > 2;
            }
        }
    }


    private class ProductItem : UITableItem
    {
        private UILabel Prices;
        private UILabel Save;
        private UISprite SavePicture;
        private UISprite Digital;

        private UILabel fb_price;
        private UISprite fb_icon;

        private ProductForBuy product;

        /// <summary>
        /// One handler shared by every row. OnShow points it at OnBuy and OnHide nulls it, so
        /// clicks made while the window is hidden do nothing.
        /// </summary>
        public static Action<string, string> Action;


        public override void OnCreate(Transform trans)
        {
            base.OnCreate(trans);
            Prices = transform.FindChild<UILabel>("Prices");
            Save = transform.FindChild<UILabel>("Save");
            SavePicture = transform.FindChild<UISprite>("SavePicture");
            Digital = transform.FindChild<UISprite>("Digital");

            fb_price = transform.FindChild<UILabel>("fb_price");
            fb_icon = transform.FindChild<UISprite>("fb_icon");

            transform.TouchClick(delegate(object o, UITouchClick.ClickArgs e)
            {

                // Ignores clicks on rows not yet bound to a product and clicks made while no
                // handler is set; passes ID and price to the handler.
                if (product != null && Action != null)
                {
                    Action(product.ProductID, product.Price);
                }
            });
        }

        public ProductForBuy Product
        {
            get
            {
                return product;
            }
            set
            {
                // The value must be non-null, because the lines below read its members straight
                // away.
                product = value;

                // The label is only rewritten when IsSave holds; otherwise it keeps older text but
                // is hidden below.
                if (product.IsSave)
                {
                    Save.Text(string.Format("[000000]{0}", product.SaveText));
                }

                // For example, Crow 500 selects the sprite "Digital_500".
                Digital.spriteName = ("Digital_" + product.Crow);

                Save.Visible(product.IsSave);
                SavePicture.Visible(product.IsSave);
                // Facebook layout puts the price in its own label beside an icon and moves the
                // name label 40 units left. The other layout joins name, symbol and price in one
                // label at x 0.
                if (AOCSettings.Singleton.mBLoginWithFaceBook)
                {
                    fb_icon.Visible(true);
                    fb_price.Visible(true);
                    fb_price.Text(string.Format("[cbc475]{0}", product.Price));

                    Prices.Text(string.Format("[cbc475]{0}", product.ProductName));

                    Prices.LocalPositionX(-40);
                }
                else
                {
                    fb_icon.Visible(false);
                    fb_price.Visible(false);

                    Prices.Text(string.Format("[cbc475]{0} {1} {2}", product.ProductName, product.Symbol, product.Price));
                    Prices.LocalPositionX(0);
                }
            }
        }
    }

    #region payment

    /// <summary>
    /// str is the product ID. On the Facebook path, the flag and the ID are stored for OnUpdate. If
    /// the game is in full screen, it switches to windowed mode at the last listed resolution
    /// before calling the page.
    /// </summary>
    private void OnBuy(string str, string price)
    {
        //fb login
        if (AOCSettings.Singleton.mBLoginWithFaceBook)
        {
            Pay_CheckScreen = true;
            Pay_str = str;
            if (Screen.fullScreen)
            {
                Screen.SetResolution(Screen.resolutions[Screen.resolutions.Length - 1].width, Screen.resolutions[Screen.resolutions.Length - 1].height, false);
            }
            Application.ExternalCall("getCredits", str);
        }
        else
        {
            // Other logins close the store first, then hand the purchase to the payment manager.
            this.HideWindow();
            AOCApplication.Singleton.mPaymentManager.Buy(str);
        }
    }

    public List<ProductForBuy> Products
    {
        get;
        private set;
    }

    /// <summary>
    /// On a nonzero code it hides the loading window, records NoProductList, closes popups and
    /// shows an error box. On success it builds one product per returned ID, using the same index i
    /// into crowns, cash and productName. Those lists must therefore be at least as long as
    /// productids.
    /// </summary>
    private void OnGetProductListFromWeb(int code, JsonValue obj, object context)
    {
        Debug.Log("GetProductListFromWeb");
        if (code != 0)
        {
            GameState.Instance.mLoading.HideWindow();
            waitingState = WaitingState.NoProductList;
            this.SetDescription(waitingState.ToString());
            GameState.Instance.CloseAllPopupWindow();
            UI_MessageBox.ShowWindow(500f, "Get product list from web failed", () => { });
            return;
        }

        WSRProductList wdata = JsonWriter.Write<WSRProductList>(obj);
        string[] array = new string[wdata.productids.Count];
        int i = 0;

        foreach (var productid in wdata.productids)
        {
            ProductForBuy product = new ProductForBuy();
            product.ProductID = productid;
            product.Crow = wdata.crowns[i];
            // Web prices and names are used only on non-Samsung Android; on the store-query
            // platforms GetProductsFinish fills them in later.
            if (GameData.gamePlatform == RuntimePlatform.Android && !AOCSettings.Singleton.IsSamsungApp)
            {
                product.Price = wdata.cash[i];
                product.Symbol = "$";
                product.ProductName = wdata.productName[i];
            }
            Products.Add(product);
            array[i] = productid;
            Debug.Log("GetProductListFromWeb productID = " + array[i]);
            ++i;
        }
        //从appstore获取本地数据
        if (Application.platform == RuntimePlatform.IPhonePlayer)
        {
            waitingState = WaitingState.WaitingProductListFromApple;
            this.SetDescription(waitingState.ToString());
            AOCApplication.Singleton.mPaymentManager.RequestProductList(array);
        }
        else if (GameData.gamePlatform == RuntimePlatform.Android && AOCSettings.Singleton.IsSamsungApp)
        {
            waitingState = WaitingState.WaitingProductListFromApple;
            this.SetDescription(waitingState.ToString());
            AOCApplication.Singleton.mPaymentManager.RequestProductList(array);
        }
        //显示网页上数据
        else
        {
            waitingState = WaitingState.HasProductList;
            // Sorts ascending by crown count. Equal counts compare as 0, and List.Sort is not
            // stable, so their relative order may change.
            Products.Sort((l, r) =>
            {
                if (l.Crow < r.Crow) return -1;
                else if (l.Crow > r.Crow) return 1;

                return 0;
            });
            // Resizes the row pool to the product count before binding each row in sorted order.
            productsList.Count = Products.Count;
            for (i = 0; i < Products.Count; i++)
            {
                productsList[i].Product = Products[i];
            }

            Table.Reposition();
            ResetWidget();
            waitingState = WaitingState.HasProductList;
            this.SetDescription("What do you want?");
            GameState.Instance.mLoading.HideWindow();
        }
    }

    /// <summary>
    /// All three purchase outcomes show a message box and unlock UI input so the game responds
    /// again after the purchase flow.
    /// </summary>
    private void OnPurchaseFailed(string error)
    {
        UI_MessageBox.ShowWindow(500f, "Purchase Failed", () => { });
        GameState.Instance.mUIHideController.LockUIInputs(false);
    }

    private void OnPurchaseCancelled(string error)
    {
        UI_MessageBox.ShowWindow(500f, "Purchase Cancelled", () => { });
        GameState.Instance.mUIHideController.LockUIInputs(false);
    }

    private void OnPurchaseSucceed(string productID)
    {
        UI_MessageBox.ShowWindow(500f, "Purchase Succeeded", () => { });
        GameState.Instance.mUIHideController.LockUIInputs(false);
    }

    /// <summary>
    /// Sends the receipt, product ID, session key and platform name with action "payment_receipt".
    /// The payment manager's OnChekReceipt handles the reply.
    /// </summary>
    private void ReceiptConfirmAction(string productID, string receiptStr)
    {
        WebService.Call(new WebQuery(AOCSettings.Singleton.urlWebService)
                .Add("action", "payment_receipt")
                .Add("sessionkey", GameData.GameLogic.mUser.mSession.SessionKey)
                .Add("receipt", receiptStr)
                .Add("productid", productID)
                .Add("platform", AOCSettings.Singleton.GetPlatfromName())
                , AOCApplication.Singleton.mPaymentManager.OnChekReceipt
            );
    }

    /// <summary>
    /// Copies the money total from the server into the session; UpdateUIData shows it the next time
    /// it runs.
    /// </summary>
    private void PerformPurchaseResult(JsonValue obj)
    {
        WSRPayment wdata = JsonWriter.Write<WSRPayment>(obj);
        GameData.GameLogic.mUser.mSession.mMoney = wdata.money;
    }

    /// <summary>
    /// A failed store query passes its error text to SetDescription and hides the loading window;
    /// rows keep whatever they held.
    /// </summary>
    private void GetProductsFailed(string error)
    {
        waitingState = WaitingState.NoProductList;
        this.SetDescription(error);
        GameState.Instance.mLoading.HideWindow();
    }

    /// <summary>
    /// Matches each store product to entries by productIdentifier and overwrites description,
    /// price, title and currency symbol. Entries the store did not return keep whatever the web
    /// step set. Sorting and binding then follow the same steps as the web path.
    /// </summary>
    private void GetProductsFinish(List<StoreKitProduct> products)
    {
        foreach (var product in products)
        {
            for (int i = 0; i < Products.Count; i++)
            {
                if (Products[i].ProductID == product.productIdentifier)
                {
                    Products[i].Description = product.description;
                    Products[i].Price = product.price;
                    Products[i].ProductName = product.title;
                    Products[i].Symbol = product.currencySymbol;
                }
            }
        }

        Products.Sort((l, r) =>
        {
            if (l.Crow < r.Crow) return -1;
            else if (l.Crow > r.Crow) return 1;

            return 0;
        });
        productsList.Count = Products.Count;
        for (int i = 0; i < Products.Count; i++)
        {
            productsList[i].Product = Products[i];
        }

        Table.Reposition();

        waitingState = WaitingState.HasProductList;
        this.SetDescription("What do you want?");
        GameState.Instance.mLoading.HideWindow();
    }

    #endregion

    #region facebook payment
    /// <summary>
    /// Facebook variant: every field comes from the web reply and no store query follows, so the
    /// rows are bound straight away.
    /// </summary>
    public void OnGetProductListFromFB(int code, JsonValue obj, object context)
    {
        if (code != 0)
        {
            GameState.Instance.mLoading.HideWindow();
            waitingState = WaitingState.NoProductList;
            this.SetDescription(waitingState.ToString());
            GameState.Instance.CloseAllPopupWindow();
            UI_MessageBox.ShowWindow(500f, "Get product list from web failed", () => { });
            return;
        }

        WSRProductListFB wdata = JsonWriter.Write<WSRProductListFB>(obj);

        for (int i = 0; i < wdata.products.Count; i++)
        {
            ProductForBuy product = new ProductForBuy();
            product.ProductID = wdata.products[i].ID;
            // Convert.ToInt32 parses the crown text; non-numeric text throws FormatException and
            // null gives 0.
            product.Crow = Convert.ToInt32(wdata.products[i].Crown);
            product.ProductName = wdata.products[i].Title;
            product.Description = wdata.products[i].Description;
            product.Price = wdata.products[i].Cash;
            product.Symbol = wdata.products[i].Crown;
            
            Products.Add(product);
        }

        //显示网页上数据
        Products.Sort((l, r) =>
        {
            if (l.Crow < r.Crow) return -1;
            else if (l.Crow > r.Crow) return 1;

            return 0;
        });
        productsList.Count = Products.Count;
        for (int i = 0; i < Products.Count; i++)
        {
            productsList[i].Product = Products[i];
        }

        Table.Reposition();
        ResetWidget();
        waitingState = WaitingState.HasProductList;
        this.SetDescription("What do you want?");
        GameState.Instance.mLoading.HideWindow();
    }
    #endregion

    public void SetDescription(string des)
    {
    }

    public override void UpdateUIData()
    {
        base.UpdateUIData();
        this.SetDescription("What package do you want?");
        // Shows the session's current money, formatted by Global_Func.FormatNumber.
        OwnerCrown.text = string.Format("[cbc475]{0}[-] [ffffff]{1}", "You have:",  Global_Func.FormatNumber(GameData.GameLogic.mUser.mSession.mMoney));
    }

    public override void OnShow()
    {
        base.OnShow();
        ResetWidget();
        
        // Requests a list only when none is held. The action name depends on the login type, and
        // the non-Facebook request also sends the platform.
        if (Products.Count == 0)
        {
            // Clears the visible rows while the request is pending.
            productsList.Count = 0;
            // The loading window stays up until a list handler or a failure handler hides it.
            GameState.Instance.mLoading.ShowWindowBK = true;
            GameState.Instance.mLoading.ShowWindow();

            if (AOCSettings.Singleton.mBLoginWithFaceBook)
            {
                if (waitingState != WaitingState.HasProductList)
                {
                    WebService.Call(new WebQuery(AOCSettings.Singleton.urlWebService)
                        .Add("action", "get_product_fb")
                        .Add("sessionkey", GameData.GameLogic.mUser.mSession.SessionKey)
                        , OnGetProductListFromFB);

                    waitingState = WaitingState.WaitingProductListFromWeb;
                    this.SetDescription(waitingState.ToString());

                }
            }
            else
            {
                if (waitingState != WaitingState.HasProductList)
                {
                    WebService.Call(new WebQuery(AOCSettings.Singleton.urlWebService)
                        .Add("action", "get_product_app")
                        .Add("sessionkey", GameData.GameLogic.mUser.mSession.SessionKey)
                        .Add("platform", AOCSettings.Singleton.GetPlatfromName())
                        , OnGetProductListFromWeb);

                    waitingState = WaitingState.WaitingProductListFromWeb;
                    this.SetDescription(waitingState.ToString());

                }
            }
        }
        // Rows pass clicks to OnBuy only while the window is shown.
        ProductItem.Action = OnBuy;
    }

    public override void OnHide()
    {
        base.OnHide();
        ProductItem.Action = null;
    }
}
