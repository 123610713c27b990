/*
 * Request to change the tax rate. On success the sent rate is stored on the protagonist's data and
 * the UI refreshes; failures are only logged as warnings.
 */
using System;
using ZalviTix;
using SessionMessage;

namespace TerritoryMessage
{
    public class RPC_C2GS_ResetTaxRate : RequestPackage
    {
        public RPC_C2GS_ResetTaxRate()
        {
        }

        public float taxRate;

        public override void Response(System.Object context, ZalviTix.ResponsePackage responsePackage)
        {
            BrowseSession session = context as BrowseSession;
            RPC_Response response = responsePackage as RPC_Response;
            if (session == null || response == null)
                return;

            if (response.result == 0)
            {
                // The rate comes from the request field and is applied only after the server
                // accepts it.
                GameData.Instance.mProtagonist.mData.TaxRate = taxRate;
                GameData.GameLogic.updatePlayerUI();
            }
            else
            {
                UnityEngine.Debug.LogWarning("RPC_C2GS_ResetTaxRate error = "+ response.result);
            }
        }
    }
}
