/*
 * Rebuilds the territory's building map from the server's full list, one UpdateBuilding call per
 * entry. It then reports the change once through OnBuildingChanged, after the whole list is in.
 */
using System.Collections.Generic;

namespace TerritoryMessage
{
    /// <summary>
    /// Every building of the territory. The building map is replaced by the list received.
    /// </summary>
    public class RPC_GS2C_LoadBuildingList : ZalviTix.MessageHandler
    {
        public List<Data_Building> listBuilding;

        public void Handle(object context)
        {
            BrowseSession session = context as BrowseSession;
            if (null == session)
            {
                return;
            }

            Territory territory = session.Territory;
            // Cleared first so buildings absent from the list do not survive the reload; a null
            // list leaves the map empty.
            territory.mBuildingMap.Clear();
            if (null != listBuilding)
            {
                foreach (Data_Building building in listBuilding)
                {
                    territory.UpdateBuilding(building);
                }
            }

            GameData.GameLogic.OnBuildingChanged(territory);
        }
    }
}
