namespace TerritoryMessage
{
    /// <summary>
    /// A building that no longer stands, named by its ID.
    /// </summary>
    public class RPC_GS2C_RemoveBuilding : ZalviTix.MessageHandler
    {
        public int buildingID;

        public void Handle(object context)
        {
            BrowseSession session = context as BrowseSession;
            if (null == session)
            {
                return;
            }

            Territory territory = session.Territory;
            territory.RemoveBuilding(buildingID);

            GameData.GameLogic.OnBuildingChanged(territory);
            GameData.GameLogic.updatePlayerUI();
        }
    }
}
