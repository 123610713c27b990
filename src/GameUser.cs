/*
 * Holds the local player's client-side state: identity fields, the list of territories and their
 * server addresses, a friend dictionary and a cache of brief player records, both keyed by player
 * ID. Territory entries come in through UpdatePlayerTerritoryList, LoadTerritory or
 * AddPlayerTerritoryNode; UpdatePlayerTerritoryList and EnterTerritory then open a BrowseSession
 * for each listed territory that has none yet. Name and image changes go to the server through
 * mSession, and only in the success callback update the cache, refresh the UI and raise
 * PlayerInfoChangeEvent. The GetPlayer lookups read FriendList first, then the cache, and on a
 * miss send a sample request and return an empty default, so the real value shows up only on a
 * later call once the cache holds it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Network;

/// <summary>
/// 玩家对象
/// </summary>
public class GameUser
{
    public PlayerSession mSession;
    /// <summary>
    /// Arguments are player ID, name and image string; raised by the rename, image change, friend
    /// list merge (new friends only) and AddSimplePlayerList paths.
    /// </summary>
    public event Action<int, string, string> PlayerInfoChangeEvent;
    public GameUser(GameData gamedata)
    {        
        // One PlayerSession per user object; every server request in this class goes through it.
        mSession = new PlayerSession(GameData.Instance);
    }

    /// <summary>
    /// 玩家的ID
    /// </summary>
	public int			mPlayer;
    /// <summary>
    /// 玩家的名称
    /// </summary>
    public String mUserName;

    /// <summary>
    /// 会话密钥
    /// </summary>
    public string mSessionKey;

    /// <summary>
    /// 全局服务器地址，这个有后台返回
    /// </summary>
    public List<Data_Distribute_TerritoryAndServer> mTerritoryDistributeList = new List<Data_Distribute_TerritoryAndServer>();

    /// <summary>
    /// Friend entries keyed by player ID; GetFriendList replaces or adds entries, and
    /// AddSimplePlayerList copies name, image, prestige and rank into an existing entry.
    /// </summary>
    public Dictionary<int, WSRFriendItem> FriendList = new Dictionary<int, WSRFriendItem>();

    /// <summary>
    /// Cache of brief player records keyed by player ID, filled by AddSimplePlayerList and emptied
    /// only by Clean.
    /// </summary>
    private Dictionary<int, WSRPlayerSampleList.PlayerItem> mSimplePlayerList = new Dictionary<int, WSRPlayerSampleList.PlayerItem>();

    /// <summary>
    /// 更新服务器的列表，一般是后台返回这个数据，需要和服务器进行交互，
    /// 进入到具体的服务器
    /// </summary>
    /// <param name="player"></param>
    /// <param name="list"></param>
    public void UpdatePlayerTerritoryList(Int32 player,List<Data_Distribute_TerritoryAndServer> list)
    {
        // Reads list.Count before anything else, so the list must not be null.
        UnityEngine.Debug.Log("RPC_GS2C_PlayerTerritoryList player=" + player + " ,Count=" + list.Count);

        mTerritoryDistributeList.Clear();
        // The field now refers to the caller's list object rather than a copy, so later
        // LoadTerritory and AddPlayerTerritoryNode calls change that same list.
        mTerritoryDistributeList  = list;

        // The UI refresh runs before the player check, so the new list is shown even when the ID
        // belongs to another player.
        GameData.GameLogic.updatePlayerUI();

        //还没进入游戏时，避免之前登录的玩家没有登出，而出现已经退出的玩家信息
        //对当前浏览列表进行过滤
        if (GameData.GameLogic.mUser.mPlayer != player)
        {
            // For a different player's list nothing is connected; the list itself has already been
            // stored.
            return;
        }
        //逐个连接服务器
        foreach (Data_Distribute_TerritoryAndServer node in mTerritoryDistributeList)
        {
            // A session is created and started only when the territory has none, so calling this
            // again does not open a second connection to the same server.
            Territory ter = GameData.GameLogic.getBrowseSession(node.ID);
            if (ter.Session == null)
            {
                ter.Session = new BrowseSession(GameData.Instance, ter);
                ter.Session.Start(node.IP, node.Port, GameData.GameLogic);
            }

        }

    }

    /// <summary>
    /// 加载地图列表
    /// </summary>
    /// <param name="territorys"></param>
    public void LoadTerritory(List<WSRTerritory> territorys)
    {
        for (int index = 0; index < territorys.Count; index++)
        {
            WSRTerritory t = territorys[index];
            // 如果没有这个数据，就创建
            if (mTerritoryDistributeList.Count(p=>p.ID == territorys[index].id) < 1)
            {
                Data_Distribute_TerritoryAndServer d = new Data_Distribute_TerritoryAndServer();
                d.ID = t.id;
                d.Name = t.name;
                // Type is set only when an entry is created: the first item of the input becomes
                // World and every later one Random, even if the first item already existed.
                // Updates leave Type as it was.
                d.Type = index > 0 ? DistributeType.Random : DistributeType.World;
                d.Status = t.status;
                d.IP = t.netaddr;
                d.Port = t.netport;
                // ServerName is the host and port joined by a colon and is rebuilt whenever they
                // change.
                d.ServerName = d.IP + ":" + d.Port;
                d.Joins = t.joins;
                d.Limit = t.limit;
                d.Active = t.active;
                // Only an isfull value of 2 marks the entry full; any other value counts as not
                // full.
                d.IsFull = t.isfull == 2;
                d.Start = t.start;

                mTerritoryDistributeList.Add(d);
            }
            else  // 更新数据
            {
                // The existing entry is edited in place, so anyone holding a reference to it sees
                // the new values.
                Data_Distribute_TerritoryAndServer cur = mTerritoryDistributeList.FirstOrDefault(p => p.ID == territorys[index].id);
                cur.ID = t.id;
                cur.Name = t.name;
                cur.Status = t.status;
                cur.IP = t.netaddr;
                cur.Port = t.netport;
                cur.ServerName = cur.IP + ":" + cur.Port;
                cur.Joins = t.joins;
                cur.Limit = t.limit;
                cur.Active = t.active;
                cur.IsFull = t.isfull == 2;
                cur.Start = t.start;
            }
        }

        // The UI is refreshed once, after the whole batch.
        GameData.GameLogic.updatePlayerUI();
    }

    /// <summary>
    /// Mode 1 connects only to territories with Limit of 1 or less, mode 2 only to those with Limit
    /// of 2 or more, and any other mode to all of them. Example: a territory with Limit 4 is
    /// skipped in mode 1 and connected in mode 2.
    /// </summary>
    public void EnterTerritory(int mode)
    {
        // An empty list means LoadTerritory or UpdatePlayerTerritoryList has not filled it yet.
        if (mTerritoryDistributeList == null || mTerritoryDistributeList.Count < 1)
        {
            UnityEngine.Debug.LogError("[EnterTerritory] fail because mTerritoryDistributeList is Empty! Check method [LoadTerritory] has been called");
            return;
        }
        foreach (Data_Distribute_TerritoryAndServer node in mTerritoryDistributeList)
        {
            if (mode == 1 && node.Limit > 1) continue;
            if (mode == 2 && node.Limit < 2) continue;
            Territory ter = GameData.GameLogic.getBrowseSession(node.ID);
            if (ter.Session == null)
            {
                ter.Session = new BrowseSession(GameData.Instance, ter);
                ter.Session.Start(node.IP, node.Port, GameData.GameLogic);
            }
        }
    }

    /// <summary>
    /// Replaces any entry with the same ID; the node is appended, so a replaced entry moves to the
    /// end of the list.
    /// </summary>
    public void AddPlayerTerritoryNode(Data_Distribute_TerritoryAndServer node)
    {
        foreach (Data_Distribute_TerritoryAndServer dis in mTerritoryDistributeList)
        {
            if (dis.ID == node.ID)
            {
                mTerritoryDistributeList.Remove(dis);
                // The break is needed because the foreach would throw on its next step after the
                // list was changed.
                break;
            }
        }
        mTerritoryDistributeList.Add(node);
    }

    public void ModifyUserName(string value)
    {        
        // b is the server's success flag; when it is false no local state changes.
        mSession.ModifyUserName(value, b =>
        {
            if (!b) return;
            mSession.mUserName = value;
            WSRPlayerSampleList.PlayerItem p;
            if (mSimplePlayerList.TryGetValue(mPlayer, out p))
            {
                p.name = value;
            }
            GameData.GameLogic.updatePlayerUI();
            if (PlayerInfoChangeEvent != null)
            {
                PlayerInfoChangeEvent(mPlayer, mSession.mUserName, mSession.mUserImage);
            }
            // Sends the new name to every browsed territory's session as a SycnPlayerName request
            // with a name parameter.
            foreach (Territory ter in GameData.GameLogic.BrowseTerritory)
            {
                SessionMessage.GSRequester req = new SessionMessage.GSRequester(
                    "SycnPlayerName", ter.Session);
                req.Paramater.AddParam("name", value);
                req.Request();
            }
        });
        
    }

    /// <summary>
    /// Applies the same local updates as ModifyUserName's success callback, but sends nothing to
    /// the server or to the territory sessions.
    /// </summary>
    public void ChangeLocalPlayerName(string name)
    {
        mSession.mUserName = name;
        WSRPlayerSampleList.PlayerItem p;
        if (mSimplePlayerList.TryGetValue(mPlayer, out p))
        {
            p.name = name;
        }
        GameData.GameLogic.updatePlayerUI();
        if (PlayerInfoChangeEvent != null)
        {
            PlayerInfoChangeEvent(mPlayer, mSession.mUserName, mSession.mUserImage);
        }
    }

    public void ModifyUserImage(int id)
    {
        mSession.ModifyUserImage(id, b =>
        {
            if (!b) return;
            // The image is stored as a number padded to two digits: 7 gives "07", 123 gives "123",
            // and 0 or a negative ID is stored as "01".
            mSession.mUserImage = string.Format("{0:D2}", id > 0 ? id : 1);
            WSRPlayerSampleList.PlayerItem p;
            if (mSimplePlayerList.TryGetValue(mPlayer, out p))
            {
                p.image = string.Format("{0:D2}", id > 0 ? id : 1);
            }
            GameData.GameLogic.updatePlayerUI();
            if (PlayerInfoChangeEvent != null)
            {
                PlayerInfoChangeEvent(mPlayer, mSession.mUserName, mSession.mUserImage);
            }
        });
    }

    public void AcceptFriendRequest(Int32 playerID)
    {
        mSession.AcceptFriendRequest(playerID,
            b =>
            {
                UnityEngine.Debug.LogError(string.Format("AcceptFriendRequest {0} error", playerID));
            });
    }

    public void RejectFriendRequest(Int32 playerID)
    {
        mSession.RejectFriendRequest(playerID,
           b =>
           {
               UnityEngine.Debug.LogWarning(string.Format("RejectFriendRequest {0} error", playerID));
           });
    }

    public void GetFriendList()
    {
        // Merges the server's list into FriendList without removing friends the reply no longer
        // contains.
        mSession.GetFriendList(list =>
        {
            foreach (WSRFriendItem f in list.players)
            {
                WSRFriendItem item;
                if (FriendList.TryGetValue(f.playerID, out item))
                {
                    // A known friend is only replaced; the cache is not touched and no event is
                    // raised.
                    FriendList[f.playerID] = f;
                }   
                else
                {
                    // A new friend also pushes its name, image and prestige into any cached record
                    // and raises the change event.
                    FriendList.Add(f.playerID, f);
                    WSRPlayerSampleList.PlayerItem p;
                    if (mSimplePlayerList.TryGetValue(f.playerID, out p))
                    {
                        p.name = f.name;
                        p.image = f.image;
                        p.prestige = f.prestige;
                    }
                    if (PlayerInfoChangeEvent != null)
                    {
                        PlayerInfoChangeEvent(f.playerID, f.name, f.image);
                    }
                }
            }
            // Refreshes the friend list window only if the window manager returns one.
            UI_FriendList window = UIWindowManager.Singleton.GetUIWindow<UI_FriendList>();
            if (window != null)
            {
                window.UpdateUIData();
            }
            // Passes the total number of friends held on GameData.GameLogic.mUser, not just the
            // number in this reply.
            QuestManager.Singleton.AddTask_AddFriend(GameData.GameLogic.mUser.FriendList.Count);
        });
    }

    public bool isFriend(int playerID)
    {
        return FriendList.ContainsKey(playerID);
    }

    /// <summary>
    /// Returns the live dictionary rather than a copy, so callers can change the cache directly.
    /// </summary>
    public Dictionary<int, WSRPlayerSampleList.PlayerItem> SimplePlayerList
    {
        get{ return mSimplePlayerList; }
    }

    /// <summary>
    /// A known player's record is updated field by field, which keeps the existing object;
    /// otherwise the passed object itself is stored. Friend entries get name, image, prestige and
    /// rank but not money, and the event is raised in every case.
    /// </summary>
    public void AddSimplePlayerList(WSRPlayerSampleList.PlayerItem player)
    {
        WSRPlayerSampleList.PlayerItem p;
        if (mSimplePlayerList.TryGetValue(player.playerID, out p))
        {
            p.playerID = player.playerID;
            p.name = player.name;
            p.image = player.image;
            p.prestige = player.prestige;
            p.rank = player.rank;
            p.money = player.money;
        }
        else
        {
            mSimplePlayerList.Add(player.playerID, player);
        }
        WSRFriendItem f;
        if (FriendList.TryGetValue(player.playerID, out f))
        {
            f.name = player.name;
            f.image = player.image;
            f.prestige = player.prestige;
            f.rank = player.rank;
        }
        if (PlayerInfoChangeEvent != null)
        {
            PlayerInfoChangeEvent(player.playerID, player.name, player.image);
        }
    }

    /// <summary>
    /// Friend entries win over cached records. On a miss a sample request is sent through
    /// GameData.GameLogic.mUser's session and an empty string is returned at once; the answer is
    /// available only on a later call.
    /// </summary>
    public string GetPlayerImage(int playerID)
    {
        WSRFriendItem f;
        if (FriendList.TryGetValue(playerID, out f))
        {
            return f.image;
        }
        WSRPlayerSampleList.PlayerItem p;
        if (SimplePlayerList.TryGetValue(playerID, out p))
        {
            return p.image;
        }
        PlayerSession psession = GameData.GameLogic.mUser.mSession;
        List<int> player_ids = new List<int>();
        player_ids.Add(playerID);
        psession.GetUserSample(player_ids);
        return string.Empty;
    }

    public string GetPlayerName(int playerID)
    {
        WSRFriendItem f;
        if (FriendList.TryGetValue(playerID, out f))
        {
            return f.name;
        }
        WSRPlayerSampleList.PlayerItem p;
        if (SimplePlayerList.TryGetValue(playerID, out p))
        {
            return p.name;
        }
        PlayerSession psession = GameData.GameLogic.mUser.mSession;
        List<int> player_ids = new List<int>();
        player_ids.Add(playerID);
        psession.GetUserSample(player_ids);
        return string.Empty;
    }

    /// <summary>
    /// Returns 0 on a miss, which callers cannot tell from a real prestige of 0.
    /// </summary>
    public int GetPlayerPrestige(int playerID)
    {
        WSRFriendItem f;
        if (FriendList.TryGetValue(playerID, out f))
        {
            return f.prestige;
        }
        WSRPlayerSampleList.PlayerItem p;
        if (SimplePlayerList.TryGetValue(playerID, out p))
        {
            return p.prestige;
        }

        PlayerSession psession = GameData.GameLogic.mUser.mSession;
        List<int> player_ids = new List<int>();
        player_ids.Add(playerID);
        psession.GetUserSample(player_ids);
        return 0;
    }

    public int GetPlayerPrestigeRank(int playerID)
    {
        WSRFriendItem f;
        if (FriendList.TryGetValue(playerID, out f))
        {
            return f.rank;
        }
        WSRPlayerSampleList.PlayerItem p;
        if (SimplePlayerList.TryGetValue(playerID, out p))
        {
            return p.rank;
        }

        PlayerSession psession = GameData.GameLogic.mUser.mSession;
        List<int> player_ids = new List<int>();
        player_ids.Add(playerID);
        psession.GetUserSample(player_ids);
        return 0;
    }

    /// <summary>
    /// Empties only the player cache; friends and territory list stay.
    /// </summary>
    public void Clean()
    {
        mSimplePlayerList.Clear();
    }



    /// <summary>
    /// 得到地图或者服务器的名称
    /// </summary>
    /// <param name="territoryId">地图或服务器Id</param>
    /// <returns>Campaign地图返回Campaign</returns>
    public string GetTerritoryName(Int32 territoryId)
    {
        // Find gives null when no entry has the ID, so any unknown ID yields "Campaign".
        Data_Distribute_TerritoryAndServer me =
            mTerritoryDistributeList.Find(i => i.ID == territoryId);
        if (me != null) return me.Name;
        return "Campaign";
    }
}
