namespace TerritoryMessage
{
    /// <summary>
    /// Outcome of a knight's level-up: the knight's new data and a KnightLevelUpStatus value,
    /// which is shown to the player after the knight's name.
    /// </summary>
    public class RPC_GS2C_KnightLevelUp : ZalviTix.MessageHandler
    {
        public Data_Knight knight;
        public int status;

        public void Handle(object context)
        {
            BrowseSession session = context as BrowseSession;
            if (null == session)
            {
                return;
            }

            session.Territory.UpdateKnight(knight);
            session.Territory.ShowNotifyText(knight.Name + KnightLevelUpStatus.ToString(status));
            GameData.GameLogic.updatePlayerUI();
        }
    }
}
