namespace TerritoryMessage
{
    /// <summary>
    /// The player's morale and temple bonus, with the seconds left before the temple takes
    /// another donation; the count starts on receipt.
    /// </summary>
    public class RPC_GS2C_UpdateMorale : ZalviTix.MessageHandler
    {
        public Data_MoraleBonus moraleBonus;

        public void Handle(object context)
        {
            BrowseSession session = context as BrowseSession;
            if (null == session)
            {
                return;
            }

            Territory territory = session.Territory;
            territory.UpdateMoraleBonus(moraleBonus);
            if (territory.mProtagonist.mData != null)
            {
                territory.mProtagonist.mData.Morale = (int)moraleBonus.Morale;
            }
            GameData.GameLogic.updatePlayerUI();
        }
    }
}
