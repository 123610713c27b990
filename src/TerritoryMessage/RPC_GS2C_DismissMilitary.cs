namespace TerritoryMessage
{
    /// <summary>
    /// Troops dismissed from a building: the building's troops after the dismissal, the troop
    /// type and the number dismissed.
    /// </summary>
    public class RPC_GS2C_DismissMilitary : ZalviTix.MessageHandler
    {
        public Data_Military military;
        public Enum_MilitaryType militaryType;
        public int militaryNumber;

        public void Handle(object context)
        {
            BrowseSession session = context as BrowseSession;
            if (null == session)
            {
                return;
            }

            Territory territory = session.Territory;
            territory.UpdateMilitary(military);

            if (NewBuildingMgr.Mgr != null && GameData.GameLogic.CurrentTerritory == territory)
            {
                NewBuildingMgr.Mgr.DismissMilitary(military.BuildingID, militaryType, militaryNumber);
            }
            GameData.GameLogic.updatePlayerUI();
        }
    }
}
