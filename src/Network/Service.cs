using System;
using System.Collections.Generic;

using org.vxwo.csharp.json;

namespace Network
{
    /// <summary>
    /// 返回对象基类
    /// </summary>
    public class WSResult
    {
        /// <summary>
        /// 返回码
        /// </summary>
        public int code { get; set; }
    }

    /// <summary>
    /// GetVersion返回结果
    /// </summary>
    public class WSRVer : WSResult
    {
        /// <summary>
        /// 提示信息
        /// </summary>
        public string suggest;

        /// <summary>
        /// 资源URI
        /// </summary>
        public string resource;

        /// <summary>
        /// Webservice URI
        /// </summary>
        public string webservice;
    }

    /// <summary>
    /// Ping返回结果
    /// </summary>
    public class WSRPing : WSResult
    {
        /// <summary>
        /// Server端版本号
        /// </summary>
        public string version;
    }

    /// <summary>
    /// 玩家信息
    /// </summary>
    public class WSRPlayer : WSResult
    {
        /// <summary>
        /// 玩家唯一ID
        /// </summary>
        public int playerid;

        /// <summary>
        /// 玩家状态，ENABLE(1)或BANNED(0)
        /// </summary>
        public int status;

        /// <summary>
        /// 游戏中的名称
        /// </summary>
        public string username;

        /// <summary>
        /// 拥有的货币数量
        /// </summary>
        public int money;

        /// <summary>
        /// 拥有的头像编号
        /// </summary>
        public int userimage;

        /// <summary>
        /// 声望值
        /// </summary>
        public int userprestige;

        /// <summary>
        /// 玩家级别
        /// </summary>
        [JsonName("rank")]
        public int userrank;

        /// <summary>
        /// 拥有大使馆数量
        /// </summary>
        public int embassy;

        /// <summary>
        /// 仓库东西数量
        /// </summary>
        public long itemn;

        /// <summary>
        /// 仓库东西数量
        /// </summary>
        public List<WSRItem> items;

        /// <summary>
        /// 仓库物件，编码后的JSON格式
        /// </summary>
        public string inventory;

        /// <summary>
        /// 会话KEY
        /// </summary>
        public string sessionkey;

        /// <summary>
        /// Territory数组
        /// </summary>
        public List<WSRTerritory> territorys;
    }

    /// <summary>
    /// 领土信息
    /// </summary>
    public class WSRTerritory
    {
        /// <summary>
        /// 领土唯一ID
        /// </summary>
        public int id;

        /// <summary>
        /// 玩家领土名称
        /// </summary>
        public string name;

        /// <summary>
        /// 1:原始领土 0:玩家领土
        /// </summary>
        public int isfull { get; set; }

        /// <summary>
        /// Territory限制可加入人数
        /// </summary>
        public int limit;

        /// <summary>
        /// 加入人数，若为0，表示Player所属领土或未被占领的领土，若I限制加入人数用，拥有者在None领土中为0,在玩家领土中为1
        /// </summary>
        public int joins;

        /// <summary>
        /// 最后活跃时间，UTC INTEGER，原始Territory此项默认时间为2999/12/31 23:59:59
        /// </summary>
        public DateTime active;

        /// <summary>
        /// Reserved
        /// </summary>
        public DateTime start { get; set; }

        /// <summary>
        /// Reserved
        /// </summary>
        public int owner { get; set; }

        /// <summary>
        /// 网络地址
        /// </summary>
        public string netaddr;

        /// <summary>
        /// 网络端口
        /// </summary>
        public int netport;

        /// <summary>
        /// -1：死，0：初始，1：激活，2：熄灭，3：维护
        /// </summary>
        public int status;

        /// <summary>
        /// 过期时间，此项有平台计算得出，激活服务器从激活其
        /// 时间算起+2小时；维护或熄灭的服务器从激活时间算起
        /// +30日；如果过了这些时间的服务器将由服务器池管理
        /// 程序自动释放，其状态为"死"；原始Territory不计算此
        /// 值
        /// </summary>
        public DateTime expire;
    }

    /// <summary>
    /// ListTerritory返回结果
    /// </summary>
    public class WSRTerritoryList : WSResult
    {
        /// <summary>
        /// Territory数组
        /// </summary>
        public List<WSRTerritory> territorys;
    }

    /// <summary>
    /// Read state for mail. pagestart and pagecount are marked JsonIgnore, so the reader never
    /// fills them; callers set them locally.
    /// </summary>
    public class WSRMessageState : WSResult
    {
        public int news { get; set; }

        public int count { get; set; }

        [JsonIgnore]
        public int pagestart { get; set; }

        [JsonIgnore]
        public int pagecount { get; set; }
    }

    /// <summary>
    /// 站内消息
    /// </summary>
    public class WSRMessage
    {
        /// <summary>
        /// 站內消息ID
        /// </summary>
        [JsonName("msgid")]
        public int MsgID { get; set; }

        /// <summary>
        /// 已读未读状态(0:未读,1:已读)
        /// </summary>
        [JsonName("readed")]
        public int Readed { get; set; }

        /// <summary>
        /// 发送方PlayerID(系统:0)
        /// </summary>
        [JsonName("playerid")]
        public int PlayerID { get; set; }

        /// <summary>
        /// 站內消息标题
        /// </summary>
        [JsonName("subject")]
        public string Subject { get; set; }

        /// <summary>
        /// 创建时间 
        /// </summary>
        [JsonName("createdate")]
        public DateTime CreateDate { get; set; }

        /// <summary>
        /// 对方玩家名称
        /// </summary>
        [JsonName("othersname")]
        public string OthersName { get; set; }
    }

    /// <summary>
    /// 站内消息列表
    /// </summary>
    public class WSRMessageList : WSResult
    {
        /// <summary>
        /// 页码
        /// </summary>
        [JsonName("page")]
        public int Page { get; set; }

        /// <summary>
        /// 总页数
        /// </summary>
        [JsonName("pagecount")]
        public int PageCount { get; set; }

        /// <summary>
        /// 站內消息列表
        /// </summary>
        [JsonName("messages")]
        public List<WSRMessage> Messages { get; set; }
    }

    /// <summary>
    /// 站内消息内容
    /// </summary>
    public class WSRMessageContent : WSResult
    {
        /// <summary>
        /// 站內消息ID
        /// </summary>
        [JsonName("msgid")]
        public int MsgID { get; set; }

        /// <summary>
        /// 站內消息标题
        /// </summary>
        [JsonName("subject")]
        public string Subject { get; set; }

        /// <summary>
        /// 站內消息内容
        /// </summary>
        [JsonName("content")]
        public string Content { get; set; }

        /// <summary>
        /// 创建时间 
        /// </summary>
        [JsonName("createdate")]
        public DateTime CreateDate { get; set; }

        /// <summary>
        /// 消息发送/接收方ID/系统 (Sender/Receiver ID)
        /// </summary>
        [JsonName("playerid")]
        public int PlayerID { get; set; }

        /// <summary>
        /// 游戏识别命令
        /// </summary>
        [JsonName("command")]
        public string Command { get; set; }

        /// <summary>
        /// 对方玩家名称
        /// </summary>
        [JsonName("othersname")]
        public string OthersName { get; set; }
    }

    /// <summary>
    /// 删除读取消息
    /// </summary>
    public class WSRModifyMessageResult : WSResult
    {
        /// <summary>
        /// 更改消息的ID
        /// </summary>
        [JsonName("msgids")]
        public List<int> MsgIDs { get; set; }
    }

    /// <summary>
    /// QueryPlayers返回的玩家列表
    /// </summary>
    public class WSRPlayerSampleList : WSResult
    {
        /// <summary>
        /// 玩家基本信息
        /// </summary>
        public class PlayerItem
        {
            /// <summary>
            /// 玩家PlayerID
            /// </summary>
            [JsonName("playerid")]
            public int playerID;

            /// <summary>
            /// 玩家名
            /// </summary>
            [JsonName("username")]
            public string name;

            /// <summary>
            /// 玩家头像ID
            /// </summary>
            [JsonIgnore]
            public string image;
            /// <summary>
            /// Write-only hook for the "userimage" reply field. It stores the number as at least
            /// two digits, e.g. 7 becomes "07" and 123 stays "123".
            /// </summary>
            public int userimage { set { image = string.Format("{0:D2}", value); } }

            /// <summary>
            /// 玩家声望值，如果缺则为0
            /// </summary>
            public int prestige;

            /// <summary>
            /// 玩家等级，如果缺则为0
            /// </summary>
            public int rank;

            /// <summary>
            /// Has no JsonName, so it maps by its field name "money".
            /// </summary>
            public int money;
        }

        /// <summary>
        /// 返回的玩家列表
        /// </summary>
        public PlayerItem[] players;
    }

    /// <summary>
    /// A friend entry. territoryID selects the meaning of netaddr/netport, as its own comment
    /// explains. For 0 or negative ids they are absent and stay null/0.
    /// </summary>
    public class WSRFriendItem
    {
        /// <summary>
        /// 玩家PlayerID
        /// </summary>
        [JsonName("playerid")]
        public int playerID;

        /// <summary>
        /// 玩家名
        /// </summary>
        [JsonName("username")]
        public string name;

        /// <summary>
        /// 玩家头像ID
        /// </summary>
        [JsonIgnore]
        public string image;
        /// <summary>
        /// Same two-digit image formatting as PlayerItem, e.g. 5 becomes "05".
        /// </summary>
        public int userimage { set { image = string.Format("{0:D2}", value); } }

        /// <summary>
        /// 玩家声望值，如果缺则为0
        /// </summary>
        public int prestige;

        /// <summary>
        /// 玩家等级，如果缺则为0
        /// </summary>
        public int rank;

        /// <summary>
        /// 玩家所在领土ID，如果数值为0 ，表示领土为游戏服务器（EmpireDefender），
        /// 其值为负数时为Self Territory（负数的绝对值为其Player的PlayerID值），
        /// 如果数值为正整数则为Wonderland Territory（正整数值为其ID）。
        /// 
        /// 如果为0或负数以上二种情况时netaddr与netport不存在！
        /// 
        /// 如果为玩家领土（WonderlandTerritory）：
        /// </summary>
        [JsonName("territoryid")]
        public int territoryID;

        /// <summary>
        /// /// 网络地址
        /// </summary>
        public string netaddr;

        /// <summary>
        /// /// 网络端口
        /// </summary>
        public int netport;
    }

    //-----------------------------------------FriendRequestList--------------------------------------------
    public class WSRFriendItemList : WSResult
    {
        /// <summary>
        /// Paging values come from the server as sent; nothing here checks them against the list
        /// length.
        /// </summary>
        [JsonName("page")]
        public int Page;
        [JsonName("pagesize")]
        public int PageSize;

        [JsonName("friends")]
        public List<WSRFriendItem> players;
    }

    /// <summary>
    /// Ids, names and even prestige are strings here, unlike the int fields in the other player
    /// lists.
    /// </summary>
    public class WSRFBFriendInGameList : WSResult
    {
        public class WSRFBFriendItem
        {
            [JsonName("id")]
            public string id;
            [JsonName("pid")]
            public string pid;
            [JsonName("fname")]
            public string fname;
            [JsonName("fullname")]
            public string fullname;
            [JsonName("pic")]
            public string pic;
            [JsonName("prestige")]
            public string prestige;
            [JsonName("pending")]
            public int pending;
        }
        /// <summary>
        /// Starts as an empty list, so it is non-null unless the reader assigns something else.
        /// </summary>
        [JsonName("appfriends")]
        public List<WSRFBFriendItem> appfriends = new List<WSRFBFriendItem>();
    }

    public class WSRFriendRequestList : WSResult
    {
        public class WSRFriendRequestItem
        {
            /// <summary>
            /// 玩家PlayerID
            /// </summary>
            [JsonName("playerid")]
            public int playerID;

            /// <summary>
            /// 玩家名
            /// </summary>
            [JsonName("username")]
            public string name;

            /// <summary>
            /// 玩家头像ID
            /// </summary>
            [JsonIgnore]
            public string image;
            /// <summary>
            /// Same two-digit formatting of the image number as the other player lists.
            /// </summary>
            public int userimage { set { image = string.Format("{0:D2}", value); } }

            /// <summary>
            /// 加好友请求消息
            /// </summary>
            public string message;

            public override string ToString()
            {
                // Output starts with the type name, e.g. "WSRFriendRequestItem PlayerID=12,...".
                return string.Format("{4} PlayerID={0},Name={1},Image={2},Message={3}", playerID, name, image, message, typeof(WSRFriendRequestItem).Name);
            }
        }

        [JsonName("page")]
        public int Page;
        [JsonName("pagesize")]
        public int PageSize;

        /// <summary>
        /// Starts empty rather than null.
        /// </summary>
        [JsonName("requests")]
        public List<WSRFriendRequestItem> players = new List<WSRFriendRequestItem>();
    }

    /// <summary>
    /// return message when get friend request /accept/reject friend request 
    /// </summary>
    public class WSRUserState : WSResult
    {
        /// <summary>
        /// The JSON key is spelled "friendreponse"; JsonName must match that exact spelling.
        /// </summary>
        [JsonName("friendrequest")]
        public int FriendRequest;
        [JsonName("friendreponse")]
        public int FriendReponse;
    }

    public class WSRPrestigeList : WSResult
    {
        public class WSRPrestigeItem
        {
            [JsonName("rank")]
            public int Rank;
            [JsonName("playerid")]
            public int PlayerID;
            [JsonName("username")]
            public string Username;
            [JsonName("total")]
            public int Total;
            [JsonName("combat")]
            public int Combat;
            [JsonName("production")]
            public int Production;
            [JsonName("friend")]
            public int Friend;
        }

        /// <summary>
        /// This reply uses "cur_page"/"total_page" rather than the "page"/"pagecount" keys of the
        /// mail list.
        /// </summary>
        [JsonName("cur_page")]
        public int Page;
        [JsonName("total_page")]
        public int PageCount;

        /// <summary>
        /// Starts empty rather than null.
        /// </summary>
        [JsonName("res")]
        public List<WSRPrestigeItem> Res = new List<WSRPrestigeItem>();
    }

    /// <summary>
    /// 市场物品结构
    /// </summary>
    public class WSRItem
    {
        /// <summary>
        /// 物品ID
        /// </summary>
        [JsonName("itemid")]
        public int ItemID;

        /// <summary>
        /// 物品关键字
        /// </summary>
        [JsonName("itemkey")]
        public string ItemKey;

        /// <summary>
        /// 堆叠数量
        /// </summary>
        [JsonName("bundle")]
        public int Bundle;

        /// <summary>
        /// 一级分类
        /// </summary>
        [JsonName("category")]
        public int Category;

        /// <summary>
        /// 二级分类
        /// </summary>
        [JsonName("subcategory")]
        public int SubCategory;

        /// <summary>
        /// 序号
        /// </summary>
        [JsonName("ordernum")]
        public int OrderNum;

        /// <summary>
        /// 分组编号
        /// </summary>
        [JsonName("groupnum")]
        public int GroupNum;

        /// <summary>
        /// 效果ID
        /// </summary>
        [JsonName("effectid")]
        public int EffectID;

        /// <summary>
        /// 皇冠价
        /// </summary>
        [JsonName("pricecrown")]
        public int PriceCrown;

        /// <summary>
        /// 金币价
        /// </summary>
        [JsonName("pricegold")]
        public int PriceGold;

        /// <summary>
        /// 可供售的数量
        /// </summary>
        [JsonName("availquantity")]
        public int AvailQuantity;

        /// <summary>
        /// 商店中的时限
        /// </summary>
        [JsonName("availtime")]
        public DateTime AvailTime;

        /// <summary>
        /// 开启商店的等级
        /// </summary>
        [JsonName("showstore")]
        public int ShowStore;

        /// <summary>
        /// 数量为0时是否显示
        /// </summary>
        [JsonName("showzero")]
        public int ShowZero;

        /// <summary>
        /// 备注
        /// </summary>
        [JsonName("notes")]
        public string Note;

        /// <summary>
        /// 已经售出的数量
        /// </summary>
        [JsonName("sales")]
        public int Sales;
    }

    /// <summary>
    /// 仓库物品结构
    /// </summary>
    public class WSRInventory
    {
        /// <summary>
        /// 物品ID
        /// </summary>
        [JsonName("itemid")]
        public int ItemID;

        /// <summary>
        /// 物品关键字
        /// </summary>
        [JsonName("itemkey")]
        public string ItemKey;

        /// <summary>
        /// 数量
        /// </summary>
        [JsonName("quantity")]
        public int Quantity;

        /// <summary>
        /// 堆叠数量
        /// </summary>
        [JsonName("bundle")]
        public int Bundle;

        /// <summary>
        /// 一级分类
        /// </summary>
        [JsonName("category")]
        public int Category;

        /// <summary>
        /// 二级分类
        /// </summary>
        [JsonName("subcategory")]
        public int SubCategory;

        /// <summary>
        /// 序号
        /// </summary>
        [JsonName("ordernum")]
        public int OrderNum;

        /// <summary>
        /// 效果ID
        /// </summary>
        [JsonName("effectid")]
        public int EffectID;
    }

    /// <summary>
    /// Parsed from the encoded JSON strings such as WSRPlayer.inventory; i and n are kept under the
    /// names the encoding uses.
    /// </summary>
    public class WSRInventorys
    {
        public List<WSRJsonItem> Items;
    }

    public class WSRJsonItem
    {
        public int i;

        public int n;
    }

    /// <summary>
    /// 查看、查询市场物品列表返回结果
    /// </summary>
    public class WSRMarketList : WSResult
    {
        /// <summary>
        /// 市场物品数量
        /// </summary>
        public long itemn;

        /// <summary>
        /// 市场上的物品
        /// </summary>
        public List<WSRItem> items;

        /// <summary>
        /// 查看他人市场时让方所有的物品，SellItem用。
        /// </summary>
        public string inventorys;
    }

    /// <summary>
    /// 支付返回结果
    /// </summary>
    public class WSRPayment : WSResult
    {
        /// <summary>
        /// 支付后的余额
        /// </summary>
        public int money;
    }

    /// <summary>
    /// product list in database
    /// </summary>
    public class WSRProductList : WSResult
    {
        /// <summary>
        /// product id
        /// </summary>
        public List<string> productids;

        /// <summary>
        /// crowns
        /// </summary>
        public List<int> crowns;

        /// <summary>
        /// productids, crowns, cash and productName are parallel lists; they are read by matching
        /// index.
        /// </summary>
        public List<string> cash;

        public List<string> productName;
    }

    /// <summary>
    /// Every field in the products list is a string, the amounts included.
    /// </summary>
    public class WSRProductListFB : WSResult
    {
        public class WSRProductListItem
        {
            [JsonName("id")]
            public string ID;
            [JsonName("name")]
            public string Title;
            [JsonName("dec")]
            public string Description;
            [JsonName("cash")]
            public string Cash;
            [JsonName("crown")]
            public string Crown;
        }
        /// <summary>
        /// Starts empty rather than null.
        /// </summary>
        [JsonName("products")]
        public List<WSRProductListItem> products = new List<WSRProductListItem>();
    }

    /// <summary>
    /// 返回结果
    /// </summary>
    public class WSRUnpackItem : WSResult
    {
        /// <summary>
        /// 收到的物品
        /// </summary>
        public string inventorys;
    }

    /// <summary>
    /// Has the same shape as WSRInventorys, but uses a property instead of a field.
    /// </summary>
    public class WSRUppackJsonItem
    {
        public List<WSRJsonItem> Items { get; set; }
    }

    /// <summary>
    /// 返回结果
    /// </summary>
    public class WSRMarketBuyResult : WSResult
    {
        /// <summary>
        /// 购物商品的数量
        /// </summary>
        [JsonName("quantity")]
        public int Quantity { get; set; }

        /// <summary>
        /// 余额
        /// </summary>
        [JsonName("money")]
        public int Money { get; set; }

        /// <summary>
        /// 购物商品的ID
        /// </summary>
        [JsonName("itemid")]
        public int ItemID { get; set; }

        /// <summary>
        /// UI判断用
        /// </summary>
        [JsonName("canbuy")]
        public int CanBuy;

        /// <summary>
        /// 已经售出的数量
        /// </summary>
        [JsonName("selledquantity")]
        public int SelledQuantity;
    }

    /// <summary>
    /// Notification item
    /// </summary>
    public class WSRNotificationItem
    {
        /// <summary>
        /// The notification key uses snake_case, unlike most other replies here.
        /// </summary>
        [JsonName("notification_id")]
        public int NotificationID;

        /// <summary>
        /// title
        /// </summary>
        [JsonName("title")]
        public string Title;

        /// <summary>
        /// content
        /// </summary>
        [JsonName("content")]
        public string Content;

        /// <summary>
        /// start time
        /// </summary>
        [JsonName("start_time")]
        public DateTime StartTime;

        /// <summary>
        /// interval time in second
        /// </summary>
        [JsonName("interval_time")]
        public int IntervalTime;

        /// <summary>
        /// playtimes
        /// </summary>
        [JsonName("play_times")]
        public int PlayTimes;

        /// <summary>
        /// type
        /// </summary>
        [JsonName("type")]
        public int Type;
    }

    /// <summary>
    /// notification
    /// </summary>
    public class WSRNotification : WSResult
    {
        /// <summary>
        /// Starts empty rather than null.
        /// </summary>
        [JsonName("notification")]
        public List<WSRNotificationItem> Res = new List<WSRNotificationItem>();
    }

    /// <summary>
    /// Item id and quantity returned by a user modification.
    /// </summary>
    public class WSRUserModify : WSResult
    {
        /// <summary>
        /// cheat for quest vendor
        /// </summary>
        public int itemid;

        /// <summary>
        /// cheat for quest vendor
        /// </summary>
        public int quantity;
    }

    /// <summary>
    /// JoinedConquestList
    /// </summary>
    public class WSRJoinedConquestList : WSResult
    {
        /// <summary>
        /// territory holds the territory id; it is not a territory object.
        /// </summary>
        public class WSRConquest
        {
            /// <summary>
            /// territory id
            /// </summary>
            public int territory;

            /// <summary>
            /// territory name
            /// </summary>
            public string name;
        }

        /// <summary>
        /// conquest result
        /// </summary>
        public List<WSRConquest> res = new List<WSRConquest>();
    }

    /// <summary>
    /// Send message to receiver
    /// </summary>
    public class WSRChatMessage
    {
        /// <summary>
        /// chat message id
        /// </summary>
        [JsonName("id")]
        public long ID;

        /// <summary>
        /// sender id
        /// </summary>
        [JsonName("sid")]
        public int SenderID;

        /// <summary>
        /// sender user name
        /// </summary>
        [JsonName("u")]
        public string UserName;

        /// <summary>
        /// message json
        /// </summary>
        [JsonName("msg")]
        public string MessageJson;

        /// <summary>
        ///  receiver id
        /// </summary>
        [JsonName("to")]
        public int ReceiverID;

        /// <summary>
        ///  type 
        /// </summary>
        [JsonName("t")]
        public int Type;
    }

    /// <summary>
    /// res is kept under its JSON key as-is.
    /// </summary>
    public class WSRSendChat : WSResult
    {
        public int res;
    }

    /// <summary>
    /// GetUserChat
    /// </summary>
    public class WSRGetChat : WSResult
    {
        /// <summary>
        /// Chat replies use short keys ("sid", "u", "t" in WSRChatMessage), so the JsonName values
        /// must match exactly.
        /// </summary>
        [JsonName("last_id")]
        public long LastID;

        [JsonName("message")]
        public List<WSRChatMessage> Message;
    }
}
