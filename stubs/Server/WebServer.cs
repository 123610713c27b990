// Stand-in for the game's web service: the version query and each action= the client sends through WebQuery, over HTTP on 127.0.0.1.
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using System.Net;
using System.Text;
using System.Threading;
using System.Web;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

/// <summary>
/// Answers GET requests whose query holds the parameters (the client's WebQuery.ToURI) with JSON whose "code"
/// is 0 on success. State lives in Accounts, in memory only.
/// </summary>
public class WebServer
{
    public const int CODE_OK = 0;
    public const int CODE_BAD_REQUEST = 1000001;
    public const int CODE_NO_SESSION = 1000002;
    public const int CODE_WRONG_PASSWORD = 1000003;
    /// <summary>The client shows its version dialog for this code.</summary>
    public const int CODE_VERSION_TOO_OLD = 1000004;
    public const int CODE_EMAIL_TAKEN = 1000005;
    /// <summary>The client's "player not found" code.</summary>
    public const int CODE_PLAYER_NOT_FOUND = 1000006;
    public const int CODE_NAME_TAKEN = 1000007;
    public const int CODE_NOT_ENOUGH_MONEY = 1000008;
    public const int CODE_ITEM_UNAVAILABLE = 1000009;
    public const int CODE_UNPAID = 1000010;
    public const int CODE_MESSAGE_NOT_FOUND = 1000011;
    public const int CODE_ALREADY_REQUESTED = 1000012;
    public const int CODE_TERRITORY_UNAVAILABLE = 1000013;

    private const int FRIEND_PAGE_SIZE = 20;
    private const string HOST = "127.0.0.1";

    private int mWebPort;
    private int mGamePort;
    private HttpListener mListener;
    private Thread mThread;
    private WebData mData;
    /// <summary>Item id to number sold.</summary>
    private Dictionary<int, int> mSales = new Dictionary<int, int>();

    public WebServer(int webPort, int gamePort)
    {
        mWebPort = webPort;
        mGamePort = gamePort;
    }

    private string BaseUrl
    {
        get { return "http://" + HOST + ":" + mWebPort + "/"; }
    }

    /// <summary>
    /// Reads data/web.json, puts the seed accounts in place of any earlier ones and starts listening.
    /// </summary>
    public void Start()
    {
        mData = WebData.Load();
        lock (Accounts.Lock)
        {
            Accounts.Clear();
            foreach (JObject seed in mData.SeedAccounts)
            {
                Account account = Accounts.Create((string)seed["email"], (string)seed["password"], (string)seed["username"]);
                account.ImageID = (int?)seed["userimage"] ?? 1;
                account.Money = (int?)seed["money"] ?? mData.StartMoney;
                account.PrestigeCombat = (int?)seed["combat"] ?? 0;
                account.PrestigeProduction = (int?)seed["production"] ?? 0;
                account.PrestigeFriend = (int?)seed["friend"] ?? 0;
                account.PrestigeAchievements = (int?)seed["achievements"] ?? 0;
                account.Rank = (int?)seed["rank"] ?? 0;
                account.Cheater = (bool?)seed["cheater"] ?? false;
            }
        }

        mListener = new HttpListener();
        mListener.Prefixes.Add(BaseUrl);
        mListener.Start();
        mThread = new Thread(Listen);
        mThread.IsBackground = true;
        mThread.Start();
    }

    public void Stop()
    {
        if (mListener != null)
        {
            mListener.Close();
            mListener = null;
        }
    }

    private void Listen()
    {
        HttpListener listener = mListener;
        while (listener.IsListening)
        {
            HttpListenerContext context;
            try
            {
                context = listener.GetContext();
            }
            catch (Exception)
            {
                return;
            }
            ThreadPool.QueueUserWorkItem(_ => Handle(context));
        }
    }

    private void Handle(HttpListenerContext context)
    {
        try
        {
            NameValueCollection query = HttpUtility.ParseQueryString(context.Request.Url.Query);
            string path = context.Request.Url.AbsolutePath;
            JObject reply;
            lock (Accounts.Lock)
            {
                reply = Dispatch(path, query);
            }
            if (reply == null)
            {
                context.Response.StatusCode = 404;
                context.Response.Close();
                return;
            }
            byte[] body = Encoding.UTF8.GetBytes(reply.ToString(Formatting.None));
            context.Response.ContentType = "application/json; charset=utf-8";
            context.Response.ContentLength64 = body.Length;
            context.Response.OutputStream.Write(body, 0, body.Length);
            context.Response.Close();
        }
        catch (Exception e)
        {
            Console.Error.WriteLine("web: " + e);
            try
            {
                context.Response.StatusCode = 500;
                context.Response.Close();
            }
            catch (Exception)
            {
            }
        }
    }

    private JObject Dispatch(string path, NameValueCollection q)
    {
        string action = q["action"];
        if (action == null)
        {
            return path.EndsWith("aocver.php") ? VersionQuery(q) : null;
        }
        switch (action)
        {
            case "ping": return Ping(q);
            case "user_anonymous_reg": return UserAnonymousReg(q);
            case "user_reg": return UserReg(q);
            case "user_auth": return UserAuth(q);
            case "user_resetpass": return UserResetPass(q);
            case "get_notification": return GetNotification(q);
        }

        Account me = Accounts.FindBySessionKey(q["sessionkey"]);
        if (me == null)
        {
            return Code(CODE_NO_SESSION);
        }
        switch (action)
        {
            case "user_login": return PlayerReply(me);
            case "user_modify": return UserModify(me, q);
            case "get_user_simple": return GetUserSimple(q);
            case "get_user_state": return GetUserState(me);
            case "get_market_list": return GetMarketList(me);
            case "buy_item_use_money": return BuyItem(me, q);
            case "unpack_item": return UnpackItem(me, q);
            case "get_territory_list": return GetTerritoryList(q);
            case "join_territory": return JoinTerritory(me, q);
            case "get_joined_conquest_list": return GetJoinedConquestList(q);
            case "get_friend_list": return GetFriendList(me, q);
            case "get_friend_request_list": return GetFriendRequestList(me, q);
            case "send_friend_request": return SendFriendRequest(me, q);
            case "accept_friend_request": return AnswerFriendRequest(me, q, true);
            case "reject_friend_request": return AnswerFriendRequest(me, q, false);
            case "remove_friend": return RemoveFriend(me, q);
            case "user_friends_app": return UserFriendsApp();
            case "send_message": return SendMessage(me, q);
            case "get_message_list": return GetMessageList(me, q);
            case "get_message_content": return GetMessageContent(me, q);
            case "get_message_state": return GetMessageState(me);
            case "readed_message": return ModifyMessages(me, q, false);
            case "remove_message": return ModifyMessages(me, q, true);
            case "rank_prestige": return RankPrestige(q, null);
            case "search_prestige": return RankPrestige(q, q["name"] ?? string.Empty);
            case "get_product_app": return GetProductApp();
            case "get_product_fb": return GetProductFB();
            case "payment_receipt": return Code(CODE_UNPAID);
            case "add_money_ipad": return Code(CODE_UNPAID);
        }
        return Code(CODE_BAD_REQUEST);
    }

    // Version and session =============================================

    private JObject VersionQuery(NameValueCollection q)
    {
        JObject reply = Code(CODE_OK);
        reply["suggest"] = mData.Suggest;
        reply["resource"] = BaseUrl + "resource";
        reply["webservice"] = BaseUrl + "webservice";
        return reply;
    }

    /// <summary>
    /// Refuses a client older than the suggested version; otherwise answers the server's version.
    /// </summary>
    private JObject Ping(NameValueCollection q)
    {
        string query = q["query"];
        if (query != null && CompareVersion(query, mData.Suggest) < 0)
        {
            return Code(CODE_VERSION_TOO_OLD);
        }
        JObject reply = Code(CODE_OK);
        reply["version"] = mData.Version;
        return reply;
    }

    private JObject UserAnonymousReg(NameValueCollection q)
    {
        string email = q["email"] ?? string.Empty;
        string password = q["pass"] ?? string.Empty;
        if (email == string.Empty || password == string.Empty)
        {
            return Code(CODE_BAD_REQUEST);
        }
        Account account = Accounts.FindByEmail(email);
        if (account == null)
        {
            account = Accounts.Create(email, password, string.Empty);
            account.UserName = "Player" + account.UserID;
            account.Money = mData.StartMoney;
        }
        else if (account.Password != password)
        {
            return Code(CODE_EMAIL_TAKEN);
        }
        JObject reply = Code(CODE_OK);
        reply["email"] = account.Email;
        reply["password"] = account.Password;
        reply["sessionkey"] = account.SessionKey;
        return reply;
    }

    private JObject UserReg(NameValueCollection q)
    {
        string email = q["email"] ?? string.Empty;
        string name = q["name"] ?? string.Empty;
        string password = q["password"] ?? string.Empty;
        if (email == string.Empty || name == string.Empty || password == string.Empty)
        {
            return Code(CODE_BAD_REQUEST);
        }
        if (Accounts.FindByEmail(email) != null)
        {
            return Code(CODE_EMAIL_TAKEN);
        }
        if (Accounts.FindByName(name) != null)
        {
            return Code(CODE_NAME_TAKEN);
        }
        Account account = Accounts.Create(email, password, name);
        account.Money = mData.StartMoney;
        JObject reply = Code(CODE_OK);
        reply["sessionkey"] = account.SessionKey;
        return reply;
    }

    private JObject UserAuth(NameValueCollection q)
    {
        Account account = Accounts.FindByEmail(q["email"] ?? string.Empty);
        if (account == null || account.Password != q["password"])
        {
            return Code(CODE_WRONG_PASSWORD);
        }
        return PlayerReply(account);
    }

    /// <summary>
    /// A known e-mail is accepted; this stand-in sends no mail.
    /// </summary>
    private JObject UserResetPass(NameValueCollection q)
    {
        if (Accounts.FindByEmail(q["email"] ?? string.Empty) == null)
        {
            return Code(CODE_PLAYER_NOT_FOUND);
        }
        return Code(CODE_OK);
    }

    /// <summary>
    /// The WSRPlayer reply of user_auth and user_login.
    /// </summary>
    private JObject PlayerReply(Account a)
    {
        JObject reply = Code(CODE_OK);
        reply["playerid"] = a.UserID;
        reply["status"] = a.Status;
        reply["username"] = a.UserName;
        reply["money"] = a.Money;
        reply["userimage"] = a.ImageID;
        reply["userprestige"] = a.Prestige;
        reply["rank"] = a.Rank;
        reply["embassy"] = a.Embassy;
        reply["itemn"] = mData.Items.Count;
        reply["items"] = ItemsArray();
        reply["inventory"] = InventoryText(a);
        reply["sessionkey"] = a.SessionKey;
        reply["territorys"] = PlayerTerritories(a);
        return reply;
    }

    // Player details ==================================================

    /// <summary>
    /// type 0 renames (username), type 1 changes the picture (userimage).
    /// </summary>
    private JObject UserModify(Account me, NameValueCollection q)
    {
        int type = Int(q["type"]);
        if (type == 0)
        {
            string name = q["username"] ?? string.Empty;
            if (name == string.Empty)
            {
                return Code(CODE_BAD_REQUEST);
            }
            Account other = Accounts.FindByName(name);
            if (other != null && other != me)
            {
                return Code(CODE_NAME_TAKEN);
            }
            me.UserName = name;
        }
        else if (type == 1)
        {
            me.ImageID = Int(q["userimage"]);
        }
        else
        {
            return Code(CODE_BAD_REQUEST);
        }
        JObject reply = Code(CODE_OK);
        reply["itemid"] = 0;
        reply["quantity"] = 0;
        return reply;
    }

    private JObject GetUserSimple(NameValueCollection q)
    {
        JArray players = new JArray();
        foreach (int id in IntList(q["playerids"]))
        {
            Account a = Accounts.FindByID(id);
            if (a == null)
            {
                continue;
            }
            JObject p = new JObject();
            p["playerid"] = a.UserID;
            p["username"] = a.UserName;
            p["userimage"] = a.ImageID;
            p["prestige"] = a.Prestige;
            p["rank"] = a.Rank;
            p["money"] = a.Money;
            players.Add(p);
        }
        JObject reply = Code(CODE_OK);
        reply["players"] = players;
        return reply;
    }

    private JObject GetUserState(Account me)
    {
        JObject reply = Code(CODE_OK);
        reply["friendrequest"] = me.FriendRequests.Count;
        reply["friendreponse"] = me.FriendResponses;
        return reply;
    }

    // Shop ============================================================

    private JObject GetMarketList(Account me)
    {
        JObject reply = Code(CODE_OK);
        reply["itemn"] = mData.Items.Count;
        reply["items"] = ItemsArray();
        reply["inventorys"] = InventoryText(me);
        return reply;
    }

    private JObject BuyItem(Account me, NameValueCollection q)
    {
        int itemID = Int(q["itemid"]);
        JObject item = mData.FindItem(itemID);
        if (item == null || !OnSale(item))
        {
            return Code(CODE_ITEM_UNAVAILABLE);
        }
        int price = (int)item["pricecrown"];
        if (me.Money < price)
        {
            return Code(CODE_NOT_ENOUGH_MONEY);
        }
        me.Money -= price;
        me.Inventory[itemID] = Owned(me, itemID) + 1;
        mSales[itemID] = Sold(itemID) + 1;

        JObject reply = Code(CODE_OK);
        reply["quantity"] = me.Inventory[itemID];
        reply["money"] = me.Money;
        reply["itemid"] = itemID;
        reply["canbuy"] = OnSale(item) && me.Money >= price ? 1 : 0;
        reply["selledquantity"] = Sold(itemID);
        return reply;
    }

    /// <summary>
    /// Opens one owned bundle: it leaves the inventory and its contents (data/web.json) join it.
    /// </summary>
    private JObject UnpackItem(Account me, NameValueCollection q)
    {
        int itemID = Int(q["itemid"]);
        JObject item = mData.FindItem(itemID);
        if (item == null || (int)item["bundle"] == 0 || Owned(me, itemID) < 1)
        {
            return Code(CODE_ITEM_UNAVAILABLE);
        }
        if (Owned(me, itemID) == 1)
        {
            me.Inventory.Remove(itemID);
        }
        else
        {
            me.Inventory[itemID] = Owned(me, itemID) - 1;
        }
        JArray contents = item["contents"] as JArray ?? new JArray();
        foreach (JToken c in contents)
        {
            int id = (int)c["i"];
            me.Inventory[id] = Owned(me, id) + (int)c["n"];
        }
        JObject reply = Code(CODE_OK);
        reply["inventorys"] = InventoryText(me);
        return reply;
    }

    private JArray ItemsArray()
    {
        JArray items = new JArray();
        foreach (JObject item in mData.Items)
        {
            JObject copy = (JObject)item.DeepClone();
            copy.Remove("contents");
            copy["sales"] = Sold((int)item["itemid"]);
            items.Add(copy);
        }
        return items;
    }

    /// <summary>
    /// The inventory as the client decodes it: {"Items":[{"i":itemid,"n":quantity}]} in a string.
    /// </summary>
    private static string InventoryText(Account a)
    {
        JArray items = new JArray();
        foreach (KeyValuePair<int, int> pair in a.Inventory.OrderBy(p => p.Key))
        {
            JObject ji = new JObject();
            ji["i"] = pair.Key;
            ji["n"] = pair.Value;
            items.Add(ji);
        }
        JObject inventory = new JObject();
        inventory["Items"] = items;
        return inventory.ToString(Formatting.None);
    }

    /// <summary>
    /// An availquantity of 0 means no limit.
    /// </summary>
    private bool OnSale(JObject item)
    {
        int avail = (int?)item["availquantity"] ?? 0;
        return avail == 0 || Sold((int)item["itemid"]) < avail;
    }

    private int Sold(int itemID)
    {
        int sold;
        return mSales.TryGetValue(itemID, out sold) ? sold : 0;
    }

    private static int Owned(Account a, int itemID)
    {
        int n;
        return a.Inventory.TryGetValue(itemID, out n) ? n : 0;
    }

    // Territories =====================================================

    /// <summary>
    /// playerid 0 lists the campaigns open to join; another id lists that player's own territory and the
    /// campaigns they joined.
    /// </summary>
    private JObject GetTerritoryList(NameValueCollection q)
    {
        int playerID = Int(q["playerid"]);
        JArray list;
        if (playerID == 0)
        {
            list = new JArray();
            foreach (WebData.Territory t in mData.Territories)
            {
                list.Add(CampaignJson(t));
            }
        }
        else
        {
            Account a = Accounts.FindByID(playerID);
            if (a == null)
            {
                return Code(CODE_PLAYER_NOT_FOUND);
            }
            list = PlayerTerritories(a);
        }
        JObject reply = Code(CODE_OK);
        reply["territorys"] = list;
        return reply;
    }

    private JObject JoinTerritory(Account me, NameValueCollection q)
    {
        WebData.Territory t = mData.FindTerritory(Int(q["territoryid"]));
        if (t == null)
        {
            return Code(CODE_TERRITORY_UNAVAILABLE);
        }
        if (!me.JoinedTerritories.Contains(t.ID))
        {
            if (Joins(t) >= t.Limit)
            {
                return Code(CODE_TERRITORY_UNAVAILABLE);
            }
            me.JoinedTerritories.Add(t.ID);
        }
        return Code(CODE_OK);
    }

    private JObject GetJoinedConquestList(NameValueCollection q)
    {
        Account other = Accounts.FindByID(Int(q["otherid"]));
        if (other == null)
        {
            return Code(CODE_PLAYER_NOT_FOUND);
        }
        JArray res = new JArray();
        foreach (int id in other.JoinedTerritories)
        {
            WebData.Territory t = mData.FindTerritory(id);
            JObject c = new JObject();
            c["territory"] = id;
            c["name"] = t == null ? string.Empty : t.Name;
            res.Add(c);
        }
        JObject reply = Code(CODE_OK);
        reply["res"] = res;
        return reply;
    }

    /// <summary>
    /// The player's own territory first (the client makes the first entry its home), then joined campaigns.
    /// </summary>
    private JArray PlayerTerritories(Account a)
    {
        JArray list = new JArray();
        JObject home = TerritoryJson(a.HomeTerritoryID, a.UserName, 1, 0);
        home["isfull"] = 1;
        home["owner"] = a.UserID;
        list.Add(home);
        foreach (int id in a.JoinedTerritories)
        {
            WebData.Territory t = mData.FindTerritory(id);
            if (t != null)
            {
                list.Add(CampaignJson(t));
            }
        }
        return list;
    }

    private JObject CampaignJson(WebData.Territory t)
    {
        int joins = Joins(t);
        JObject json = TerritoryJson(t.ID, t.Name, t.Limit, joins);
        json["isfull"] = joins >= t.Limit ? 2 : 0;
        // 0: the campaign runs (the join list and the war institute's convoy button want it).
        json["status"] = 0;
        return json;
    }

    /// <summary>
    /// Every territory is served by this stand-in's game server, and every campaign started when the server
    /// did (World.Started).
    /// </summary>
    private JObject TerritoryJson(int id, string name, int limit, int joins)
    {
        DateTime now = DateTime.UtcNow;
        JObject json = new JObject();
        json["id"] = id;
        json["name"] = name;
        json["isfull"] = 0;
        json["limit"] = limit;
        json["joins"] = joins;
        json["active"] = Seconds(World.Started);
        json["start"] = Seconds(World.Started);
        json["owner"] = 0;
        json["netaddr"] = HOST;
        json["netport"] = mGamePort;
        json["status"] = 1;
        json["expire"] = Seconds(now.AddDays(30));
        return json;
    }

    private static int Joins(WebData.Territory t)
    {
        return Accounts.All.Count(a => a.JoinedTerritories.Contains(t.ID));
    }

    // Friends =========================================================

    /// <summary>
    /// Seeing the list clears the count of answers to this player's own requests.
    /// </summary>
    private JObject GetFriendList(Account me, NameValueCollection q)
    {
        int page = Int(q["page"]);
        me.FriendResponses = 0;
        JArray friends = new JArray();
        foreach (int id in me.Friends.Skip(page * FRIEND_PAGE_SIZE).Take(FRIEND_PAGE_SIZE))
        {
            Account a = Accounts.FindByID(id);
            if (a == null)
            {
                continue;
            }
            JObject f = new JObject();
            f["playerid"] = a.UserID;
            f["username"] = a.UserName;
            f["userimage"] = a.ImageID;
            f["prestige"] = a.Prestige;
            f["rank"] = a.Rank;
            f["territoryid"] = a.HomeTerritoryID;
            f["netaddr"] = HOST;
            f["netport"] = mGamePort;
            friends.Add(f);
        }
        JObject reply = Code(CODE_OK);
        reply["page"] = page;
        reply["pagesize"] = FRIEND_PAGE_SIZE;
        reply["friends"] = friends;
        return reply;
    }

    private JObject GetFriendRequestList(Account me, NameValueCollection q)
    {
        int page = Int(q["page"]);
        JArray requests = new JArray();
        foreach (Account.FriendRequest r in me.FriendRequests.Skip(page * FRIEND_PAGE_SIZE).Take(FRIEND_PAGE_SIZE))
        {
            Account a = Accounts.FindByID(r.FromID);
            if (a == null)
            {
                continue;
            }
            JObject item = new JObject();
            item["playerid"] = a.UserID;
            item["username"] = a.UserName;
            item["userimage"] = a.ImageID;
            item["message"] = r.Message;
            requests.Add(item);
        }
        JObject reply = Code(CODE_OK);
        reply["page"] = page;
        reply["pagesize"] = FRIEND_PAGE_SIZE;
        reply["requests"] = requests;
        return reply;
    }

    /// <summary>
    /// The target is a player id (playerid), or a name or e-mail (playername / email).
    /// </summary>
    private JObject SendFriendRequest(Account me, NameValueCollection q)
    {
        Account target = null;
        if (!string.IsNullOrEmpty(q["playerid"]))
        {
            target = Accounts.FindByID(Int(q["playerid"]));
        }
        if (target == null && !string.IsNullOrEmpty(q["playername"]))
        {
            target = Accounts.FindByName(q["playername"]);
        }
        if (target == null && !string.IsNullOrEmpty(q["email"]))
        {
            target = Accounts.FindByEmail(q["email"]);
        }
        if (target == null || target == me)
        {
            return Code(CODE_PLAYER_NOT_FOUND);
        }
        if (me.Friends.Contains(target.UserID) || target.FriendRequests.Any(r => r.FromID == me.UserID))
        {
            return Code(CODE_ALREADY_REQUESTED);
        }
        Account.FriendRequest request = new Account.FriendRequest();
        request.FromID = me.UserID;
        request.Message = q["message"] ?? string.Empty;
        target.FriendRequests.Add(request);
        return Code(CODE_OK);
    }

    private JObject AnswerFriendRequest(Account me, NameValueCollection q, bool accept)
    {
        int fromID = Int(q["playerid"]);
        Account.FriendRequest request = me.FriendRequests.Find(r => r.FromID == fromID);
        Account from = Accounts.FindByID(fromID);
        if (request == null || from == null)
        {
            return Code(CODE_PLAYER_NOT_FOUND);
        }
        me.FriendRequests.Remove(request);
        if (accept)
        {
            if (!me.Friends.Contains(fromID))
            {
                me.Friends.Add(fromID);
            }
            if (!from.Friends.Contains(me.UserID))
            {
                from.Friends.Add(me.UserID);
            }
        }
        from.FriendResponses++;
        return Code(CODE_OK);
    }

    private JObject RemoveFriend(Account me, NameValueCollection q)
    {
        Account other = Accounts.FindByID(Int(q["playerid"]));
        if (other == null || !me.Friends.Contains(other.UserID))
        {
            return Code(CODE_PLAYER_NOT_FOUND);
        }
        me.Friends.Remove(other.UserID);
        other.Friends.Remove(me.UserID);
        return Code(CODE_OK);
    }

    /// <summary>
    /// Friends from an outside social network: there is none here, so the list is empty.
    /// </summary>
    private JObject UserFriendsApp()
    {
        JObject reply = Code(CODE_OK);
        reply["appfriends"] = new JArray();
        return reply;
    }

    // Mail ============================================================

    private JObject SendMessage(Account me, NameValueCollection q)
    {
        Account receiver = Accounts.FindByID(Int(q["playerid"]));
        if (receiver == null)
        {
            return Code(CODE_PLAYER_NOT_FOUND);
        }
        Account.Message message = Accounts.AddMessage(me.UserID, receiver.UserID, q["subject"], q["content"], q["command"]);
        JObject reply = Code(CODE_OK);
        reply["msgid"] = message.MsgID;
        return reply;
    }

    /// <summary>
    /// direction 0 is the inbox, 1 the sent box; pages count from 0, newest mail first.
    /// </summary>
    private JObject GetMessageList(Account me, NameValueCollection q)
    {
        int direction = Int(q["direction"]);
        int pageSize = Math.Max(1, Int(q["pagesize"]));
        List<Account.Message> box = Box(me, direction);
        int pageCount = (box.Count + pageSize - 1) / pageSize;
        int page = Math.Max(0, Math.Min(Int(q["page"]), pageCount - 1));
        JArray messages = new JArray();
        foreach (Account.Message m in box.Skip(page * pageSize).Take(pageSize))
        {
            Account other = Accounts.FindByID(OtherID(m, direction));
            JObject json = new JObject();
            json["msgid"] = m.MsgID;
            json["readed"] = m.Readed ? 1 : 0;
            json["playerid"] = OtherID(m, direction);
            json["subject"] = m.Subject;
            json["createdate"] = Seconds(m.CreateDate);
            json["othersname"] = other == null ? string.Empty : other.UserName;
            messages.Add(json);
        }
        JObject reply = Code(CODE_OK);
        reply["page"] = page;
        reply["pagecount"] = pageCount;
        reply["messages"] = messages;
        return reply;
    }

    private JObject GetMessageContent(Account me, NameValueCollection q)
    {
        int direction = Int(q["direction"]);
        int msgID = Int(q["msgid"]);
        Account.Message m = Box(me, direction).Find(x => x.MsgID == msgID);
        if (m == null)
        {
            return Code(CODE_MESSAGE_NOT_FOUND);
        }
        Account other = Accounts.FindByID(OtherID(m, direction));
        JObject reply = Code(CODE_OK);
        reply["msgid"] = m.MsgID;
        reply["subject"] = m.Subject;
        reply["content"] = m.Content;
        reply["createdate"] = Seconds(m.CreateDate);
        reply["playerid"] = OtherID(m, direction);
        reply["command"] = m.Command;
        reply["othersname"] = other == null ? string.Empty : other.UserName;
        return reply;
    }

    private JObject GetMessageState(Account me)
    {
        List<Account.Message> inbox = Box(me, 0);
        JObject reply = Code(CODE_OK);
        reply["news"] = inbox.Count(m => !m.Readed);
        reply["count"] = inbox.Count;
        return reply;
    }

    /// <summary>
    /// Marks the listed mails read, or removes them from this side's box; answers the ids changed.
    /// </summary>
    private JObject ModifyMessages(Account me, NameValueCollection q, bool remove)
    {
        int direction = Int(q["direction"]);
        List<Account.Message> box = Box(me, direction);
        JArray changed = new JArray();
        foreach (int id in IntList(q["msgids"]))
        {
            Account.Message m = box.Find(x => x.MsgID == id);
            if (m == null)
            {
                continue;
            }
            if (!remove)
            {
                m.Readed = true;
            }
            else if (direction == 0)
            {
                m.RemovedByReceiver = true;
            }
            else
            {
                m.RemovedBySender = true;
            }
            changed.Add(id);
        }
        JObject reply = Code(CODE_OK);
        reply["msgids"] = changed;
        return reply;
    }

    private static List<Account.Message> Box(Account me, int direction)
    {
        IEnumerable<Account.Message> box = direction == 1
            ? Accounts.Messages.Where(m => m.SenderID == me.UserID && !m.RemovedBySender)
            : Accounts.Messages.Where(m => m.ReceiverID == me.UserID && !m.RemovedByReceiver);
        return box.OrderByDescending(m => m.MsgID).ToList();
    }

    private static int OtherID(Account.Message m, int direction)
    {
        return direction == 1 ? m.ReceiverID : m.SenderID;
    }

    /// <summary>
    /// The public notices of data/web.json, each starting when the server started.
    /// </summary>
    private JObject GetNotification(NameValueCollection q)
    {
        JArray list = new JArray();
        foreach (JObject n in mData.Notifications)
        {
            JObject copy = (JObject)n.DeepClone();
            copy["start_time"] = Seconds(World.Started);
            list.Add(copy);
        }
        JObject reply = Code(CODE_OK);
        reply["notification"] = list;
        return reply;
    }

    // Prestige ranking ================================================

    /// <summary>
    /// Ranks by the asked prestige type (total, combat, production, friend, achievements), rank 1 the highest;
    /// order 1 (ascending by rank) lists rank 1 first, order 0 the reverse. A territoryid above 0 ranks only
    /// that campaign's players. Pages count from 1. With a name, answers the page holding that player.
    /// Weekly and all-time rank alike: no history is kept.
    /// </summary>
    private JObject RankPrestige(NameValueCollection q, string name)
    {
        string type = q["type"] ?? "total";
        int territoryID = Int(q["territoryid"]);
        int pageSize = Math.Max(1, Int(q["pagesize"]));
        IEnumerable<Account> players = Accounts.All;
        if (territoryID > 0)
        {
            players = players.Where(a => a.JoinedTerritories.Contains(territoryID));
        }
        List<Account> ranked = players.OrderByDescending(a => PrestigeOf(a, type)).ThenBy(a => a.UserID).ToList();
        List<JObject> rows = new List<JObject>();
        for (int i = 0; i < ranked.Count; i++)
        {
            Account a = ranked[i];
            JObject row = new JObject();
            row["rank"] = i + 1;
            row["playerid"] = a.UserID;
            row["username"] = a.UserName;
            row["total"] = a.Prestige;
            row["combat"] = a.PrestigeCombat;
            row["production"] = a.PrestigeProduction;
            row["friend"] = a.PrestigeFriend;
            rows.Add(row);
        }
        if (Int(q["order"]) == 0)
        {
            rows.Reverse();
        }

        int pageCount = Math.Max(1, (rows.Count + pageSize - 1) / pageSize);
        int page;
        if (name == null)
        {
            page = Math.Max(1, Math.Min(Int(q["page"]), pageCount));
        }
        else
        {
            int index = rows.FindIndex(r => string.Equals((string)r["username"], name, StringComparison.OrdinalIgnoreCase));
            if (index < 0)
            {
                return Code(CODE_PLAYER_NOT_FOUND);
            }
            page = index / pageSize + 1;
        }
        JObject reply = Code(CODE_OK);
        reply["cur_page"] = page;
        reply["total_page"] = pageCount;
        reply["res"] = new JArray(rows.Skip((page - 1) * pageSize).Take(pageSize));
        return reply;
    }

    private static int PrestigeOf(Account a, string type)
    {
        switch (type)
        {
            case "combat": return a.PrestigeCombat;
            case "production": return a.PrestigeProduction;
            case "friend": return a.PrestigeFriend;
            case "achievements": return a.PrestigeAchievements;
        }
        return a.Prestige;
    }

    // Billing =========================================================

    /// <summary>
    /// The crown packages of data/web.json as parallel lists; the store (StoreKit) takes the
    /// payment, and this stand-in's store takes none.
    /// </summary>
    private JObject GetProductApp()
    {
        JObject reply = Code(CODE_OK);
        reply["productids"] = new JArray(mData.Products.Select(p => p["productid"]));
        reply["crowns"] = new JArray(mData.Products.Select(p => p["crowns"]));
        reply["cash"] = new JArray(mData.Products.Select(p => p["cash"]));
        reply["productName"] = new JArray(mData.Products.Select(p => p["name"]));
        return reply;
    }

    private JObject GetProductFB()
    {
        JObject reply = Code(CODE_OK);
        reply["products"] = new JArray(mData.Products.Select(p => new JObject(
            new JProperty("id", p["productid"]),
            new JProperty("name", p["name"]),
            new JProperty("dec", p["name"]),
            new JProperty("cash", p["cash"]),
            new JProperty("crown", ((int)p["crowns"]).ToString()))));
        return reply;
    }

    // Helpers =========================================================

    private static JObject Code(int code)
    {
        JObject reply = new JObject();
        reply["code"] = code;
        return reply;
    }

    private static int Int(string text)
    {
        int value;
        int.TryParse(text, out value);
        return value;
    }

    private static List<int> IntList(string text)
    {
        List<int> list = new List<int>();
        foreach (string part in (text ?? string.Empty).Split(','))
        {
            int value;
            if (int.TryParse(part.Trim(), out value))
            {
                list.Add(value);
            }
        }
        return list;
    }

    private static long Seconds(DateTime utc)
    {
        return new DateTimeOffset(DateTime.SpecifyKind(utc, DateTimeKind.Utc)).ToUnixTimeSeconds();
    }

    /// <summary>
    /// Compares dot-separated versions part by part as numbers; a missing part counts as 0.
    /// </summary>
    private static int CompareVersion(string a, string b)
    {
        string[] x = a.Split('.');
        string[] y = b.Split('.');
        for (int i = 0; i < Math.Max(x.Length, y.Length); i++)
        {
            int p = i < x.Length ? Int(x[i]) : 0;
            int r = i < y.Length ? Int(y[i]) : 0;
            if (p != r)
            {
                return p.CompareTo(r);
            }
        }
        return 0;
    }
}
