namespace TerritoryMessage
{
    /// <summary>
    /// An upgrade has finished: the building takes its new data, the upgrade ends with its
    /// completion effect and leaves the territory.
    /// </summary>
    public class RPC_GS2C_BuildingUpgradeCompleted : ZalviTix.MessageHandler
    {
        public Data_Building building;

        public void Handle(object context)
        {
            BrowseSession session = context as BrowseSession;
            if (null == session)
            {
                return;
            }

            Territory territory = session.Territory;
            BuildingUpgrading upgrading = territory.GetBuildingUpgradingByID(building.ID);
            if (upgrading != null)
            {
                // End shows the effect and the notice for the level the building had before.
                upgrading.End();
                territory.RemoveBuildingUpgrading(upgrading);
            }

            territory.UpdateBuilding(building);

            if (NewBuildingMgr.Mgr != null && GameData.GameLogic.CurrentTerritory == territory)
            {
                NewBuildingMgr.Mgr.BuildCompleted(building.ID, building.Level);
            }
            GameData.GameLogic.OnBuildingChanged(territory);
            GameData.GameLogic.updatePlayerUI();
        }
    }
}
