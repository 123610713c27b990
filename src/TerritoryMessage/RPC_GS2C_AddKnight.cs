namespace TerritoryMessage
{
    /// <summary>
    /// A knight who has joined the player, for example after recruiting.
    /// </summary>
    public class RPC_GS2C_AddKnight : ZalviTix.MessageHandler
    {
        public Data_Knight knight;

        public void Handle(object context)
        {
            BrowseSession session = context as BrowseSession;
            if (null == session)
            {
                return;
            }

            session.Territory.UpdateKnight(knight);
            GameData.GameLogic.updatePlayerUI();
        }
    }
}
