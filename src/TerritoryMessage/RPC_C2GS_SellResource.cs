/*
 * Three resource-exchange requests: sell, buy, and fetch the exchange number. Sell and buy add
 * their resource amount to the protagonist's ExchangeNumber on success. The fetch request
 * overwrites ExchangeNumber with the result code itself when that code is zero or more. Each
 * success refreshes the player UI, and each failure shows a notice.
 */
using System;
using ZalviTix;
using UnityEngine;
using SessionMessage;

namespace TerritoryMessage
{
    public class RPC_C2GS_SellResource : RequestPackage
    {
        public RPC_C2GS_SellResource()
        {
        }

        public int nResourceType;
        public int nResourceNumber;

        public override void Response(System.Object context, ZalviTix.ResponsePackage responsePackage)
        {
            BrowseSession session = context as BrowseSession;
            RPC_Response response = responsePackage as RPC_Response;
            if (session == null || response == null)
                return;
            if ( response.result != 0 )
            {
                GameData.GameLogic.ShowNotify("SellResource failed!");
                return;
            }
            // Selling adds nResourceNumber to ExchangeNumber, just as buying does; for example, an
            // ExchangeNumber of 10 and a sale of 5 gives 15.
            GameData.Instance.mProtagonist.ExchangeNumber += nResourceNumber;
            GameData.GameLogic.updatePlayerUI();
        }
    }

    public class RPC_C2GS_BuyResource : RequestPackage
    {
        public RPC_C2GS_BuyResource()
        {
        }

        public int nResourceType;
        public int nResourceNumber;

        public override void Response(System.Object context, ZalviTix.ResponsePackage responsePackage)
        {
            BrowseSession session = context as BrowseSession;
            RPC_Response response = responsePackage as RPC_Response;
            if (session == null || response == null)
                return;
            if ( response.result != 0 )
            {
                // Unlike the sell failure, this notice includes the code.
                GameData.GameLogic.ShowNotify(string.Format("BuyResource failed! Error Code={0}", response.result));
                return;
            }
            GameData.Instance.mProtagonist.ExchangeNumber += nResourceNumber;
            GameData.GameLogic.updatePlayerUI();
        }
    }

    public class RPC_C2GS_ExchangeNumber : RequestPackage
    {
        public RPC_C2GS_ExchangeNumber()
        {
        }

        public override void Response(System.Object context, ZalviTix.ResponsePackage responsePackage)
        {
            BrowseSession session = context as BrowseSession;
            RPC_Response response = responsePackage as RPC_Response;
            if (session == null || response == null)
                return;
            // Here result is a value, not a status, and only negative numbers mean failure; for
            // example, result 7 sets ExchangeNumber to 7, and 0 is a valid count.
            if ( response.result < 0 )
            {
                GameData.GameLogic.ShowNotify("Get ExchangeNumber failed!");
                return;
            }
            GameData.Instance.mProtagonist.ExchangeNumber = response.result;
            GameData.GameLogic.updatePlayerUI();
        }
    }

}
