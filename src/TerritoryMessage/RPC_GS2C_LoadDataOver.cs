namespace TerritoryMessage
{
    /// <summary>
    /// The server has sent all of the territory's data. The session counts as logged in from
    /// now on; the player's own empire is marked loaded, and after a reconnect the waiting
    /// dialog may close.
    /// </summary>
    public class RPC_GS2C_LoadDataOver : ZalviTix.MessageHandler
    {
        public void Handle(object context)
        {
            BrowseSession session = context as BrowseSession;
            if (null == session)
            {
                return;
            }

            // Read before NotifyCompleted, which makes every later load count as a reconnect.
            bool reconnected = session.IsReconnected();
            session.NotifyCompleted();

            Territory territory = session.Territory;
            if (territory.TerritoryData != null && territory.TerritoryData.TerritoryModel == 1 && !session.IsViewerMode)
            {
                GameData.GameLogic.OnEmpireLoadCompleted();
            }
            if (reconnected)
            {
                LoginState.ReConnectedFinish = true;
            }
            GameData.GameLogic.updatePlayerUI();
        }
    }
}
