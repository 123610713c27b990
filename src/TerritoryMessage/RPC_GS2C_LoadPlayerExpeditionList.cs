using System.Collections.Generic;

namespace TerritoryMessage
{
    /// <summary>
    /// Every expedition under way in the territory, of all players. The list replaces the
    /// territory's expedition list, each expedition gets its troop on the map, and the
    /// incoming-attack tip is checked.
    /// </summary>
    public class RPC_GS2C_LoadPlayerExpeditionList : ZalviTix.MessageHandler
    {
        public List<Data_Expedition> listExpedition;

        public void Handle(object context)
        {
            BrowseSession session = context as BrowseSession;
            if (null == session)
            {
                return;
            }

            Territory territory = session.Territory;
            territory.PlayerExpeditionList.Clear();
            if (null != listExpedition)
            {
                foreach (Data_Expedition expedition in listExpedition)
                {
                    territory.AddExpedition(expedition);
                    GameData.GameLogic.CreateTroop(expedition);
                }
            }
            GameData.GameLogic.OnLoadPlayerExpedition(territory);
            GameData.GameLogic.updatePlayerUI();
        }
    }
}
