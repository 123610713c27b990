/*
 * Manages one player's connection to the game's web service. Every request is a WebQuery with an
 * action name, sent with WebService.Call, and answered through a callback that receives a result
 * code, a JSON value and an optional context object. Startup stores the service URL and pings the
 * server. Auth, Login or Register then fill in the player's identity, money, item catalog and
 * inventory, and load the player's territories. Later calls depend on that order, because nearly
 * all of them send the stored URL and session key. Inventory entries are built by matching
 * item/quantity pairs from the server against the catalog in mItems, so the catalog has to be
 * loaded first. Most callbacks do nothing on a non-zero code; on success they write to caches on
 * this object, to GameData or to UI windows.
 */
using org.vxwo.csharp.json;
using System;
using System.Text;
using System.Collections.Generic;
using UnityEngine;
using Network;

public class PlayerSession
{
    /// <summary>
    /// Represents a request data.
    /// </summary>
    private class QuerySimplyPlayerRequestData
    {
        /// <summary>
        /// Starts as the list that already holds the cached players, so the server's results are
        /// appended to it and the callback sees cached and fetched players together.
        /// </summary>
        public List<Data_PlayerSimple> Players { get; set; }

        /// <summary>
        /// The callback that QueryUserInfo's response handler takes back out of the WebService
        /// context. It is invoked with Players whether or not the request succeeded.
        /// </summary>
        public System.Action<List<Data_PlayerSimple>> Action { get; set; }
    }

    /// <summary>
    /// Starts empty. Startup(url, sessionKey) seeds it, and successful auth, login or registration
    /// replace it with the key from the server. Nearly every request sends it as sessionkey.
    /// </summary>
    private string mSessionKey = string.Empty;
    /// <summary>
    /// Base address of every WebQuery built in this class. Within this class only Startup assigns
    /// it and Cleanup sets it to null, so Startup must run before any other request.
    /// </summary>
    private string mUrlWebService;

    public int mUserID;
    public string mUserName = string.Empty;
    /// <summary>
    /// Holds the avatar ID as a zero-padded string produced by UserImageId2Str, such as "07".
    /// </summary>
    public string mUserImage = string.Empty;
    public string mUserPrestige = string.Empty;
    public string mUserRank = string.Empty;
    public int mMoney;
    /// <summary>
    /// Auth and Register store the account email and password so that Startup(url, sessionKey) and
    /// OnRegisterResult can call Auth again with them. OnAuthResult passes them to LoginState after
    /// a successful auth.
    /// </summary>
    public string mAccount = string.Empty;
    public string mPassword = string.Empty;
    /// <summary>
    /// Set from the embassy field of the login responses; CanHelp and CanBounty look up their
    /// limits with it.
    /// </summary>
    public int mEmbassyCode;
    public int mOwnerEmbassyCode;
    /// <summary>
    /// Owned items, each built by matching a server item-ID/quantity pair against mItems and
    /// copying that catalog entry's metadata. GetMarketList and the bundle path of UsedGlobalItem
    /// clear and rebuild it; UpdateInventoryData patches one entry at a time.
    /// </summary>
    public List<WSRInventory> mInventorys = new List<WSRInventory>();
    /// <summary>
    /// Item catalog. The login responses replace it, and so does GetMarketList when its response
    /// carries at least one item.
    /// </summary>
    public List<WSRItem> mItems = new List<WSRItem>();

    /// <summary>
    /// Cached result of GetNotification. It stays null until the first successful call, and
    /// GetMessage and CheckHaveUnreadNotifcation test for that.
    /// </summary>
    public WSRNotification mNotification;
    /// <summary>
    /// Notification IDs collected in GetMessage's notification branch; CheckHaveUnreadNotifcation
    /// compares them with the IDs saved in PlayerPrefs.
    /// </summary>
    public List<int> mNotificationList;

    /// <summary>
    /// The last page loaded by GetMessageList, which GetMessage hands to the message window.
    /// </summary>
    public WSRMessageList mMessageList;


    /// <summary>
    /// Received at login and sent with each get_market_list request, then overwritten with the
    /// value in that request's response.
    /// </summary>
    public long mItemn;


    public PlayerSession(GameData gamedata)
    {
    }

    // Accessors========================================

    /// <summary>
    /// Returns the WebService URL.
    /// </summary>
    public string WebServiceUrl
    {
        get { return this.mUrlWebService; }
    }

    /// <summary>
    /// Returns the unique session key.
    /// </summary>
    public string SessionKey
    {
        get
        {
            return this.mSessionKey;
        }
    }


    /// <summary>
    /// Formats an avatar ID with at least two digits and maps zero and negative IDs to 1: 0 gives
    /// "01", 7 gives "07", and 123 stays "123".
    /// </summary>
    private string UserImageId2Str(int id)
    {
        if (id <= 0)
        {
            id = 1;
        }
        return string.Format("{0:D2}", id);
    }

    /// <summary>
    /// Reverses UserImageId2Str for numeric strings, so "07" gives 7. Convert.ToInt32 throws
    /// FormatException on non-numeric text and returns 0 for null.
    /// </summary>
    private int UserImageStr2Id(string str)
    {
        return Convert.ToInt32(str);
    }

    /// <summary>
    /// determine weather the player can still send help
    /// </summary>
    /// <returns></returns>
    public bool CanHelp()
    {
        // True while the current territory's bounty count is below the Actions limit for the
        // player's embassy level. With a limit of 3, a count of 2 gives true and a count of 3
        // gives false.
        Data_EmbassyLimit data = GameData.Instance.GetEmbassyLimit(this.mEmbassyCode);
        return GameData.GameLogic.CurrentTerritory.nBountyCount < data.Actions; 
    }

    /// <summary>
    /// 是否允许提交Bounty
    /// </summary>
    /// <returns></returns>
    public bool CanBounty()
    {
        // Compares the bounty total reported by NewBuildingMgr with the embassy's Bounties limit.
        // A limit of 5 allows another bounty while the total is 4 or less.
        Data_EmbassyLimit data = GameData.Instance.GetEmbassyLimit(this.mEmbassyCode);
        int bountyCout = NewBuildingMgr.Mgr.GetBountyTotal();
        return data.Bounties > bountyCout; 
    }

    /// <summary>
    /// 检测链接是否正常，再自动使用已有的账号、密码直接登录（成功后UI会直接进入用户城堡）
    /// </summary>
    /// <param name="url"></param>
    /// <param name="sessionKey"></param>
    public void Startup(string url, string sessionKey)
    {
        // The key is stored before the ping so that Auth can fall back to a session-key login with
        // it when the stored account or password is empty.
        this.mSessionKey = sessionKey;
        // A successful ping goes straight into Auth with the stored credentials; any other code
        // goes to LoginState as a login failure.
        Startup(url, delegate(AocCode code)
        {
            if (code == AocCode.eSuccess)
            {
                this.Auth(this.mAccount, this.mPassword);
            }
            else
            {
                LoginState.Instance.OnLoginFailed((int)code);
            }
        });
    }

    /// <summary>
    /// 检测链接是否正常，再执行回调处理
    /// </summary>
    /// <param name="url"></param>
    /// <param name="action"></param>
    public void Startup(string url, System.Action<AocCode> action)
    {
        // Stored first because every later request in this class, including the ping below, builds
        // its query from this field.
        this.mUrlWebService = url;

        // new Uri throws UriFormatException for a malformed URL, so a bad address fails here
        // before any request is sent. Only the host part is passed on.
        GameData.PrefetchSocketPolicy(new Uri(url).Host);

        // The ping sends the client version as its query value. The callback reads only the result
        // code, not the response body.
        WebService.Call(new WebQuery(this.mUrlWebService)
            .Add("action", "ping")
            .Add("query", Version.current),
            delegate(int code, JsonValue obj, object context)
        {
            if (code != 0)
            {
                Debug.LogWarning("Startup failed!!! URL:{" + this.mUrlWebService + "}");
            }

            // A non-zero code goes to LoginState as a failure; zero starts version validation
            // there.
            if (code != 0)
            {
                LoginState.Instance.OnLoginFailed(code);
            }
            else
            {
                // Check the version fisrt.
                LoginState.Instance.OnVersionValidate();
            }

            // The caller's callback runs after LoginState has been told, whatever the code, and
            // receives the code cast to AocCode.
            action((AocCode)code);
        }
        );
    }

    public void Cleanup()
    {
        // Resets the identity and connection fields and gives mInventorys a fresh list. Money,
        // rank, catalog, credentials, embassy codes and message caches keep their values. With
        // mUrlWebService set to null, Startup must run again before any further request.
        this.mUserID = 0;
        this.mUrlWebService = null;
        this.mSessionKey = string.Empty;
        this.mUserName = string.Empty;
        this.mUserImage = string.Empty;
        this.mUserPrestige = string.Empty;
        this.mInventorys = new List<WSRInventory>();
    }

    /// <param name="mail"></param>
    /// <param name="password"></param>
    public void Auth(string mail, string password)
    {
        // The credentials are stored even when they are empty, and empty values select the
        // session-key path below.
        this.mAccount = mail;
        this.mPassword = password;

        // An email/password auth needs both credentials to be non-empty. Otherwise the stored
        // session key is sent as a user_login, and its result goes to OnLoginResult instead of
        // OnAuthResult.
        if (mail != string.Empty && password != string.Empty)
        {
            WebService.Call(new WebQuery(this.mUrlWebService)
                .Add("action", "user_auth")
                .Add("email", mail)
                .Add("password", password),
                this.OnAuthResult);
        }
        else
        {
            WebService.Call(new WebQuery(this.mUrlWebService)
                .Add("action", "user_login")
                .Add("sessionkey", this.mSessionKey),
                this.OnLoginResult);
        }
    }

    public void GetMessage(int pageSize, int page, int direction)
    {
        // The window is created before any data arrives; the callbacks below fill it in.
        UI_MessageListForm messageListForm = UIWindowManager.Singleton.CreateWindow<UI_MessageListForm>();
        // Direction 2 selects server notifications instead of player messages. They are fetched
        // once and then served from mNotification.
        if (direction == 2)
        {
            if (mNotification == null)
            {
                // GetNotification stores its result in mNotification before invoking this
                // callback, so SetData receives the fresh value. The ID list is rebuilt here for
                // CheckHaveUnreadNotifcation.
                GetNotification((Notification) =>
                {
                    mNotificationList = new List<int>();                    
                    foreach (Network.WSRNotificationItem item in Notification.Res)
                    {
                        mNotificationList.Add(item.NotificationID);
                    }
                    
                    messageListForm.SetData(this.mNotification, direction);
                });
            }
            else 
            {
                messageListForm.SetData(this.mNotification, direction);
            }
        }
        else
        {
            // Other directions load a page from the server on every call. GetMessageList caches
            // the page in mMessageList before this callback runs, so SetData receives that page.
            GetMessageList(pageSize, page, direction, (MessageList)=>{
                    messageListForm.SetData(this.mMessageList, direction);
                    });
        }
    }

    public void GetMessageState(System.Action<int> action)
    {
        // The direction is fixed at 0, and the session key is read through GameData.GameLogic's
        // user session instead of this instance's field. The callback runs only on success, with
        // the news count from the response.
        WebService.Call(new WebQuery(this.WebServiceUrl)
            .Add("action", "get_message_state")
            .Add("direction", 0)
            .Add("sessionkey", GameData.GameLogic.mUser.mSession.SessionKey)
            , (int code, org.vxwo.csharp.json.JsonValue obj, object context) =>
            {
                if (code == 0)
                {
                    var res = JsonWriter.Write<WSRMessageState>(obj);
                    action(res.news);
                }
            }
        );
    }

    public void GetNotification(System.Action<WSRNotification> action)
    {
        // The request sends a lang value of 0 and no session key. On a non-zero code the callback
        // is skipped, so a caller waiting on it, such as GetMessage, never fills its window.
        WebService.Call(new WebQuery(this.mUrlWebService)
            .Add("action", "get_notification")
            .Add("lang", 0),
            (int code, org.vxwo.csharp.json.JsonValue obj, object context) =>
            {
                Debug.Log("GetNotification web request error, code = " + code);
                if (code != 0)
                {
                    return;
                }
                
                // Cached before the callback so that code reading mNotification inside the
                // callback sees the new value.
                WSRNotification Notification = JsonWriter.Write<WSRNotification>(obj);
                
                mNotification = Notification;

                action(mNotification);
          }
        );
    }

    public void GetMessageList(int pageSize, int page, int direction, System.Action<WSRMessageList> action)
    {
        // Sends the player ID and the page settings. A failed request leaves mMessageList
        // unchanged and skips the callback.
        WebService.Call(new WebQuery(this.mUrlWebService)
            .Add("action", "get_message_list")
            .Add("sessionkey", this.mSessionKey)
            .Add("playerid", this.mUserID)
            .Add("pagesize", pageSize)
            .Add("page", page)
            .Add("direction", direction),
            (int code, org.vxwo.csharp.json.JsonValue obj, object context) =>
            {
                if (code != 0)
                {
                    return;
                }
                
                var MessageList = JsonWriter.Write<WSRMessageList>(obj);
                this.mMessageList = MessageList;
                action(MessageList);
            }
        );

    }

    /// <summary>
    /// 检查是否新的Notification为未读状态
    /// </summary>
    /// <returns></returns>
    public bool CheckHaveUnreadNotifcation()
    {
        // With no notification loaded there is nothing to compare, so the result is false.
        if (this.mNotification != null)
        {
            List<int> localMsgs = new List<int>();
            // The saved IDs are a comma-separated list; entries that do not parse as integers are
            // skipped.
            string[] arrayString = PlayerPrefs.GetString("NotificationMessages").Split(',');
            if (arrayString != null)
            {
                foreach (string str in arrayString)
                {
                    int id = 0;
                    if (int.TryParse(str, out id))
                    {
                        localMsgs.Add(id);
                    }
                }
            }

            // The union grows only by server IDs missing from the saved list, so the size
            // difference counts unseen notifications. For example, saved "3,5" and server IDs 5
            // and 7 give a union of 3, 5 and 7, a difference of 1, and true.
            List<int> union = new List<int>();
            union.AddRange(localMsgs);
            foreach (int id in this.mNotificationList)
            {
                if (!union.Contains(id))
                    union.Add(id);
            }

            int count = union.Count - localMsgs.Count;
            if (count > 0)
                return true;
            else
                return false;
        }
        else
            return false;
    }

    public void PaymentSuccess(int crow, int par2)
    {
        // Reports a purchase to the server with both values. On success the local balance is
        // replaced by the server's total, not adjusted locally.
        WebService.Call(new WebQuery(this.mUrlWebService)
            .Add("action", "add_money_ipad")
            .Add("sessionkey", this.mSessionKey)
            .Add("money", crow)
            .Add("amount", par2),
            (int code, org.vxwo.csharp.json.JsonValue obj, object context) =>
            {
                if (code != 0)
                {
                    return;
                }
                
                WSRPayment res = JsonWriter.Write<WSRPayment>(obj);
                
                if (res != null)
                {
                    this.mMoney = res.money;
                }
            }
        );
    }

    public void GetMessageContent(int msgid, int direction, System.Action<bool, WSRMessageContent> action)
    {
        // Notification content comes from the cached mNotification, so GetNotification must have
        // succeeded first. The callback fires only when the ID is found; an unknown ID produces no
        // callback.
        if (direction == 2)
        {
            var content = new WSRMessageContent();

            foreach (Network.WSRNotificationItem msg in this.mNotification.Res)
            {
                if (msg.NotificationID != msgid)
                    continue;
                // Notifications have no sender or command, so PlayerID is 0 and Command is empty.
                // The notification's start time is used as the creation date.
                content.MsgID = msgid;
                content.Subject = msg.Title;
                content.Content = msg.Content;
                content.CreateDate = msg.StartTime;
                content.PlayerID = 0;
                content.Command = string.Empty;
                
                action(true, content);
                break;
            }
        }
        else
        {
            WebService.Call(new WebQuery(this.mUrlWebService)
                .Add("action", "get_message_content")
                .Add("sessionkey", this.mSessionKey)
                .Add("msgid", msgid)
                .Add("direction", direction),
                (int code, org.vxwo.csharp.json.JsonValue obj, object context) =>
                {
                    // Unlike the notification path, this callback always fires; a failed request
                    // gives false with null content.
                    WSRMessageContent content = null;
                    
                    bool result = (code == 0);
                    if (result)
                    {
                        content = JsonWriter.Write<WSRMessageContent>(obj);
                    }

                    action(result, content);
                }
            );
        }
    }

    /// <summary>
    /// 更新库存数据,注意：需要自行确保Item列表已取得
    /// </summary>
    /// <param name="itemID"></param>
    /// <param name="quantity"></param>
    private void UpdateInventoryData(int itemID, int quantity)
    {
        if (this.mInventorys == null)
        {
            return;
        }

        // An existing entry just takes the new quantity. This includes 0, which leaves the entry
        // in the list.
        var inventory = this.mInventorys.Find(o => o.ItemID == itemID);
        if (inventory != null)
        {
            inventory.Quantity = quantity;
        }
        else
        {
            // A new entry needs the catalog's metadata, so an ID that is not in mItems is ignored
            // without any message.
            var item = this.mItems.Find(o => o.ItemID == itemID);
            if (item != null)
            {
                inventory = new WSRInventory();
                inventory.ItemID = itemID;
                inventory.Quantity = quantity;
                inventory.ItemKey = item.ItemKey;
                inventory.Bundle = item.Bundle;
                inventory.Category = item.Category;
                inventory.SubCategory = item.SubCategory;
                inventory.OrderNum = item.OrderNum;
                inventory.EffectID = item.EffectID;

                this.mInventorys.Add(inventory);
            }
        }
    }
    /// <summary>
    /// 更新库存数据
    /// </summary>
    /// <param name="itemID"></param>
    /// <param name="quantity"></param>
    public void UpdateInventory(int itemID, int quantity)
    {
        // Makes the same update and then refreshes the player UI. BuyMarketItem calls
        // UpdateInventoryData directly and refreshes windows itself.
        this.UpdateInventoryData(itemID, quantity);
        GameData.GameLogic.updatePlayerUI();
    }

    public void UsedGlobalItem(int itemID)
    {
        // Only items already in the inventory can be used, so the ID is looked up there and not in
        // the catalog.
        var inventory = this.mInventorys.Find(o => o.ItemID == itemID);
        if (inventory == null)
        {
            Debug.LogWarning("UsedItem: Not found Item = " + itemID);
            return;
        }

        // A non-zero Bundle marks a pack. The server unpacks it and returns the whole new
        // inventory rather than a single change.
        if (inventory.Bundle != 0)
        {
            WebService.Call(new WebQuery(this.mUrlWebService)
                .Add("action", "unpack_item")
                .Add("sessionkey", this.mSessionKey)
                .Add("itemid", itemID),
                (int code, org.vxwo.csharp.json.JsonValue obj, object context) =>
                {
                    if (code != 0)
                    {
                        return;
                    }
                    
                    // The list is cleared before parsing. A response with an empty inventory
                    // string therefore leaves the player with an empty list and skips the market
                    // refresh below.
                    this.mInventorys.Clear();
                    
                    var res = JsonWriter.Write<WSRUnpackItem>(obj);
                    if (!string.IsNullOrEmpty(res.inventorys))
                    {
                        var inventorys = JsonTool.Deserialize<WSRInventorys>(res.inventorys);
                        if (inventorys.Items != null)
                        {
                            foreach (var ji in inventorys.Items)
                            {
                                // Each server pair is matched against the catalog; pairs whose ID
                                // has no catalog entry are dropped.
                                for (int i = 0; i < this.mItems.Count; i++)
                                {
                                    var item = this.mItems[i];
                                    
                                    if (ji.i == this.mItems[i].ItemID)
                                    {
                                        this.mInventorys.Add(new WSRInventory()
                                                {
                                                Bundle = item.Bundle,
                                                Category = item.Category,
                                                EffectID = item.EffectID,
                                                ItemID = item.ItemID,
                                                ItemKey = item.ItemKey,
                                                OrderNum = item.OrderNum,
                                                Quantity = ji.n,
                                                SubCategory = item.SubCategory,
                                        });
                                    }
                                }
                            }
                        }
                        
                        // Reloads catalog and inventory from the server and redraws the item shop
                        // if it is visible.
                        this.GetMarketList();
                    }
                }
            );
            
        }
        else
        {
            // A non-bundle item must have a known effect that is not targeted. Targeted effects
            // are rejected here with a warning. The use itself is handed to the current
            // territory's session.
            var ef = GameData.Instance.GetItemEffect(inventory.EffectID);
            if (ef == null)
            {
                Debug.LogWarning("UsedItem: Not found Effect = " + inventory.EffectID);
                return;
            }

            if (ef.IsTargeted())
            {
                Debug.LogWarning("UsedItem: Not global Effect = " + inventory.EffectID);
                return;
            }

            GameData.GameLogic.CurrentTerritory.Session.UseItemForTerritory(itemID);
        }
    }

    /// <summary>
    /// 从商店购买物品
    /// </summary>
    /// <param name="itemID"></param>
    /// <param name="item"></param>
    public void BuyMarketItem(int itemID, UIToolItem item)
    {
        // The price check is local, against the cached balance. The server is contacted only when
        // that balance covers the price.
        if (this.mMoney < item.Data.Price)
        {
            // If the crown mall is disabled, popups are closed and a message box is shown whose
            // callback leaves dialog mode. Otherwise the payment window is reused or created and
            // opened as a child window.
            if (AOCSettings.Singleton.DisableCrownMall)
            {
                GameState.Instance.CloseAllPopupWindow();
                UI_MessageBox.ShowWindow(500, "Not enough money!", () =>
                {
                    GameState.Instance.mUIHideController.SetDialogMode(false);
                });
            }
            else
            {
                var accountsWindow = UIWindowManager.Singleton.GetUIWindow<UI_Payment>();
                if (accountsWindow == null)
                {
                    accountsWindow = UIWindowManager.Singleton.CreateWindow<UI_Payment>();
                }
                
                accountsWindow.ShowAsChildWindow();
                
                // Places the payment window at z = -220: as the tween's target when it has an
                // AocTweenPosition, or directly on its transform otherwise.
                AocTweenPosition pos = accountsWindow.mUIObject.GetComponent<AocTweenPosition>();
                if (pos != null)
                {
                    pos.to = new Vector3(0, 0, -220);
                }
                else
                {
                    UI_Extensions.LocalPositionZ(accountsWindow.mUIObject.transform, -220);
                }
            }
            
            return;
        }

        // The shop item is passed as the call context and read back in the callback so that its
        // entry can be updated.
        WebService.Call(new WebQuery(this.mUrlWebService)
            .Add("action", "buy_item_use_money")
            .Add("sessionkey", this.mSessionKey)
            .Add("itemid", itemID),
            (int code, org.vxwo.csharp.json.JsonValue obj, object context) =>
            {
                WSRMarketBuyResult res = null;
                
                bool result = (code == 0);
                if (result)
                {
                    res = JsonWriter.Write<WSRMarketBuyResult>(obj);
                }
                else
                {
                    return;
                }

                // Balance and inventory quantity come from the server's result, and CanBuy equal
                // to 1 becomes true for the shop item. If the context is not a UIToolItem, the
                // tracking call below is skipped too.
                this.mMoney = res.Money;
                this.UpdateInventoryData(itemID, res.Quantity);
                UIWindowManager.Singleton.UpdateUIData();
                var itemShop = context as UIToolItem;
                if (itemShop == null)
                {
                    return;
                }
                itemShop.UpdateData(res.Quantity, res.CanBuy == 1);
                // The item name comes from the captured argument, which is the same object passed
                // as the context.
                SWavesUnity.Instance.TrackInGameItemPurchase(item.ItemName, new Dictionary<string, string>());
            }, item
        );

    }

    /// <summary>
    /// 取得商店数据
    /// </summary>
    public void GetMarketList()
    {
        // Sends the stored itemn and the session key; the response may carry an empty item list.
        WebService.Call(new WebQuery(this.mUrlWebService)
            .Add("action", "get_market_list")
            .Add("itemn", this.mItemn)
            .Add("sessionkey", this.mSessionKey),
            (int code, org.vxwo.csharp.json.JsonValue obj, object context) =>
            {
                WSRMarketList res = null;

                bool result = (code == 0);
                if (result)
                {
                    res = JsonWriter.Write<WSRMarketList>(obj);
                }
                else
                {
                    return;
                }
                
                // An empty item list keeps the previous catalog, and the inventory below is
                // rebuilt against whichever catalog is current. itemn is taken from the response
                // in both cases.
                if (res.items.Count > 0)
                {
                    this.mItems = res.items;
                }
                this.mItemn = res.itemn;

                // Cleared before rebuilding. The nested loop adds one entry per server pair whose
                // ID matches a catalog item. For example, pairs (5, 3) and (9, 1) with only item 5
                // in the catalog leave one entry with quantity 3.
                this.mInventorys.Clear();
                if (!string.IsNullOrEmpty(res.inventorys))
                {
                    var inventorys = JsonTool.Deserialize<WSRInventorys>(res.inventorys);
                    if (inventorys.Items != null)
                    {
                        foreach (var ji in inventorys.Items)
                        {
                            foreach (var item in this.mItems)
                            {
                                if (item.ItemID == ji.i)
                                {
                                    this.mInventorys.Add(new WSRInventory()
                                        {
                                        Bundle = item.Bundle,
                                        Category = item.Category,
                                        EffectID = item.EffectID,
                                        ItemID = item.ItemID,
                                        ItemKey = item.ItemKey,
                                        OrderNum = item.OrderNum,
                                        Quantity = ji.n,
                                        SubCategory = item.SubCategory,
                                    });
                                }
                            }
                        }
                    }
                }
                // Only a visible item shop is redrawn; a hidden or absent shop is left alone.
                UI_ItemShop itemShop = UIWindowManager.Singleton.GetUIWindow<UI_ItemShop>();
                if(itemShop==null)
                {
                    return;
                }
                if (itemShop.IsVisible)
                {
                    itemShop.UpdateUIData();
                }

            }
        );
    }

    public int HaveItemCount(int itemID)
    {
        // Returns the owned quantity, or 0 when the item has no inventory entry.
        var inventory = this.mInventorys.Find((WSRInventory t) =>
                {
                    return (t.ItemID == itemID);
                });

        if (inventory == null)
        {
            return 0;
        }

        return inventory.Quantity;
    }

    /// <summary>
    /// 取得指定类型物品目录
    /// </summary>
    /// <param name="category"></param>
    public List<UI_ItemShop.ItemData> GetItems(int category)
    {
        // With targeted set to false, IsCanUsed marks bundles and items whose effect is not
        // targeted.
        return this.GetItems(category, false);
    }

    /// <summary>
    /// 取得指定类型物品目录
    /// </summary>
    /// <param name="category"></param>
    public List<UI_ItemShop.ItemData> GetTargetItems(int category)
    {
        // With targeted set to true, IsCanUsed marks bundles and items whose effect is targeted.
        return this.GetItems(category, true);
    }

    /// <summary>
    /// Merges catalog and inventory into one shop list. Catalog entries carry price and limits with
    /// an OwnerCount of 0, and inventory entries carry the owned count. For IDs in both, the
    /// catalog entry takes the inventory's OwnerCount and IsCanUsed; IDs found only in the
    /// inventory are appended.
    /// </summary>
    private List<UI_ItemShop.ItemData> AllItems(bool targeted)
    {
        // 转换数据类型到商店使用
        var items = new List<UI_ItemShop.ItemData>();
        if (this.mItems != null)
        {
            // IsCanUsed is true for bundles. For other items the effect must exist and match the
            // requested mode, targeted or not. An item with no effect gets EffectType Ignore.
            items = this.mItems.ConvertAll(i =>
                {
                    var ef = GameData.Instance.GetItemEffect(i.EffectID);
                    return new UI_ItemShop.ItemData()
                        {
                        ItemID = i.ItemID,
                        Key = i.ItemKey,
                        LimitCount = i.AvailQuantity,
                        LimitDate = i.AvailTime,
                        OwnerCount = 0,
                        Price = i.PriceCrown,
                        Category = i.Category,
                        GroupNumber = i.GroupNum,
                        SubCategory = i.SubCategory,
                        Specials = i.Sales,
                        EffectType = ef == null ? ItemEffectType.Ignore : ef.Type,
                        IsCanUsed = i.Bundle != 0 || (ef != null && (targeted ? ef.IsTargeted() : !ef.IsTargeted()))
                        };
                });
        }

        var inventories = new List<UI_ItemShop.ItemData>();
        if (this.mInventorys != null)
        {
            // Inventory entries have no price or limits, and their Specials is set to 10.
            inventories = this.mInventorys.ConvertAll(i =>
                {
                    var ef = GameData.Instance.GetItemEffect(i.EffectID);
                    return new UI_ItemShop.ItemData()
                        {
                        ItemID = i.ItemID,
                        Key = i.ItemKey,
                        LimitCount = 0,
                        LimitDate = DateTime.MinValue,
                        OwnerCount = i.Quantity,
                        Category = i.Category,
                        SubCategory = i.SubCategory,
                        Specials = 10,
                        EffectType = ef == null ? ItemEffectType.Ignore : ef.Type,
                        IsCanUsed = i.Bundle != 0 || (ef != null && (targeted ? ef.IsTargeted() : !ef.IsTargeted()))
                        };
                });
        }

        // 合并结果
        foreach (var item in inventories)
        {
            // For example, catalog ID 5 at price 100 and inventory ID 5 with quantity 3 give one
            // entry priced 100 with OwnerCount 3. An owned ID 9 that is not in the catalog is
            // added with no price set.
            var itemShop = items.Find(i => item.ItemID == i.ItemID);
            if (itemShop != null)
            {
                itemShop.IsCanUsed = item.IsCanUsed;
                itemShop.OwnerCount = item.OwnerCount;
            }
            else
            {
                items.Add(item);
            }
        }
        
        return items;
    }

    private List<UI_ItemShop.ItemData> GetItems(int category, bool targeted)
    {
        // The category filter runs after the merge, so owned items outside the catalog are
        // included when their category matches.
        var items = this.AllItems(targeted);
        return items.FindAll(i => i.Category == category);
    }

    /// <summary>
    /// 发送私信
    /// </summary>
    /// <param name="playerID"></param>
    /// <param name="subject"></param>
    /// <param name="content"></param>
    public void ComposeMessage(int playerID, string subject, string content)
    {
        // On success the compose form is hidden. A failed send leaves it open and reports nothing.
        WebService.Call(new WebQuery(this.mUrlWebService)
                .Add("action", "send_message")
                .Add("sessionkey", this.mSessionKey)
                .Add("playerid", playerID)
                .Add("subject", subject)
                .Add("content", content),
                (int code, JsonValue obj, object context) =>
                {
                    if (code == 0)
                    {
                        UIWindowManager.Singleton.TryToHideWindow<UI_MessageComposeForm>();
                    }
                }
        );
        
    }

    /// <summary>
    /// WEB验证用户信息成功
    /// </summary>
    /// <param name="code"></param>
    /// <param name="obj"></param>
    /// <param name="context"></param>
    private void OnAuthResult(int code, JsonValue obj, object context)
    {
        // Looked up before the result is handled so that the window can be hidden after a
        // successful login.
        UI_Login loginWindow = UIWindowManager.Singleton.GetUIWindow<UI_Login>();
        if (code == 0)
        {
            GameData.Loading.StartLoad("Please be patient while loading...");
            // 验证成功，保存玩家信息
            var res = JsonWriter.Write<WSRPlayer>(obj);

            // Identity, money, itemn and catalog are copied first, because the inventory loop
            // below matches against mItems. The session key, player ID and name are also copied
            // into GameData's user object.
            this.mUserID = res.playerid;
            this.mUserName = res.username;
            this.mUserImage = UserImageId2Str(res.userimage);
            this.mUserPrestige = res.userprestige.ToString();
            this.mUserRank = res.userrank.ToString();
            this.mMoney = res.money;
            this.mItemn = res.itemn;
            this.mItems = res.items;

            this.mSessionKey = res.sessionkey;
            GameData.GameLogic.mUser.mPlayer = res.playerid;
            GameData.GameLogic.mUser.mUserName = res.username;
            GameData.GameLogic.mUser.mSessionKey = res.sessionkey;

            // 处理库存
            if (!string.IsNullOrEmpty(res.inventory))
            {
                var inventorys = JsonTool.Deserialize<WSRInventorys>(res.inventory);
                if (inventorys.Items != null)
                {
                    // Adds each inventory pair to the existing mInventorys, copying the matched
                    // catalog entry's metadata as GetMarketList does.
                    for (int i = 0; i < inventorys.Items.Count; i++)
                    {
                        var ji = inventorys.Items[i];
                        for (int j = 0; j < mItems.Count; j++)
                        {
                            var item = mItems[j];
                            if (ji.i == mItems[j].ItemID)
                            {
                                this.mInventorys.Add(new WSRInventory()         
                                                     {
                                        Bundle = item.Bundle,
                                        Category = item.Category,
                                        EffectID = item.EffectID,
                                        ItemID = item.ItemID,
                                        ItemKey = item.ItemKey,
                                        OrderNum = item.OrderNum,
                                        Quantity = ji.n,
                                        SubCategory = item.SubCategory,
                                });
                            }
                        }
                    }
                }
            }

            // 进入指定城池
            this.mEmbassyCode = res.embassy;
            // Territories from the response are loaded before EnterTerritory is called with 3.
            // LoginState then receives the stored credentials as a success, and the login window
            // is hidden if it is open.
            GameData.GameLogic.mUser.LoadTerritory(res.territorys);
            GameData.GameLogic.mUser.EnterTerritory(3);

            LoginState.Instance.OnLoginSuccess(this.mAccount, this.mPassword);
            if (loginWindow != null)
            {
                loginWindow.HideWindow();
            }
        }
        else
        {
            // Any non-zero code is passed on unchanged as a login failure.
            LoginState.Instance.OnLoginFailed(code);
        }
    }

    /// <summary>
    /// 注册
    /// </summary>
    /// <param name="data"></param>
    public void Register(SignUpAccountData data)
    {
        // The credentials are kept so that OnRegisterResult can authenticate with them right after
        // the account is created.
        this.mAccount = data.email;
        this.mPassword = data.password;

        WebService.Call(new WebQuery(this.mUrlWebService)
                .Add("action", "user_reg")
                .Add("email", data.email)
                .Add("name", data.account)
                .Add("password", data.password)
                .Add("from", AOCSettings.Singleton.GetDeviceName())
                .Add("yzcode", data.code)
                .Add("codeuuid", data.codeuuid),
                this.OnRegisterResult);
    }

    /// <summary>
    /// WEB验证用户信息返回
    /// </summary>
    /// <param name="code"></param>
    /// <param name="obj"></param>
    /// <param name="context"></param>
    private void OnRegisterResult(int code, JsonValue obj, object context)
    {
        // A success code alone is not enough; the response must also contain a sessionkey member
        // before Auth runs. LoginState receives the code and the loading screen ends in every
        // case.
        if (code == 0 && obj.IsMember("sessionkey"))
        {
            this.mSessionKey = obj["sessionkey"].AsString();

            // 注册成功后直接顺便验证一下账号(连续的调用两个函数，前提是必须要传递session")
            this.Auth(this.mAccount, this.mPassword);
        }
        LoginState.Instance.OnRegisterResult(code);
        GameData.Loading.EndLoad();
    }

    /// <summary>
    /// 重置邮箱密码
    /// </summary>
    /// <param name="mail"></param>
    /// <param name="code"></param>
    /// <param name="codeuuid"></param>
    public void ResetPassword(string mail, string code, string codeuuid)
    {
        WebService.Call(new WebQuery(this.mUrlWebService)
                .Add("action", "user_resetpass")
                .Add("email", mail)
                .Add("yzcode", code)
                .Add("codeuuid", codeuuid),
                this.OnResetPasswordResult);
    }

    /// <summary>
    /// 密码重置返回
    /// </summary>
    /// <param name="code"></param>
    /// <param name="obj"></param>
    /// <param name="context"></param>
    private void OnResetPasswordResult(int code, JsonValue obj, object context)
    {
        // Forwards only the result code; the response body is not read.
        LoginState.Instance.OnResetPasswordResult(code);
    }

    /// <summary>
    /// WEB登陆
    /// </summary>
    public void Login()
    {
        // Logs in with the stored session key only; OnLoginResult applies the result.
        WebService.Call(new WebQuery(this.mUrlWebService)
                .Add("action", "user_login")
                .Add("sessionkey", this.mSessionKey),
                this.OnLoginResult);
    }

    /// <summary>
    /// WEB验证用户信息返回
    /// </summary>
    /// <param name="code"></param>
    /// <param name="obj"></param>
    /// <param name="context"></param>
    private void OnLoginResult(int code, JsonValue obj, object context)
    {
        // Applies the same player, catalog and inventory data as OnAuthResult, but does not report
        // a success to LoginState or hide the login window.
        if (code == 0)
        {
            GameData.Loading.StartLoad("Please be patient while loading...");
            // 验证成功，保存玩家信息
            var res = JsonWriter.Write<WSRPlayer>(obj);

            this.mUserID = res.playerid;
            this.mUserName = res.username;
            this.mUserImage = UserImageId2Str(res.userimage);
            this.mUserPrestige = res.userprestige.ToString();
            this.mUserRank = res.userrank.ToString();
            this.mMoney = res.money;
            this.mItemn = res.itemn;
            this.mItems = res.items;

            this.mSessionKey = res.sessionkey;
            GameData.GameLogic.mUser.mPlayer = res.playerid;
            GameData.GameLogic.mUser.mUserName = res.username;
            GameData.GameLogic.mUser.mSessionKey = res.sessionkey;

            // 处理库存
            if (!string.IsNullOrEmpty(res.inventory))
            {
                var inventorys = JsonTool.Deserialize<WSRInventorys>(res.inventory);
                if (inventorys.Items != null)
                {
                    for (int i = 0; i < inventorys.Items.Count; i++)
                    {
                        var ji = inventorys.Items[i];
                        for (int j = 0; j < mItems.Count; j++)
                        {
                            var item = mItems[j];
                            if (ji.i == mItems[j].ItemID)
                            {
                                this.mInventorys.Add(new WSRInventory()        
                                                     {
                                        Bundle = item.Bundle,
                                        Category = item.Category,
                                        EffectID = item.EffectID,
                                        ItemID = item.ItemID,
                                        ItemKey = item.ItemKey,
                                        OrderNum = item.OrderNum,
                                        Quantity = ji.n,
                                        SubCategory = item.SubCategory,
                                });
                            }
                        }
                    }
                }
            }

            // 进入指定城池
            this.mEmbassyCode = res.embassy;
            GameData.GameLogic.mUser.LoadTerritory(res.territorys);
            GameData.GameLogic.mUser.EnterTerritory(3);
        }
        else
        {
            LoginState.Instance.OnLoginFailed(code);
        }
    }

    public void QueryTerritoryList()
    {
        // Lists the signed-in player's own territories.
        this.QueryTerritoryList(this.mUserID);
    }

    public void QueryTerritoryList(int player)
    {
        WebService.Call(new WebQuery(this.mUrlWebService)
                .Add("action", "get_territory_list")
                .Add("sessionkey", this.mSessionKey)
                .Add("playerid", player),
                this.OnTerritoryList);
    }

    /// <summary>
    /// 城池列表返回
    /// </summary>
    /// <param name="code"></param>
    /// <param name="obj"></param>
    /// <param name="context"></param>
    private void OnTerritoryList(int code, JsonValue obj, object context)
    {
        // On failure the currently loaded territories stay as they are.
        if (code != 0)
        {
            return;
        }
        
        var res = JsonWriter.Write<WSRTerritoryList>(obj);
        GameData.GameLogic.mUser.LoadTerritory(res.territorys);
    }

    /// <summary>
    /// 取得可加入的战役列表
    /// </summary>
    public void QueryOpenCampaignList()
    {
        // Sends the same action as QueryTerritoryList with player ID 0, and the result is handled
        // as the list of campaigns open to join.
        WebService.Call(new WebQuery(this.mUrlWebService)
                .Add("action", "get_territory_list")
                .Add("sessionkey", this.mSessionKey)
                .Add("playerid", 0),
                this.OnOpenCampaignList);
    }

    public void AcceptInvateToCampaign(System.Action action)
    {
        WebService.Call(new WebQuery(this.mUrlWebService)
            .Add("action", "get_territory_list")
            .Add("sessionkey", this.mSessionKey)
            .Add("playerid", 0),
            (code, json, context) =>
            {
                // The caller's action runs after the list is processed. It also runs when the
                // request failed, because OnOpenCampaignList just returns on a failure code.
                this.OnOpenCampaignList(code, json, context);
                action();
            });
    }

    /// <summary>
    /// 战役列表返回
    /// </summary>
    /// <param name="code"></param>
    /// <param name="obj"></param>
    /// <param name="context"></param>
    private void OnOpenCampaignList(int code, JsonValue obj, object context)
    {
        if (code != 0)
        {
            return;
        }
        
        // A new list is built for each response and replaces GameData's campaign list at the end,
        // so campaigns absent from the response disappear.
        var campaignList = new List<Data_Distribute_TerritoryAndServer>();
        var res = JsonWriter.Write<WSRTerritoryList>(obj);
        foreach (var t in res.territorys)
        {
            if (t == null)
            {
                continue;
            }

            // Entries are keyed by ID. The first occurrence creates the entry, and later
            // duplicates overwrite its name, address, counts and timestamps.
            var cam = campaignList.Find(x => (x.ID == t.id));
            if (cam == null)
            {
                // IsFull is true only when isfull equals 2.
                var tt = new Data_Distribute_TerritoryAndServer()
                    {
                    ID = t.id,
                    Name = t.name,
                    Type = DistributeType.Campaign,
                    Status = t.status,
                    IP = t.netaddr,
                    Port = t.netport,
                    Joins = t.joins,
                    Limit = t.limit,
                    Active = t.active,
                    IsFull = (t.isfull == 2),
                    Start = t.start,
                    };

                // ServerName is the address and the port joined by a colon.
                tt.ServerName = tt.IP + ":" + tt.Port;

                campaignList.Add(tt);
            }
            else
            {
                cam.ID = t.id;
                cam.Name = t.name;
                cam.Type = DistributeType.Campaign;
                cam.Status = cam.Status;
                cam.IP = t.netaddr;
                cam.Port = t.netport;
                cam.Joins = t.joins;
                cam.Limit = t.limit;
                cam.Active = t.active;
                cam.Start = t.start;
                cam.ServerName = cam.IP + ":" + cam.Port;
            }
        }
        GameData.Instance.mCampaignList = campaignList;

        GameData.GameLogic.updatePlayerUI();
    }

    public void JoinTerritory(int territory, System.Action<Territory> action)
    {
        //加入战役列表界面中的第一个btn
        WebService.Call(new WebQuery(this.mUrlWebService)
            .Add("action", "join_territory")
            .Add("sessionkey", this.mSessionKey)
            .Add("territoryid", territory), (int code, JsonValue obj, object context) =>
            {
                // A failed join reports null to the caller and changes no local state.
                if (code != 0)
                {
                    action(null);
                    return;
                }

                // 进入战役
                var t = GameData.GameLogic.getBrowseSession(territory);
                // 先进入本地数据库
                if (t.Session == null)
                {
                    // 从战役列表取得对象
                    Data_Distribute_TerritoryAndServer taas = null;
                    // The server details come from mCampaignList, so QueryOpenCampaignList must
                    // have filled it. If the ID is not found there, no session starts, but the
                    // caller still receives the territory.
                    foreach (var ttas in GameData.Instance.mCampaignList)
                    {
                        if (ttas.ID == territory)
                        {
                            taas = ttas;
                            break;
                        }
                    }
                    if (taas != null)
                    {
                        // 确保玩家列表中有该城池
                        GameData.GameLogic.mUser.AddPlayerTerritoryNode(taas);
                        // The open list's entry predates the join: the player's own list counts it.
                        QueryTerritoryList();
                
                        // 道路数据，开始初始化游戏窗口
                        t.Session = new BrowseSession(GameData.Instance, t);
                        // Opens the browse session on the campaign's address and port.
                        t.Session.Start(taas.IP, taas.Port, GameData.GameLogic);
                    }
                    else
                    {
                        Debug.Log("Error: no Data_Distribute_TerritoryAndServer." + territory);
                    }
                }

                // 更新玩家城池信息
                GameData.GameLogic.updatePlayerUI();
                action(t);
            }
        );
    }

    public void QuitTerritory(int territory)
    {
        // Only local state changes; no request is sent.
        GameData.GameLogic.RemoveTerritoryByID(territory);
        GameData.GameLogic.updatePlayerUI();
    }

    private void UserModifyCallback(int code, JsonValue obj, object context)
    {
        // The context is the caller's Action<bool>, passed in by ModifyUserName and
        // ModifyUserImage.
        var action = (System.Action<bool>)context;
        
        if (code == 0)
        {
            var res = JsonWriter.Write<WSRUserModify>(obj);
            // A positive itemid in the response carries an item quantity. UpdateInventory applies
            // it to the inventory and also refreshes the player UI.
            if (res.itemid > 0)
            {
                this.UpdateInventory(res.itemid, res.quantity);
            }
        }
        
        action(code == 0);
    }

    public void ModifyUserName(string userName, System.Action<bool> action)
    {
        // Type 0 changes the name; ModifyUserImage sends type 1 to change the avatar ID.
        WebService.Call(new WebQuery(this.mUrlWebService)
            .Add("action", "user_modify")
            .Add("sessionkey", this.mSessionKey)
            .Add("type", 0)
            .Add("username", userName), this.UserModifyCallback, action);
    }

    public void ModifyUserImage(int id, System.Action<bool> action)
    {
        WebService.Call(new WebQuery(this.mUrlWebService)
            .Add("action", "user_modify")
            .Add("sessionkey", this.mSessionKey)
            .Add("type", 1)
            .Add("userimage", id), this.UserModifyCallback, action);
    }

    public void GetUserSample(List<int> playerID)
    {
        // Fetches uncached players without a callback.
        this.GetUserSample(playerID, null);
    }

    public void QueryUserInfo(List<int> players, System.Action<List<Data_PlayerSimple>> action)
    { 
        // 对协议进行优化
        var result = new List<Data_PlayerSimple>();
        // Null or empty input is answered at once with an empty list.
        if (players == null || players.Count == 0)
        {
            if (action != null)
                action(result);
        }
        else
        {
            var queryPlayers = new List<int>();
            foreach (int playerID in players)
            {
                
                // ID 0 is skipped. Cached IDs are answered from SimplePlayerList, with null cache
                // entries dropped, and the other IDs are queued for the server.
                if (playerID == 0)
                    continue;
                
                // 已缓存
                if (GameData.GameLogic.mUser.SimplePlayerList.ContainsKey(playerID))
                {
                    var d = GameData.GameLogic.mUser.SimplePlayerList[playerID];
                    if (d == null)
                        continue;

                    result.Add(new Data_PlayerSimple()
                    {
                        PlayerID = d.playerID,
                        PlayerName = d.name
                    });
                }
                // 未缓存
                else
                {
                    // 请求数据
                    queryPlayers.Add(playerID);
                }
            }
        
            if (queryPlayers.Count > 0)
            {
                // Joins the queued IDs with commas, so 4 and 8 give "4,8".
                StringBuilder sbPlayerIDs = new StringBuilder();
                bool isFirst = true;
                foreach (int playerID in queryPlayers)
                {
                    if (!isFirst)
                        sbPlayerIDs.Append(",");
                    else
                        isFirst = false;
                    sbPlayerIDs.Append(playerID);
                }
                if (sbPlayerIDs.ToString() == string.Empty)
                    return;
                WebService.Call(new WebQuery(this.mUrlWebService)
                    .Add("action", "get_user_simple")
                    .Add("sessionkey", this.mSessionKey)
                    .Add("playerids", sbPlayerIDs),
                    (int code, JsonValue obj, object context) =>
                {
                    // The partly filled list and the callback travel as the call context. Results
                    // are cached and appended, and the callback runs even after a failed request,
                    // in which case the list holds only the cached players.
                    var data = context as QuerySimplyPlayerRequestData;
                    if (data == null)
                        return;
                    
                    if (code == 0)
                    {
                        var res = JsonWriter.Write<WSRPlayerSampleList>(obj);
                        if (res.players != null && res.players.Length > 0)
                        {
                            // 缓存数据
                            foreach (Network.WSRPlayerSampleList.PlayerItem player in res.players)
                            {
                                GameData.GameLogic.mUser.AddSimplePlayerList(player);
                                data.Players.Add(new Data_PlayerSimple()
                                                 {
                                     PlayerName = player.name,
                                     PlayerID = player.playerID
                                });
                            }
                        }
                    }
                    
                    // 回调
                    data.Action(data.Players);
                }, new QuerySimplyPlayerRequestData()
                {
                    Action = action,
                    Players = result
                }
                );
            }
            else
            {
                // Every requested ID was zero or already cached, so the callback runs at once with
                // the cached players.
                if (action != null)
                    action(result);
            }
        }
    }

    /// <summary>
    /// 取得玩家的省略信息
    /// </summary>
    /// <param name="playerIDs"></param>
    /// <param name="action"></param>
    public void GetUserSample(List<int> playerIDs, System.Action<WSRPlayerSampleList.PlayerItem[] > action)
    { 
        // 对协议进行优化
        if(playerIDs.Count < 1)
            return;

        // IDs of zero or below and IDs already cached are filtered out. If nothing remains, no
        // request is made and the callback is never called. For example, IDs 0, 12 and 15 with 12
        // cached request only "15".
        List<int> requestData = new List<int>();
        foreach (int playerID in playerIDs)
        {
            if (playerID <= 0)
                continue;
            if (!GameData.GameLogic.mUser.SimplePlayerList.ContainsKey(playerID))
                requestData.Add(playerID);
        }
        if (requestData.Count < 1)
            return;
        string strIDs=string.Empty;
        foreach (int id in requestData)
            strIDs += id + ",";
        // The trailing comma is trimmed, so "15," becomes "15".
        strIDs = strIDs.TrimEnd(',');

        if (requestData.Count == 0)
            return;
        WebService.Call(new WebQuery(this.mUrlWebService)
            .Add("action", "get_user_simple")
            .Add("sessionkey", this.mSessionKey)
            .Add("playerids", strIDs),
            (int code, JsonValue obj, object context) =>
        {
            if (code != 0)
            {
                return;
            }

            var res = JsonWriter.Write<WSRPlayerSampleList>(obj);
            if (res.players == null || res.players.Length == 0)
            {
                return;
            }

            // 处理数据
            foreach (WSRPlayerSampleList.PlayerItem player in res.players)
            {
                GameData.GameLogic.mUser.AddSimplePlayerList(player);
            }
            // The callback receives only the fetched players, after they are cached; windows and
            // buildings are refreshed after it.
            if (action != null)
                action(res.players);
            UIWindowManager.Singleton.UpdateUIData();
            if (NewBuildingMgr.Mgr != null)
            {
                NewBuildingMgr.Mgr.OnBuildingUpdate();
            }
        }
        );

    }

    /// <summary>
    /// 刷新指定用户的数据
    /// </summary>
    /// <param name="playerIDs"></param>
    public void RefreshUserSample(List<int> playerIDs)
    { 
        // 对协议进行优化
        if(playerIDs.Count < 1)
            return;

        // Unlike GetUserSample, this ignores the cache and fetches every listed player again; the
        // list must not be empty.
        string strIDs=string.Empty;
        foreach (int id in playerIDs)
            strIDs += id + ",";
        strIDs = strIDs.TrimEnd(',');

        WebService.Call(new WebQuery(this.mUrlWebService)
            .Add("action", "get_user_simple")
            .Add("sessionkey", this.mSessionKey)
            .Add("playerids", strIDs),
            (int code, JsonValue obj, object context) =>
        {
            if (code != 0)
            {
                return;
            }

            var res = JsonWriter.Write<WSRPlayerSampleList>(obj);
            if (res.players == null || res.players.Length == 0)
            {
                return;
            }

            // 处理数据
            foreach (WSRPlayerSampleList.PlayerItem player in res.players)
            {
                GameData.GameLogic.mUser.AddSimplePlayerList(player);
                
                // 处理金币数量
                if (player.playerID == this.mUserID)
                {
                    // For the signed-in player the balance is also taken from the response,
                    // through the GameLogic user's session.
                    GameData.GameLogic.mUser.mSession.mMoney = player.money;
                }
            }
            UIWindowManager.Singleton.UpdateUIData();
            if (NewBuildingMgr.Mgr != null)
            {
                NewBuildingMgr.Mgr.OnBuildingUpdate();
            }
        }
        );
    }

    /// <summary>
    /// 取得排行榜数据
    /// </summary>
    /// <param name="_Page"></param>
    /// <param name="_PageSize"></param>
    /// <param name="_TimeType"></param>
    /// <param name="_PrestigeType"></param>
    /// <param name="_OrderType"></param>
    /// <param name="action"></param>
    public void GetPlayerPrestige(int _Page, int _PageSize, Prestige.Time _TimeType,
            Prestige.Type _PrestigeType, Prestige.Order _OrderType,
            System.Action<WSRPrestigeList> action, System.Action success)
    {
        // The territory ID is 0 for model 1, the current territory's ID for model 2, and -1 for
        // any other model. The prestige type is sent as the lowercase enum name.
        int territoryType = -1;
        string prestigeType = string.Empty;
        prestigeType = Enum.GetName(typeof(Prestige.Type), _PrestigeType).ToLower();
        if (GameData.GameLogic.CurrentTerritory.TerritoryData.TerritoryModel == 1)
        {
            territoryType = 0;
        }
        else if (GameData.GameLogic.CurrentTerritory.TerritoryData.TerritoryModel == 2)
        {
            territoryType = GameData.GameLogic.CurrentTerritory.ID;
        }
        WebService.Call(new WebQuery(this.WebServiceUrl)
            .Add("action", "rank_prestige")
            .Add("sessionkey", this.mSessionKey)
            .Add("territoryid", territoryType)
            .Add("page", _Page)
            .Add("pagesize", _PageSize)
            .Add("timesort", (int)_TimeType)
            .Add("type", prestigeType)
            .Add("order", (int)_OrderType),
            (int code, org.vxwo.csharp.json.JsonValue obj, object context) =>
            {
                // action runs only on success, but success runs after every response, failed ones
                // included.
                if (code == 0)
                {
                    var res = JsonWriter.Write<WSRPrestigeList>(obj);
                    action(res);
                }
                success();
            }
        );
    }

    /// <summary>
    /// 搜索玩家声望
    /// </summary>
    /// <param name="_Name"></param>
    /// <param name="_PageSize"></param>
    /// <param name="_TimeType"></param>
    /// <param name="_PrestigeType"></param>
    /// <param name="_OrderType"></param>
    /// <param name="action"></param>
    public void SearchPlayerPrestige(string _Name, int _PageSize, Prestige.Time _TimeType, Prestige.Type _PrestigeType, Prestige.Order _OrderType, System.Action<WSRPrestigeList> action, System.Action success)
    {
        // Takes the same parameters as GetPlayerPrestige, except that a name search replaces the
        // page number.
        int territoryType = -1;
        string prestigeType = string.Empty;
        prestigeType = Enum.GetName(typeof(Prestige.Type), _PrestigeType).ToLower();
        if (GameData.GameLogic.CurrentTerritory.TerritoryData.TerritoryModel == 1)
        {
            territoryType = 0;
        }
        else if (GameData.GameLogic.CurrentTerritory.TerritoryData.TerritoryModel == 2)
        {
            territoryType = GameData.GameLogic.CurrentTerritory.ID;
        }
        WebService.Call(new WebQuery(this.WebServiceUrl)
            .Add("action", "search_prestige")
            .Add("sessionkey", this.mSessionKey)
            .Add("territoryid", territoryType)
            .Add("name", _Name)
            .Add("pagesize", _PageSize)
            .Add("timesort", (int)_TimeType)
            .Add("type", prestigeType)
            .Add("order", (int)_OrderType),
            (int code, org.vxwo.csharp.json.JsonValue obj, object context) =>
            {
                if (code == 0)
                {
                    var res = JsonWriter.Write<WSRPrestigeList>(obj);
                    action(res);
                }
                success();
            }
        );
    }

    private void OnFriendCampaignList(Network.WSRFriendItemList list)
    {
        // Adds each friend's home as a FriendHome entry keyed by territory ID. Entries already
        // present are left unchanged and none are removed. Active is set to the current UTC time.
        foreach (var r in list.players)
        {
            var item = r;
            var cam = GameData.Instance.mFriendCampaignList.Find(x => (x.ID == item.territoryID));
            if (cam == null)
            {
                var tt = new Data_Distribute_TerritoryAndServer()
                    {
                    ID = item.territoryID,
                    Name = item.name,
                    Type = DistributeType.FriendHome,
                    Status = 0,
                    IP = item.netaddr,
                    Port = item.netport,
                    Joins = 1,
                    Limit = 1,
                    IsFull = false,
                    Active = DateTime.UtcNow,
                };

                tt.ServerName = tt.IP + ":" + tt.Port;

                GameData.Instance.mFriendCampaignList.Add(tt);
            }
        }
    }

    /// <summary>
    /// 取得好友列表
    /// </summary>
    /// <param name="page"></param>
    private void getFriendList(int page, System.Action<WSRFriendItemList> action)
    { 
        WebService.Call(new WebQuery(this.mUrlWebService)
            .Add("action", "get_friend_list")
            .Add("sessionkey", this.mSessionKey)
            .Add("page", page),
            (int code, org.vxwo.csharp.json.JsonValue obj, object context) =>
        {
            if (code != 0)
            {
                return;
            }
            
            // Each page's friends are added to the friend campaign list before the caller sees the
            // page.
            var res = JsonWriter.Write<WSRFriendItemList>(obj);
            
            // 加入到战役列表

            this.OnFriendCampaignList(res);
            
            // A full page means more may follow, so the next page is requested. The action runs
            // once for each page received, and a failed page ends the chain without a callback.
            if (res.players.Count >= res.PageSize)
            {
                this.getFriendList(page + 1, action);
            }

            action(res);
        }
        );
    }

    /// <summary>
    /// 取得好友列表
    /// </summary>
    public void GetFriendList(System.Action<WSRFriendItemList> action)
    { 
        // Paging starts at page 0.
        this.getFriendList(0, action);
    }

    /// <summary>
    /// 取得好友申请列表
    /// </summary>
    /// <param name="page"></param>
    private void getFriendRequestList(int page, System.Action<WSRFriendRequestList> action)
    { 
        WebService.Call(new WebQuery(this.mUrlWebService)
            .Add("action", "get_friend_request_list")
            .Add("sessionkey", this.mSessionKey)
            .Add("page", page),
            (int code, org.vxwo.csharp.json.JsonValue obj, object context) =>
        {
            if (code != 0)
            {
                return;
            }

            var res = JsonWriter.Write<WSRFriendRequestList>(obj);

            // Uses the same paging rule as getFriendList, without adding anything to the campaign
            // lists.
            if (res.players.Count >= res.PageSize)
            {
                this.getFriendRequestList(page + 1, action);
            }

            action(res);
        }
        );
    }

    /// <summary>
    /// 取得好友申请列表
    /// </summary>
    public void GetFriendRequestList(System.Action<WSRFriendRequestList> action)
    { 
        this.getFriendRequestList(0, action);
    }

    /// <summary>
    /// 删除好友
    /// </summary>
    /// <param name="playerID"></param>
    public void RemoveFriend(int playerID, System.Action<bool> action)
    { 
        WebService.Call(new WebQuery(this.mUrlWebService)
            .Add("action", "remove_friend")
            .Add("sessionkey", this.mSessionKey)
            .Add("playerid", playerID),
            (int code, org.vxwo.csharp.json.JsonValue obj, object context) =>
        {
            // Passes on only whether the server accepted the removal.
            action(code == 0);
        }
        );
    }

    /// <summary>
    /// 查询玩家参与过的所有城池
    /// </summary>
    /// <param name="playerid"></param>
    /// <param name="completedAction"></param>
    public void GetConquestListByPlayerID(int playerid, System.Action<WSRJoinedConquestList> completedAction)
    {
        WebService.Call(new WebQuery(this.mUrlWebService)
            .Add("action", "get_joined_conquest_list")
            .Add("sessionkey", this.mSessionKey)
            .Add("otherid", playerid),
            (int code, org.vxwo.csharp.json.JsonValue obj, object context) =>
            {
                // The callback runs only on success.
                if (code == 0)
                {
                    var res = JsonWriter.Write<WSRJoinedConquestList>(obj);
                    completedAction(res);
                }
            }
        ); 
    }

    /// <summary>
    /// 进入好友城池
    /// </summary>
    /// <param name="territory"></param>
    public void EnterFriendTerritory(int territory)
    { 
        // 进入城池场景
        Territory t = GameData.GameLogic.getBrowseSession(territory);
        // 先进入本地数据库
        if (t.Session == null)
        {
            // An existing session is reused. Otherwise the friend's server details must already be
            // in mFriendCampaignList from GetFriendList; if they are not, only a log line is
            // written.
            Data_Distribute_TerritoryAndServer taas = null;
            foreach (var ttas in GameData.Instance.mFriendCampaignList)
            {
                if (ttas.ID == territory)
                {
                    taas = ttas;
                    break;
                }
            }

            if (taas != null)
            {
                t.Session = new BrowseSession(GameData.Instance, t);
                t.Session.Start(taas.IP, taas.Port, GameData.GameLogic);
            }
            else
            {
                Debug.Log("Error: no Data_Distribute_TerritoryAndServer." + territory);
            }
        }
    }

    /// <summary>
    /// 添加好友
    /// </summary>
    /// <param name="playerID"></param>
    /// <param name="message"></param>
    public void AddFriend(string playerID, string message = "")
    { 
        // playerID is sent as the string it was given; OnAddFriendResponse shows the outcome.
        WebService.Call(new WebQuery(this.mUrlWebService)
            .Add("action", "send_friend_request")
            .Add("sessionkey", this.mSessionKey)
            .Add("playerid", playerID)
            .Add("message", message),
            this.OnAddFriendResponse);
    }

    private void OnAddFriendResponse(int code, JsonValue obj, object context)
    {
        // Maps the result code to a localized text key. 0 means the request was sent, each of the
        // two listed codes has its own message, and any other code gets the repeated-request
        // message. The box is shown with the profile window when one exists.
        string str = string.Empty;
        if (code == 1000034)
        {
            str = GameData.Language["TEXTID_AddFriend_Error_Full"];
        }
        else if (code == 1000006)//添加失败，玩家ID找不到
        {
            str = GameData.Language["TEXTID_AddFriend_Error_FindNULL"];
        }
        else if (code == 0)//添加成功
        {
            str = GameData.Language["TEXTID_AddFriend_Success_BeSent"];
        }
        else//添加失败，好友已请求过
        {
            str = GameData.Language["TEXTID_AddFriend_Error_Again"];
        }
        
        UI_MessageBox.ShowWindow(400, str, null, true, UIWindowManager.Singleton.GetUIWindow<UI_Profile>());
    }

    public void GetUserState(System.Action<bool, int, int> action) // bool:succeeded, int:friends, int:messages
    {
        WebService.Call(new WebQuery(this.mUrlWebService)
            .Add("action", "get_user_state")
            .Add("sessionkey", this.SessionKey),
            (int code, org.vxwo.csharp.json.JsonValue obj, object context) =>
        {
            // On success the request and response counts are passed in that order; a failed
            // request passes 0 for both counts.
            if (code == 0)
            {
                var res = JsonWriter.Write<WSRUserState>(obj);
                action(true, res.FriendRequest, res.FriendReponse);
            }
            else
            {
                action(true, 0, 0);
            }
        }
        );
    }

    public void AcceptFriendRequest(int playerID, System.Action<bool> action)
    {
        WebService.Call(new WebQuery(this.mUrlWebService)
            .Add("action", "accept_friend_request")
            .Add("sessionkey", this.mSessionKey)
            .Add("playerid", playerID),
            (int code, org.vxwo.csharp.json.JsonValue obj, object context) =>
        {
            action(code == 0);
        }
        );
    }

    public void RejectFriendRequest(int playerID, System.Action<bool> action)
    {
        WebService.Call(new WebQuery(this.mUrlWebService)
            .Add("action", "reject_friend_request")
            .Add("sessionkey", this.mSessionKey)
            .Add("playerid", playerID),
            (int code, org.vxwo.csharp.json.JsonValue obj, object context) =>
        {
            action(code == 0);
        }
        );
    }

    public void InviteCampaign(int playerID, string territory, System.Action<bool> action)
    {
        // An invitation is an ordinary message. Its subject and command are the same localized
        // text, and its content is the territory string.
        WebService.Call(new WebQuery(this.mUrlWebService)
                .Add("action", "send_message")
                .Add("sessionkey", this.mSessionKey)
                .Add("playerid", playerID)
                .Add("subject", GameData.Language["UI_Message_InviteToConquest"])
                .Add("content", territory)
                .Add("command", GameData.Language["UI_Message_InviteToConquest"]),
                (int code, org.vxwo.csharp.json.JsonValue obj, object context) =>
                {
                    action(code == 0);
                }
        );
    }

    /// <summary>
    /// 取得物品的Key（服务端传输时使用）
    /// </summary>
    /// <param name="itemID"></param>
    /// <returns></returns>
    public string GetItemKey(int itemID)
    {
        // Looks for the key first in GameData's key table, then in the catalog, then in the
        // inventory. Returns null when none of them has the ID.
        if (GameData.Instance.mItemKeys != null && GameData.Instance.mItemKeys.Count > 0)
        {
            var keyData = GameData.Instance.mItemKeys.Find(i => i.ItemID == itemID);
            if (keyData != null)
            {
                return keyData.ItemKey;
            }
        }

        if (this.mItems != null && this.mItems.Count > 0)
        {
            var item = this.mItems.Find(i => i.ItemID == itemID);
            if (item != null)
            {
                return item.ItemKey;
            }
        }

        if (this.mInventorys != null && this.mInventorys.Count > 0)
        {
            var inventory = this.mInventorys.Find(i => i.ItemID == itemID);
            if (inventory != null)
            {
                return inventory.ItemKey;
            }
        }

        return null;
    }
};
