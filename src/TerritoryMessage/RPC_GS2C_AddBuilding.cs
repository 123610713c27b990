namespace TerritoryMessage
{
    /// <summary>
    /// A new building in the territory. It joins the building map and, when its territory is on
    /// screen, the scene; a building already held is refreshed instead.
    /// </summary>
    public class RPC_GS2C_AddBuilding : ZalviTix.MessageHandler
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
            // A building already held is only refreshed, so it never gets a second scene object.
            if (!known)
            {
                GameData.GameLogic.AddBuilding(territory, union);
            }
            GameData.GameLogic.OnBuildingChanged(territory);
            GameData.GameLogic.updatePlayerUI();
        }
    }
}
