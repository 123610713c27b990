/*
 * Request to produce a number of troops of one type in a building. Its handler shows a resource
 * notice on result 3, the error code for any other nonzero result, and nothing on success.
 */
using System;
using ZalviTix;
using SessionMessage;

namespace TerritoryMessage
{
    public class RPC_C2GS_ProductMilitary : RequestPackage
    {
        public RPC_C2GS_ProductMilitary()
        {
        }

        public int nBuildingID;
        public int nMilitaryType;
        public int nMilitaryNumber;

        public override void Response(System.Object context, ZalviTix.ResponsePackage responsePackage)
        {
            BrowseSession session = context as BrowseSession;
            RPC_Response response = responsePackage as RPC_Response;
            if (session == null || response == null)
                return;

            // Here code 3, not 2, means too few resources.
            if (response.result == 3)
            {
                GameData.GameLogic.ShowNotify("No enough resource ");
            }
            else if (response.result != 0)
            {
                GameData.GameLogic.ShowNotify(string.Format("Error, please try again . Error Code = {0}",response.result));
            }
        }
    }
}
