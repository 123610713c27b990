namespace TerritoryMessage
{
    /// <summary>
    /// One player of the territory that has changed (victory points, alliance, peace period) or
    /// joined: replaces the entry with the same PlayerID, or adds it.
    /// </summary>
    public class RPC_GS2C_NotifyPlayerSimple : ZalviTix.MessageHandler
    {
        public Data_PlayerSimple player;

        public void Handle(object context)
        {
            BrowseSession session = context as BrowseSession;
            if (null == session)
            {
                return;
            }

            session.Territory.UpdatePlayer(player);
            GameData.GameLogic.updatePlayerUI();
        }
    }
}
