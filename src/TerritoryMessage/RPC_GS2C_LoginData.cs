namespace TerritoryMessage
{
    /// <summary>
    /// The player's own data in this territory, sent after login: it becomes the territory's
    /// protagonist.
    /// </summary>
    public class RPC_GS2C_LoginData : ZalviTix.MessageHandler
    {
        public Data_Player player;

        public void Handle(object context)
        {
            BrowseSession session = context as BrowseSession;
            if (null == session)
            {
                return;
            }

            session.Territory.mProtagonist.mData = player;
            GameData.GameLogic.SetPlayerData(session.Territory.mProtagonist);
            GameData.GameLogic.updatePlayerUI();
        }
    }
}
