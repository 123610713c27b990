namespace TerritoryMessage
{
    /// <summary>
    /// New data for one building. A known building takes the data, which also refreshes its scene
    /// object; an unknown one is added as in RPC_GS2C_AddBuilding.
    /// </summary>
    public class RPC_GS2C_UpdateBuilding : ZalviTix.MessageHandler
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
            bool known = territory.mBuildingMap.ContainsKey(building.ID);
            BuildingUnion union = territory.UpdateBuilding(building);
            if (!known)
            {
                GameData.GameLogic.AddBuilding(territory, union);
            }

            GameData.GameLogic.OnBuildingChanged(territory);
            GameData.GameLogic.updatePlayerUI();
        }
    }
}
