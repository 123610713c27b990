namespace TerritoryMessage
{
    /// <summary>
    /// New data for the player in this territory (resources, growth, tax, morale...), replacing
    /// the protagonist's data.
    /// </summary>
    public class RPC_GS2C_UpdatePlayerInfo : ZalviTix.MessageHandler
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
            GameData.GameLogic.updatePlayerUI();
        }
    }
}
