/*
 * Request to demolish the building whose ID is in buildingid. Its handler logs the result and
 * shows a notice for every nonzero code: fixed text for 1000, localized texts for 1001 and 1002,
 * and a generic failure text otherwise.
 */
using System;
using ZalviTix;
using SessionMessage;

namespace TerritoryMessage
{
    public class RPC_C2GS_BuildingDemolish : RequestPackage
    {
        public RPC_C2GS_BuildingDemolish()
        {
        }

        public int buildingid;

        public override void Response(System.Object context, ZalviTix.ResponsePackage responsePackage)
        {
            BrowseSession session = context as BrowseSession;
            RPC_Response response = responsePackage as RPC_Response;
            // The context must be a BrowseSession; any other context is ignored.
            if (session == null || response == null)
                return;
            UnityEngine.Debug.Log("RPC_GS2C_BuildingDemolish" + response.result);
            switch (response.result)
            {
                // Success is only logged; no local building state changes here.
                case 0:
                    UnityEngine.Debug.Log("Demolish building: " + buildingid);
                   
                    break;
                case 1000:
                    GameData.GameLogic.ShowNotify("Demolish operation failed!, Must remove noble first.");
                    break;
                case 1001:
                    GameData.GameLogic.ShowNotify(GameData.Language["TEXT_DemolishBuildingFailed_RemoveKnight"]);
                    break;
                case 1002:
                    GameData.GameLogic.ShowNotify(GameData.Language["TEXT_DemolishBuildingFailed_OnlyOneKnightKeep"]);
                    break;
                default:
                    GameData.GameLogic.ShowNotify("demolish failed!");
                    break;
            }
        }
    }
}
