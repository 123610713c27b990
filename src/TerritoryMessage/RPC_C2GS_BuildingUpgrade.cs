/*
 * Request to upgrade a building to a level. Its handler shows a notice for every result:
 * "Upgrading" on 0, a resource shortage on 2, and the raw code otherwise.
 */
using System;
using ZalviTix;
using SessionMessage;

namespace TerritoryMessage
{
    public class RPC_C2GS_BuildingUpgrade : RequestPackage
    {
        public RPC_C2GS_BuildingUpgrade()
        {
        }

        public int buildingid;
        public int level;

        public override void Response(System.Object context, ZalviTix.ResponsePackage responsePackage)
        {
            BrowseSession session = context as BrowseSession;
            RPC_Response response = responsePackage as RPC_Response;
            if (session == null || response == null)
                return;
            // Code 2 means too few resources only here; production uses 3 and construction uses 1,
            // so keep them apart.
            switch (response.result)
            {
                case 0:
                    GameData.GameLogic.ShowNotify("Upgrading");
                    break;
                case 2:
                    GameData.GameLogic.ShowNotify("No enough resource ");
                    break;
                default:
                    GameData.GameLogic.ShowNotify("Upgrading failed! faild response.result is "+ response.result);
                    break;
            }
        }
    }
}
