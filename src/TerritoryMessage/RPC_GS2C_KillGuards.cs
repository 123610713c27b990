/*
 * Copies one building's surviving guard counts onto that building's military entry in the
 * session's territory, creating and listing the entry when none exists, then refreshes the player
 * UI.
 */
namespace TerritoryMessage
{
    /// <summary>
    /// The guards left at a building after a fight. They become that building's troops in the
    /// territory's military list.
    /// </summary>
    public class RPC_GS2C_KillGuards : ZalviTix.MessageHandler
    {
        public Data_Guards guards;

        public void Handle(object context)
        {
            BrowseSession session = context as BrowseSession;
            if (null == session)
            {
                return;
            }

            Data_Military military = session.Territory.GetMilitaryByBuildingID(guards.Building);
            // When the building has no entry yet, a new one carrying the guards' territory and
            // building is added to MilitaryList.
            if (military == null)
            {
                military = new Data_Military();
                military.Territory = guards.Territory;
                military.BuildingID = guards.Building;
                session.Territory.MilitaryList.Add(military);
            }
            // Counts are overwritten, not summed, so the entry matches the reported guards.
            military.Swordsmen = guards.Swordsmen;
            military.Archers = guards.Archers;
            military.Crossbow = guards.Crossbow;
            military.Cavalry = guards.Cavalry;
            military.Halbert = guards.Halbert;
            military.Knights = guards.Knights;
            military.Cannons = guards.Cannons;
            military.Barbarians = guards.Barbarians;
            GameData.GameLogic.updatePlayerUI();
        }
    }
}
