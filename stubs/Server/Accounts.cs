// Stand-in for the game's web service: the accounts it keeps, in memory only, shared by the web and game halves.
using System;
using System.Collections.Generic;
using System.Linq;

/// <summary>
/// One player account as the web service keeps it.
/// </summary>
public class Account
{
    /// <summary>
    /// A friend request waiting on the receiver's side.
    /// </summary>
    public class FriendRequest
    {
        public int FromID;
        public string Message = string.Empty;
    }

    /// <summary>
    /// A mail; the same object sits in the sender's outbox and the receiver's inbox.
    /// </summary>
    public class Message
    {
        public int MsgID;
        public int SenderID;
        public int ReceiverID;
        public string Subject = string.Empty;
        public string Content = string.Empty;
        public string Command = string.Empty;
        public DateTime CreateDate;
        public bool Readed;
        public bool RemovedBySender;
        public bool RemovedByReceiver;
    }

    public int UserID;
    public string UserName = string.Empty;
    public string Email = string.Empty;
    public string Password = string.Empty;
    public string SessionKey = string.Empty;
    public int ImageID = 1;
    public int Status = 1;
    public int Money;
    public int PrestigeCombat;
    public int PrestigeProduction;
    public int PrestigeFriend;
    public int PrestigeAchievements;
    /// <summary>Player level, the "rank" of the client's player replies.</summary>
    public int Rank;
    public int Embassy;
    /// <summary>Marked "cheater" in web.json: its game sessions may use the cheat window.</summary>
    public bool Cheater;
    /// <summary>Diplomacy actions (bounty shares taken) on the day BountyActionsDay.</summary>
    public int BountyActions;
    public DateTime BountyActionsDay;
    /// <summary>Item id to quantity owned.</summary>
    public Dictionary<int, int> Inventory = new Dictionary<int, int>();
    /// <summary>Player ids of accepted friends.</summary>
    public List<int> Friends = new List<int>();
    /// <summary>Requests sent to this account and not yet accepted or rejected.</summary>
    public List<FriendRequest> FriendRequests = new List<FriendRequest>();
    /// <summary>Answers (accepted or rejected) to this account's own requests not yet seen.</summary>
    public int FriendResponses;
    /// <summary>Territory ids (campaigns) this account joined through join_territory.</summary>
    public List<int> JoinedTerritories = new List<int>();

    /// <summary>Total prestige: the sum of its parts.</summary>
    public int Prestige
    {
        get { return PrestigeCombat + PrestigeProduction + PrestigeFriend + PrestigeAchievements; }
    }

    /// <summary>
    /// The account's own territory id. The client reads a negative territory id as the self territory of the
    /// player whose id is its absolute value.
    /// </summary>
    public int HomeTerritoryID
    {
        get { return -UserID; }
    }
}

/// <summary>
/// All accounts. Lock guards every read and write: the web and game servers run on their own threads.
/// </summary>
public static class Accounts
{
    public static readonly object Lock = new object();

    private static List<Account> mAccounts = new List<Account>();
    private static List<Account.Message> mMessages = new List<Account.Message>();
    private static int mNextUserID = 1;
    private static int mNextMsgID = 1;

    public static IEnumerable<Account> All
    {
        get { return mAccounts; }
    }

    /// <summary>Every mail sent, in sending order.</summary>
    public static List<Account.Message> Messages
    {
        get { return mMessages; }
    }

    public static Account FindBySessionKey(string key)
    {
        if (string.IsNullOrEmpty(key))
        {
            return null;
        }
        return mAccounts.FirstOrDefault(a => a.SessionKey == key);
    }

    public static Account FindByID(int id)
    {
        return mAccounts.FirstOrDefault(a => a.UserID == id);
    }

    public static Account FindByEmail(string email)
    {
        return mAccounts.FirstOrDefault(a => string.Equals(a.Email, email, StringComparison.OrdinalIgnoreCase));
    }

    public static Account FindByName(string name)
    {
        return mAccounts.FirstOrDefault(a => string.Equals(a.UserName, name, StringComparison.OrdinalIgnoreCase));
    }

    /// <summary>
    /// Creates an account with the next player id and a fresh session key.
    /// </summary>
    public static Account Create(string email, string password, string userName)
    {
        Account account = new Account();
        account.UserID = mNextUserID++;
        account.Email = email;
        account.Password = password;
        account.UserName = userName;
        account.SessionKey = NewSessionKey();
        mAccounts.Add(account);
        return account;
    }

    public static string NewSessionKey()
    {
        return Guid.NewGuid().ToString("N");
    }

    public static Account.Message AddMessage(int senderID, int receiverID, string subject, string content, string command)
    {
        Account.Message message = new Account.Message();
        message.MsgID = mNextMsgID++;
        message.SenderID = senderID;
        message.ReceiverID = receiverID;
        message.Subject = subject ?? string.Empty;
        message.Content = content ?? string.Empty;
        message.Command = command ?? string.Empty;
        message.CreateDate = DateTime.UtcNow;
        mMessages.Add(message);
        return message;
    }

    /// <summary>
    /// Drops every account and mail (ServerHost.Start begins from the seed data each time).
    /// </summary>
    public static void Clear()
    {
        mAccounts.Clear();
        mMessages.Clear();
        mNextUserID = 1;
        mNextMsgID = 1;
    }
}
