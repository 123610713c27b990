/*
 * Knight requests for recall, rename, arrival at a target, return and colonizing, plus a plain
 * expedition-complete record. Each handler drops the response unless the context is a
 * BrowseSession and the response an RPC_Response. Recall and arrival only log failures. Rename,
 * return and colonize update local knight data, and rename and return also refresh the player UI.
 */
using System;
using ZalviTix;
using SessionMessage;

namespace TerritoryMessage
{
    public class RPC_C2GS_RecallKnight : RequestPackage
    {
        public RPC_C2GS_RecallKnight()
        {
        }

        public int knight;

        public int schemaAction;

        public override void Response(System.Object context, ZalviTix.ResponsePackage responsePackage)
        {
            BrowseSession session = context as BrowseSession;
            RPC_Response response = responsePackage as RPC_Response;
            if (session == null || response == null)
                return;

            // Success needs no local change here; the knight's status is left as it is.
            if (response.result != 0)
            {
                UnityEngine.Debug.Log("RPC_C2GS_RecallKnight error");
                return;
            }
        }
    }

    public class RPC_C2GS_RenameKnight : RequestPackage
    {
        public RPC_C2GS_RenameKnight()
        {
        }

        public int knightID;
        public string knightName;

        public override void Response(System.Object context, ZalviTix.ResponsePackage responsePackage)
        {
            BrowseSession session = context as BrowseSession;
            RPC_Response response = responsePackage as RPC_Response;
            if (session == null || response == null)
                return;

            if (response.result != 0)
            {
                UnityEngine.Debug.Log("RPC_C2GS_RenameKnight error");
                return;
            }

            // The knight is looked up in the global knight list, not in the session's territory
            // list, and renamed only after the server accepts.
            Data_Knight knight = GameData.Instance.mKnightList.Find((i) => { return i.ID == knightID; });
            if (knight != null)
            {
                knight.Name = knightName;
                GameData.GameLogic.updatePlayerUI();
            }
            else
            {
                UnityEngine.Debug.LogWarning(" data knight error");
            }
        }
    }

    public class RPC_C2GS_KnightArrivedTarget : RequestPackage
    {
        public RPC_C2GS_KnightArrivedTarget()
        {
        }

        public int knight;

        public int targetPosition;

        public int scene;

        public override void Response(System.Object context, ZalviTix.ResponsePackage responsePackage)
        {
            BrowseSession session = context as BrowseSession;
            RPC_Response response = responsePackage as RPC_Response;
            if (session == null || response == null)
                return;

            // Only failures are logged; success changes nothing locally.
            if (response.result != 0)
            {
                UnityEngine.Debug.Log("RPC_C2GS_KnightArrivedTarget error");
                return;
            }
        }
    }

    /// <summary>
    /// Plain data holding a knight and a target position; it is not a RequestPackage.
    /// </summary>
    public class RPC_GS2C_ExpeditionComplete
    {
        public int knight;
        public int targetPosition;
    }

    public class RPC_C2GS_KnightReturned : RequestPackage
    {
        public RPC_C2GS_KnightReturned()
        {
        }

        public int knight;

        public int targetPosition;

        public override void Response(System.Object context, ZalviTix.ResponsePackage responsePackage)
        {
            BrowseSession session = context as BrowseSession;
            RPC_Response response = responsePackage as RPC_Response;
            if (session == null || response == null)
                return;

            // The result code is not checked. A knight that is found is set to BeQuartered and
            // announced, and the UI refreshes even when no knight is found.
            int k = session.Territory.KnightList.FindIndex((i) => { return i.ID == knight; });
            if (k >= 0)
            {
                Data_Knight khight = session.Territory.KnightList[k];
                khight.Status = Enum_KnightStatus.BeQuartered;
				session.Territory.ShowNotifyText(khight.Name + " has returned.");
            }
            GameData.GameLogic.updatePlayerUI();
        }
    }

    public class RPC_C2GS_Colonize : RequestPackage
    {
        public RPC_C2GS_Colonize()
        {
        }

        public int knight;

        public int targetScene;

        public int targetPosition;

        public int buildingType;

        public override void Response(System.Object context, ZalviTix.ResponsePackage responsePackage)
        {
            BrowseSession session = context as BrowseSession;
            RPC_Response response = responsePackage as RPC_Response;
            if (session == null || response == null)
                return;

            if (response.result != 0)
            {
                UnityEngine.Debug.LogWarning("RPC_C2GS_Colonize error = "+ response.result);
                return;
            }

            // As with dispatch, the knight must exist in the territory, since its status is set
            // without a null check.
            Data_Knight k = session.Territory.FindKnight(knight);
            k.Status = Enum_KnightStatus.Construct;
        }
    }
}
