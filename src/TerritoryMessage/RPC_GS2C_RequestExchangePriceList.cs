using System.Collections.Generic;

namespace TerritoryMessage
{
    /// <summary>
    /// Current market prices, replacing the price table the trader reads.
    /// </summary>
    public class RPC_GS2C_RequestExchangePriceList : ZalviTix.MessageHandler
    {
        public List<Data_ExchangePrice> listExchangePrice;

        public void Handle(object context)
        {
            BrowseSession session = context as BrowseSession;
            if (null == session)
            {
                return;
            }

            GameData.Instance.mExchangePriceList = listExchangePrice;
            GameData.GameLogic.updatePlayerUI();
        }
    }
}
