namespace TerritoryMessage
{
    /// <summary>
    /// An upgrade or construction that has started. It is attached to its building, and the
    /// building manager queues its progress box when the territory is on screen.
    /// </summary>
    public class RPC_GS2C_AddBuildingUpgrading : ZalviTix.MessageHandler
    {
        public Data_BuildingUpgrading buildingUpgrading;

        public void Handle(object context)
        {
            BrowseSession session = context as BrowseSession;
            if (null == session)
            {
                return;
            }

            Territory territory = session.Territory;
            // An upgrade of a building the client does not hold is dropped.
            if (territory.AddBuildingUpgrading(buildingUpgrading) == null)
            {
                return;
            }

            if (NewBuildingMgr.Mgr != null && GameData.GameLogic.CurrentTerritory == territory)
            {
                GameData.GameLogic.AddBuildingUpgrading(buildingUpgrading);
            }
            GameData.GameLogic.updatePlayerUI();
        }
    }
}
