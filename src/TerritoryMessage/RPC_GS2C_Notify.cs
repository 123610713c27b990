namespace TerritoryMessage
{
    /// <summary>
    /// A notice for the player (alliance events, conquest countdown, rewards...), shown as
    /// notify text. The views are refreshed, since most notices follow a change of state.
    /// </summary>
    public class RPC_GS2C_Notify : ZalviTix.MessageHandler
    {
        public Enum_NotifyType type;
        public string content;

        public void Handle(object context)
        {
            BrowseSession session = context as BrowseSession;
            if (null == session)
            {
                return;
            }

            if (!string.IsNullOrEmpty(content))
            {
                session.Territory.ShowNotifyText(content);
            }
            GameData.GameLogic.updatePlayerUI();
        }
    }
}
