/*
 * Declares request packages for the ZalviTix RPC layer, one class per command, whose public fields
 * carry the request arguments. Most Response overrides cast the context to BrowseSession and the
 * reply to SessionMessage.RPC_Response, return if either cast fails, and then act only on result
 * 0. Many of them take no action even on success. Packages without an override leave reply
 * handling to the ZalviTix.RequestPackage base.
 */
namespace TerritoryMessage
{
    #region 设置超时间
    /// <summary>
    /// If the reply is successful and beTimeCheat is set, every upgrading building in the session's
    /// territory map gets its upgrade Duration set to 3. A false flag or a non-zero result changes
    /// nothing locally.
    /// </summary>
    public class RPC_C2GS_SetCheatTime : ZalviTix.RequestPackage
    {
        public bool beTimeCheat;

        public override void Response(object context, ZalviTix.ResponsePackage responsePackage)
        {
            // The as casts yield null on a type mismatch instead of throwing, which the check
            // below relies on.
            BrowseSession session = context as BrowseSession;
            SessionMessage.RPC_Response msg = responsePackage as SessionMessage.RPC_Response;

            if (session == null || msg == null)
                return;

            if (msg.result == 0)
            {
                if (beTimeCheat)
                {
                    // Each entry is a key/value pair; only values with a non-null mUpgrading are
                    // changed.
                    foreach (var alliance in session.Territory.mBuildingMap)
                    {
                        if (alliance.Value.mUpgrading != null)
                        {
                            alliance.Value.mUpgrading.mData.Duration = 3;
                        }
                    }
                }
            }
        }
    }
    #endregion

    #region 设置建筑立即建造
    /// <summary>
    /// Stores the requested flag in GameData only after a result of 0, so a failed request leaves
    /// the local flag as it was.
    /// </summary>
    public class RPC_C2GS_SetCheatConstructBuilding : ZalviTix.RequestPackage
    {
        public bool beCheat;

        public override void Response(object context, ZalviTix.ResponsePackage responsePackage)
        {
            BrowseSession session = context as BrowseSession;
            SessionMessage.RPC_Response msg = responsePackage as SessionMessage.RPC_Response;

            if (session == null || msg == null)
                return;

            if (msg.result == 0)
            {
                GameData.Instance.mBeConstructCheat = beCheat;
            }
        }
    }
    #endregion

    #region 重新计算玩家属性
    /// <summary>
    /// Has no fields; the command type alone is the request.
    /// </summary>
    public class RPC_C2GS_RecalculatePlayerBuildingEffect : ZalviTix.RequestPackage
    {
    }
    #endregion

    #region 模拟入侵
    public class RPC_C2GS_Incoming : ZalviTix.RequestPackage
    {
    }
    #endregion

    #region 立即打开战争迷雾
    /// <summary>
    /// On success, adds the open-fog quest task only when the territory reports quests as usable;
    /// Response does not read scene or position.
    /// </summary>
    public class RPC_C2GS_OpenFog : ZalviTix.RequestPackage
    {
        public int scene;
        public int position;
        public override void Response(object context, ZalviTix.ResponsePackage responsePackage)
        {
            BrowseSession session = context as BrowseSession;
            SessionMessage.RPC_Response msg = responsePackage as SessionMessage.RPC_Response;

            if (session == null || msg == null)
                return;

            // Here default comes before case 0, but the order of switch sections does not matter
            // in C#, so every non-zero result is ignored.
            switch (msg.result)
            {
                default:
                    break;

                case 0:
                    if (session.Territory.IsQuestUsable)
                    {
                        QuestManager.Singleton.AddTask_OpenFog();
                    }
                    break;
            }
        }
    }

    #endregion

    #region 立即显示战争迷雾
    /// <summary>
    /// Has no Response override, so the base class handles the reply.
    /// </summary>
    public class RPC_C2GS_ClearFog : ZalviTix.RequestPackage
    {
        public int scene;
    }

    #endregion

    #region 重命名要塞
    /// <summary>
    /// On success, renames the matching fortress locally and refreshes the player UI; results 1 and
    /// 2 take no action, the same as any other non-zero result.
    /// </summary>
    public class RPC_C2GS_RenameFortress : ZalviTix.RequestPackage
    {
        /// <summary>
        /// The new name is written locally only when the reply returns 0, so the local name changes
        /// only on success.
        /// </summary>
        public string newName;
        public int buildingID;
        public int scene;

        public override void Response(object context, ZalviTix.ResponsePackage responsePackage)
        {
            BrowseSession session = context as BrowseSession;
            SessionMessage.RPC_Response msg = responsePackage as SessionMessage.RPC_Response;

            if (session == null || msg == null)
                return;

            switch (msg.result)
            {
                case 0:
                    // A match needs all four: the same ID, the current territory's ID, the same
                    // scene number after casting Scene to int, and the Fortress type; if nothing
                    // matches, nothing changes.
                    BuildingUnion building = session.Territory.FindBuilding(i => i.ID == buildingID && i.Territory == GameData.GameLogic.CurrentTerritory.TerritoryData.ID && (int)i.Scene == scene && i.Type == BuildingType.Fortress);
                    if (building != null)
                    {
                        building.mData.Name = newName;
                        GameData.GameLogic.updatePlayerUI();
                    }
                    break;

                case 1:
                    break;

                case 2:
                    break;
                default:
                    break;
            }
        }
    }
    #endregion

    #region quest相关命令

    /// <summary>
    /// Has no fields and no Response override, so the base class handles the reply.
    /// </summary>
    public class RPC_C2GS_GetQuestList : ZalviTix.RequestPackage
    {
    }

    public class RPC_C2GS_AcceptQuest : ZalviTix.RequestPackage
    {
        public string questKey;
    }

    /// <summary>
    /// Only a pickup with result 0 removes the quest from QuestManager by its key; any other result
    /// keeps it.
    /// </summary>
    public class RPC_C2GS_PickupReward : ZalviTix.RequestPackage
    {
        public string questKey;

        public override void Response(object context, ZalviTix.ResponsePackage responsePackage)
        {
            BrowseSession session = context as BrowseSession;
            SessionMessage.RPC_Response msg = responsePackage as SessionMessage.RPC_Response;

            if (session == null || msg == null)
                return;

            switch (msg.result)
            {
                default:
                    break;

                case 0:
                    QuestManager.Singleton.DeleteQuest(questKey);
                    break;
            }
        }
    }

    public class RPC_C2GS_BrowseQuest : ZalviTix.RequestPackage
    {
        public string questKey;
    }

    public class RPC_C2GS_TriggerQuest : ZalviTix.RequestPackage
    {
        public string questKey;
        public string triggerKey;
    }

    public class RPC_C2GS_OpenNewQuest : ZalviTix.RequestPackage
    {
        public string questKey;
    }

    public class RPC_C2GS_CheckQuestFinish : ZalviTix.RequestPackage
    {
        public string questKey;
    }

    public class RPC_C2GS_AddQuestEncounter : ZalviTix.RequestPackage
    {
        public string questKey;
        public int actionEventIdex;
    }

    #endregion

    #region gm命令些
    /// <summary>
    /// Sends a free-text command string; the override only passes the reply on to the base
    /// Response.
    /// </summary>
    public class PRC_C2GS_Command : ZalviTix.RequestPackage
    {
        public string command;

        public override void Response(object context, ZalviTix.ResponsePackage responsePackage)
        {
            base.Response(context, responsePackage);
        }

    }
    #endregion

    #region 存储XML到服务器
    /// <summary>
    /// Sends XML text as content under fileName, together with index; the reply has no local
    /// handling.
    /// </summary>
    public class PRC_C2GS_UploadXML : ZalviTix.RequestPackage
    {
        public int index;
        public string fileName;
        public string content;
    }
    #endregion

    #region 完成一个子任务
    /// <summary>
    /// Addresses a task by questKey plus taskIndex, the same pair that every AddTask package below
    /// carries.
    /// </summary>
    public class RPC_C2GS_FinishTask : ZalviTix.RequestPackage
    {
        public string questKey;
        public int taskIndex;
    }
    #endregion

    #region 添加子任务
    /// <summary>
    /// The AddTask packages share questKey and taskIndex and add fields for their task kind. Among
    /// their Response overrides, only this one acts on success, clearing the building selection
    /// through NewBuildingMgr.
    /// </summary>
    public class RPC_C2GS_AddTask_Rename : ZalviTix.RequestPackage
    {
        public string questKey;
        public int taskIndex;
        public int objID;

        public override void Response(object context, ZalviTix.ResponsePackage responsePackage)
        {
            BrowseSession session = context as BrowseSession;
            SessionMessage.RPC_Response msg = responsePackage as SessionMessage.RPC_Response;
            if (session == null || msg == null)
                return;

            switch (msg.result)
            {
                default:
                    break;
                case 0:
                    // The null is cast to BuildingSuper to choose that SetSelectBuilding overload.
                    NewBuildingMgr.Mgr.SetSelectBuilding((BuildingSuper) null);
                    break;
            }
        }
    }
    /// <summary>
    /// Build, Demolish, Train, Recruit, Visit, OpenFog, ExploreFog, Kill, Collect, CollectAtPos and
    /// both Number packages share one Response body: it checks the two casts and then does nothing
    /// for any result, success included.
    /// </summary>
    public class RPC_C2GS_AddTask_Build : ZalviTix.RequestPackage
    {
        public string questKey;
        public int taskIndex;
        public int objID;
        public int objLevel;

        public override void Response(object context, ZalviTix.ResponsePackage responsePackage)
        {
            BrowseSession session = context as BrowseSession;
            SessionMessage.RPC_Response msg = responsePackage as SessionMessage.RPC_Response;
            if (session == null || msg == null)
                return;

            switch (msg.result)
            {
                default:
                    break;

                case 0:
                    break;

            }
        }
    }
    public class RPC_C2GS_AddTask_Demolish : ZalviTix.RequestPackage
    {
        public string questKey;
        public int taskIndex;
        public int objID;
        public int objLevel;

        public override void Response(object context, ZalviTix.ResponsePackage responsePackage)
        {
            BrowseSession session = context as BrowseSession;
            SessionMessage.RPC_Response msg = responsePackage as SessionMessage.RPC_Response;
            if (session == null || msg == null)
                return;

            switch (msg.result)
            {
                default:
                    break;

                case 0:
                    break;

            }
        }
    }
    public class RPC_C2GS_AddTask_Train : ZalviTix.RequestPackage
    {
        public string questKey;
        public int taskIndex;
        public int objID;
        public int addCount;

        public override void Response(object context, ZalviTix.ResponsePackage responsePackage)
        {
            BrowseSession session = context as BrowseSession;
            SessionMessage.RPC_Response msg = responsePackage as SessionMessage.RPC_Response;
            if (session == null || msg == null)
                return;

            switch (msg.result)
            {
                default:
                    break;

                case 0:
                    break;

            }
        }
    }
    public class RPC_C2GS_AddTask_Recruit : ZalviTix.RequestPackage
    {
        public string questKey;
        public int taskIndex;
        public int objID;
        public int objLevel;

        public override void Response(object context, ZalviTix.ResponsePackage responsePackage)
        {
            BrowseSession session = context as BrowseSession;
            SessionMessage.RPC_Response msg = responsePackage as SessionMessage.RPC_Response;
            if (session == null || msg == null)
                return;

            switch (msg.result)
            {
                default:
                    break;

                case 0:
                    break;

            }
        }
    }
    public class RPC_C2GS_AddTask_Visit : ZalviTix.RequestPackage
    {
        public string questKey;
        public int taskIndex;
        public int objID;

        public override void Response(object context, ZalviTix.ResponsePackage responsePackage)
        {
            BrowseSession session = context as BrowseSession;
            SessionMessage.RPC_Response msg = responsePackage as SessionMessage.RPC_Response;
            if (session == null || msg == null)
                return;

            switch (msg.result)
            {
                default:
                    break;

                case 0:
                    break;

            }
        }
    }
    /// <summary>
    /// Needs only the task address and carries no object fields.
    /// </summary>
    public class RPC_C2GS_AddTask_OpenFog : ZalviTix.RequestPackage
    {
        public string questKey;
        public int taskIndex;

        public override void Response(object context, ZalviTix.ResponsePackage responsePackage)
        {
            BrowseSession session = context as BrowseSession;
            SessionMessage.RPC_Response msg = responsePackage as SessionMessage.RPC_Response;
            if (session == null || msg == null)
                return;

            switch (msg.result)
            {
                default:
                    break;

                case 0:
                    break;

            }
        }
    }
    /// <summary>
    /// Its Response override is empty, so it skips the session and reply checks and does nothing
    /// for any reply.
    /// </summary>
    public class RPC_C2GS_AddTask_AddFriend : ZalviTix.RequestPackage
    {
        public string questKey;
        public int taskIndex;
        public int friendCount;
        public override void Response(object context, ZalviTix.ResponsePackage responsePackage)
        {
        }
    }
    public class RPC_C2GS_AddTask_ExploreFog : ZalviTix.RequestPackage
    {
        public string questKey;
        public int taskIndex;

        public override void Response(object context, ZalviTix.ResponsePackage responsePackage)
        {
            BrowseSession session = context as BrowseSession;
            SessionMessage.RPC_Response msg = responsePackage as SessionMessage.RPC_Response;
            if (session == null || msg == null)
                return;

            switch (msg.result)
            {
                default:
                    break;

                case 0:
                    break;

            }
        }
    }
    /// <summary>
    /// Besides the task address, it identifies the enemy by objType, objID and objLevel and sends a
    /// count to add.
    /// </summary>
    public class RPC_C2GS_AddTask_Kill : ZalviTix.RequestPackage
    {
        public string questKey;
        public int taskIndex;
        public int objType; // 敌人类型 
        public int objID;
        public int objLevel;  // 敌人等级
        public int addCount; //数量

        public override void Response(object context, ZalviTix.ResponsePackage responsePackage)
        {
            BrowseSession session = context as BrowseSession;
            SessionMessage.RPC_Response msg = responsePackage as SessionMessage.RPC_Response;
            if (session == null || msg == null)
                return;

            switch (msg.result)
            {
                default:
                    break;

                case 0:
                    break;

            }
        }
    }
    /// <summary>
    /// Adds sceneID and a posx/posz map position to the Kill fields, and has no Response override.
    /// </summary>
    public class RPC_C2GS_AddTask_KillAtPos : ZalviTix.RequestPackage
    {
        public string questKey;
        public int taskIndex;
        public int objType; // 敌人类型 
        public int objID;
        public int objLevel;  // 敌人等级
        public int sceneID;
        public int posx;
        public int posz;
        public int addCount; //数量
    }
    /// <summary>
    /// Same shape as the Kill package, with objType giving a collection type.
    /// </summary>
    public class RPC_C2GS_AddTask_Collect : ZalviTix.RequestPackage
    {
        public string questKey;
        public int taskIndex;
        public int objType; // 采集类型 
        public int objID;
        public int objLevel;
        public int addCount; //数量

        public override void Response(object context, ZalviTix.ResponsePackage responsePackage)
        {
            BrowseSession session = context as BrowseSession;
            SessionMessage.RPC_Response msg = responsePackage as SessionMessage.RPC_Response;
            if (session == null || msg == null)
                return;

            switch (msg.result)
            {
                default:
                    break;

                case 0:
                    break;

            }
        }
    }
    /// <summary>
    /// Position variant of Collect; unlike KillAtPos, it overrides Response, but takes no action
    /// for any result.
    /// </summary>
    public class RPC_C2GS_AddTask_CollectAtPos : ZalviTix.RequestPackage
    {
        public string questKey;
        public int taskIndex;
        public int objType;
        public int objID;
        public int objLevel;
        public int sceneID;
        public int posx;
        public int posz;
        public int addCount; //数量

        public override void Response(object context, ZalviTix.ResponsePackage responsePackage)
        {
            BrowseSession session = context as BrowseSession;
            SessionMessage.RPC_Response msg = responsePackage as SessionMessage.RPC_Response;
            if (session == null || msg == null)
                return;

            switch (msg.result)
            {
                default:
                    break;

                case 0:
                    break;

            }
        }
    }

    public class RPC_C2GS_AddTask_Number : ZalviTix.RequestPackage
    {
        public string questKey;
        public int taskIndex;
        public int objType; // 任务类型
        public int objID;  // _ID
        public int objLevel; // 等级

        public override void Response(object context, ZalviTix.ResponsePackage responsePackage)
        {
            BrowseSession session = context as BrowseSession;
            SessionMessage.RPC_Response msg = responsePackage as SessionMessage.RPC_Response;
            if (session == null || msg == null)
                return;

            switch (msg.result)
            {
                default:
                    break;

                case 0:
                    break;

            }
        }        
    }

    /// <summary>
    /// Same fields and Response body as AddTask_Number; only the package type differs.
    /// </summary>
    public class RPC_C2GS_AddTask_Number_MinLevel : ZalviTix.RequestPackage
    {
        public string questKey;
        public int taskIndex;
        public int objType; // 任务类型
        public int objID;  // _ID
        public int objLevel; // 等级

        public override void Response(object context, ZalviTix.ResponsePackage responsePackage)
        {
            BrowseSession session = context as BrowseSession;
            SessionMessage.RPC_Response msg = responsePackage as SessionMessage.RPC_Response;
            if (session == null || msg == null)
                return;

            switch (msg.result)
            {
                default:
                    break;

                case 0:
                    break;

            }
        }
    }

    #endregion

    #region 清除玩家所有数据

    /// <summary>
    /// Unlike the others, it calls ClearComplete for any result once both casts succeed, so a
    /// non-zero result still runs the completion path.
    /// </summary>
    public class RPC_C2GS_ClearPlayerAllData : ZalviTix.RequestPackage
    {
        public int playerID;

        public override void Response(object context, ZalviTix.ResponsePackage responsePackage)
        {
            BrowseSession session = context as BrowseSession;
            SessionMessage.RPC_Response msg = responsePackage as SessionMessage.RPC_Response;

        
            if (session == null || msg == null)
                return;
            
            GameData.GameLogic.ClearComplete(session);
        }
    }

    #endregion

    #region 更新玩家状态
    public class RPC_C2GS_UpdatePlayerStatus : ZalviTix.RequestPackage
    {
        public int status;//ePlayerStateAdventure
    }

    #endregion

    #region 获取玩家出征信息
    /// <summary>
    /// Fieldless request with no Response override, like the other argument-free packages that
    /// follow.
    /// </summary>
    public class RPC_C2GS_GetPlayerOutRecord : ZalviTix.RequestPackage
    {
    }
    #endregion

    public class RPC_C2GS_EncounterEvent : ZalviTix.RequestPackage
    {
    }

    /// <summary>
    /// method and buildingID are sent with the request, and the reply has no local handling.
    /// </summary>
    public class RPC_C2GS_BountyModify : ZalviTix.RequestPackage
    {
        public int method;
        public int buildingID;
    }


    #region 悬赏事件统一：接受/完成
    /// <summary>
    /// BountyEventType defines only DEFAULT = 0, the same value the field comment gives for
    /// accepting.
    /// </summary>
    public class RPC_C2GS_BountyEvent : ZalviTix.RequestPackage
    {
        public int type;    // 0, 接受事件; 1, 完成事件  
        public int buildingID;

        public static class BountyEventType
        {
            public const int DEFAULT = 0;
        }

    }
    #endregion

    #region 提升士气
    /// <summary>
    /// gold is the amount sent with the request; the reply has no local handling.
    /// </summary>
    public class RPC_C2GS_BoostMorale : ZalviTix.RequestPackage
    {
        public int gold;
    }
    #endregion

    public class RPC_C2GS_GetMorale : ZalviTix.RequestPackage
    {
    }

    public class RPC_C2GS_GetRankVictory : ZalviTix.RequestPackage
    {
    }

    public class RPC_C2GS_SendChatMessage : ZalviTix.RequestPackage
    {
        public PlayerServerMessage.ChatMessage message;
    }

    public class RPC_C2GS_RefreshPlayerResourceSystem : ZalviTix.RequestPackage
    {
    }

    #region 转发一条Http请求到中立网站
    /// <summary>
    /// Relays a JSON request and passes a Data_ResponseData, together with JsonContext, to
    /// GSRequesterManager.Current. The JsonIgnore attribute keeps JsonContext out of JSON
    /// serialization.
    /// </summary>
    public class RPC_C2GS_JsonRequest : ZalviTix.RequestPackage
    {
        public string JsonParam;

        [ org.vxwo.csharp.json.JsonIgnore]
        public object JsonContext;

        public override void Response(object context, ZalviTix.ResponsePackage responsePackage)
        {
            BrowseSession session = context as BrowseSession;
            SessionMessage.RPC_Response msg = responsePackage as SessionMessage.RPC_Response;

            // If either cast fails, it logs a warning and returns without calling CompleteRequest.
            if (session == null || msg == null)
            {
                UnityEngine.Debug.LogWarning("RPC_C2GS_JsonRequest error = " + (msg != null ? msg.result.ToString() : "null"));
                return;
            }

            string str = "RPC_C2GS_JsonRequest request: " + JsonParam;
            // The request parameters and raw response text are logged for every reply that passes
            // the casts, failures included.
            UnityEngine.Debug.Log(str);
            str = "RPC_C2GS_JsonRequest response: " +msg.contextString;
            UnityEngine.Debug.Log(str);

            Data_ResponseData res;

            // Any non-zero result becomes a failed response with the message Time Out and an empty
            // JsonValue; only result 0 parses contextString.
            if (msg.result != 0)
            {
                res = new Data_ResponseData()
                      {
                          Success = false,
                          Message = "Time Out",
                          JsonValue = string.Empty,
                      };
            }
            else
            {

                res = org.vxwo.csharp.json.JsonTool.Deserialize<Data_ResponseData>(msg.contextString);
            }

            // If no requester manager is current, the response is not delivered anywhere.
            if (SessionMessage.GSRequesterManager.Current != null)
            {
                SessionMessage.GSRequesterManager.Current.CompleteRequest(JsonContext, res);
            }

        }

    }
    #endregion


    public class RPC_C2GS_StopPraceTreaty : ZalviTix.RequestPackage
    {

    }



    /// <summary>
    /// Identifies the building by buildingId and has no Response override.
    /// </summary>
    public class RPC_C2GS_BuildingQuickSpeedUp : ZalviTix.RequestPackage
    {
        public int buildingId;
    }

}
