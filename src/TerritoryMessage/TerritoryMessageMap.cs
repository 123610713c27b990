/*
 * Message map for territory sessions. A single static instance is built by a private constructor
 * that registers, through AddType, the message types that territory sessions use. The list covers
 * session replies and information, metadata, territory, building, military, knight and expedition
 * loading, trade prices, reports, fog of war, quests, time, incoming armies, morale, ranks,
 * values, items and alliances. A new territory message type is registered by adding an AddType
 * line in this constructor.
 */
using SessionMessage;

namespace TerritoryMessage
{
    /// <summary>
    /// Territory会话中通讯的消息映射表
    /// </summary>
    public class TerritoryMessageMap : MessageMap
    {
        /// <summary>
        /// Created once as a static field. The private constructor prevents other instances, so
        /// code shares this one Map.
        /// </summary>
        public static TerritoryMessageMap Map = new TerritoryMessageMap();

        private TerritoryMessageMap()
        {
            // 在这里内建了SessionType.Territory类型的Session会话中所有能够用到的消息映射。
            AddType(typeof(SessionMessage.RPC_Response));
            // Session-level types from the SessionMessage namespace are registered alongside the
            // territory ones, so territory sessions also take replies and session information.
            AddType(typeof(SessionMessage.RPC_GS2C_SessionInformation));

            // RPC_GS2C_MetadataData installs the static tables in GameData, and
            // RPC_GS2C_LoadTerritory stores the territory record.
            AddType(typeof(RPC_GS2C_MetadataData));
            AddType(typeof(RPC_GS2C_LoadTerritory));
            AddType(typeof(RPC_GS2C_LoginData));
            AddType(typeof(RPC_GS2C_LoadBuildingList));
            AddType(typeof(RPC_GS2C_LoadMilitary));
            AddType(typeof(RPC_GS2C_LoadBuildingUpgradingList));
            AddType(typeof(RPC_GS2C_LoadMilitaryProduction));
            AddType(typeof(RPC_GS2C_UpdateMilitaryProduction));
            AddType(typeof(RPC_GS2C_ProductMilitary));
            AddType(typeof(RPC_GS2C_ProductMilitaryComplete));
            AddType(typeof(RPC_GS2C_DismissMilitary));
            AddType(typeof(RPC_GS2C_UpdatePlayerInfo));
            AddType(typeof(RPC_GS2C_LoadAllPlayerList));
            AddType(typeof(RPC_GS2C_NotifyPlayerSimple));

            AddType(typeof(RPC_GS2C_AddBuildingUpgrading));
            AddType(typeof(RPC_GS2C_AddBuilding));
            AddType(typeof(RPC_GS2C_UpdateBuilding));
            AddType(typeof(RPC_GS2C_RemoveBuilding));
            AddType(typeof(RPC_GS2C_BuildingUpgradeCompleted));

            AddType(typeof(RPC_GS2C_LoadPlayerKnightList));
            // 勇士相关
            AddType(typeof(RPC_GS2C_LoadPlayerExpeditionList));
            AddType(typeof(RPC_GS2C_LoadDataOver));
            AddType(typeof(RPC_GS2C_LoadExpedition));
            AddType(typeof(RPC_GS2C_AddKnight));
            AddType(typeof(RPC_GS2C_UpdateKnightData));
            AddType(typeof(RPC_GS2C_LoadPlayerCandidateKnightList));
            AddType(typeof(RPC_GS2C_LoadPlayerCandidateKnightRefreshTime));
            // 交易
            AddType(typeof(RPC_GS2C_RequestExchangePriceList));

            AddType(typeof(RPC_GS2C_KillGuards));

            //战报
            AddType(typeof(RPC_GS2C_NewReport));
            AddType(typeof(RPC_GS2C_ReportTitle));
            AddType(typeof(RPC_GS2C_ReportData));
            AddType(typeof(RPC_GS2C_ReportNewCount));
            AddType(typeof(RPC_GS2C_ReportDataForScout));

            // 迷雾
            AddType(typeof(RPC_GS2C_Fog));
            AddType(typeof(RPC_GS2C_FogUpdate));
            AddType(typeof(RPC_GS2C_SendArmy_Fprtress));
            // 清理数据
            AddType(typeof(RPC_C2GS_ClearPlayerAllData));

            //记录发送的数据
            AddType(typeof(RPC_GS2C_SendOutRecordData));

            // RPC_GS2C_MessageAlert shows server popup text, and the quest messages follow it.
            AddType(typeof(RPC_GS2C_MessageAlert));
            AddType(typeof(RPC_GS2C_SendQuest));
            AddType(typeof(RPC_GS2C_NewQuest));
            AddType(typeof(RPC_GS2C_UpdateQuestTask));
            AddType(typeof(RPC_GS2C_UpdateQuestTrigger));

            // Time
            AddType(typeof(RPC_GS2C_AdjustTime));
            AddType(typeof(RPC_GS2C_DefaultFirstScene));


            // 军队来袭
            AddType(typeof(RPC_GS2C_Incoming));
            // 士气
            AddType(typeof(RPC_GS2C_UpdateMorale));
            // 玩家排行
            AddType(typeof(RPC_GS2C_SendRank));

            AddType(typeof(RPC_GS2C_UpdateValue));
            AddType(typeof(RPC_GS2C_UpdateItem));

            // 联盟相关
            AddType(typeof(RPC_GS2C_SyncAllianceInfo));

			// Knight level-up, general notifications and the alliance list complete the registered
			// set.
			AddType(typeof(RPC_GS2C_KnightLevelUp));
            AddType(typeof(RPC_GS2C_Notify));
            AddType(typeof(RPC_GS2C_LoadAllianceList));
        }
    }
}
