namespace TerritoryMessage
{
    /// <summary>
    /// The player's alliance page and member list, kept on the territory for the alliance
    /// windows.
    /// </summary>
    public class RPC_GS2C_SyncAllianceInfo : ZalviTix.MessageHandler
    {
        public JsonSyn.SyncAllianceResult allianceData;

        public void Handle(object context)
        {
            BrowseSession session = context as BrowseSession;
            if (null == session)
            {
                return;
            }

            session.Territory.AllianceData = null != allianceData ? allianceData : new JsonSyn.SyncAllianceResult();
            GameData.GameLogic.updatePlayerUI();
        }
    }
}
