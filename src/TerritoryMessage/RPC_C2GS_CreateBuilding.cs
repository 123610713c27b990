/*
 * Request to place a new building of a given type at a position in a scene. The handler logs the
 * result and shows a message for known failure codes. Success and unknown codes show nothing, and
 * the handler changes no local state.
 */
using System;
using ZalviTix;
using SessionMessage;

namespace TerritoryMessage
{
    public class RPC_C2GS_CreateBuilding : RequestPackage
    {
        public RPC_C2GS_CreateBuilding()
        {
        }

        public int buildingType;
        public int scene;
        public int position;

        public override void Response(System.Object context, ZalviTix.ResponsePackage responsePackage)
        {
            BrowseSession session = context as BrowseSession;
            RPC_Response response = responsePackage as RPC_Response;
            if (session == null || response == null)
                return;
            UnityEngine.Debug.Log("RPC_GS2C_CreateBuilding response.result = " + response.result);
            // Codes mix signs: 1, 1001 and 2001 as well as -5 and -6 each have their own message.
            switch (response.result)
            {
                case 1://Not enough resource.
                    TUI.Msg("Not enough resource for construction." +  "result=" + response.result);
                    break;
                case 1001://DependentBuildingLimited.
                    TUI.Msg("failed, there are limit number by  DEPENDENT BUILDING!!!");
                    break;
                case 2001://DependentBuildingNotExist.
                    TUI.Msg("failed, there are not DEPENDENT BUILDING!!!");
                    break;
                case -5://Tile already occupied
                    TUI.Msg("Tile already occupied!");
                    break;
                case -6://Missing building upgrade data in Database!
                    TUI.Msg("Missing building upgrade data in Database!");
                    break;
                // Success (0) and any unlisted code end here without a message.
                default:
                    break;
            }
        }
    }
}
