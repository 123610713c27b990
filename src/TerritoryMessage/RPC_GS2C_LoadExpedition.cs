namespace TerritoryMessage
{
    /// <summary>
    /// One expedition that has set out or changed. It replaces the expedition of the same knight
    /// and gets its troop on the map.
    /// </summary>
    public class RPC_GS2C_LoadExpedition : ZalviTix.MessageHandler
    {
        public Data_Expedition expedition;

        public void Handle(object context)
        {
            BrowseSession session = context as BrowseSession;
            if (null == session)
            {
                return;
            }

            session.Territory.AddExpedition(expedition);
            GameData.GameLogic.CreateTroop(expedition);
            GameData.GameLogic.OnLoadPlayerExpedition(session.Territory);
            GameData.GameLogic.updatePlayerUI();
        }
    }
}
