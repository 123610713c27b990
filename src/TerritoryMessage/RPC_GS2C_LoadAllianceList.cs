/*
 * Replaces the territory's alliance list with the server's list and refreshes the player UI; a
 * context that is not a BrowseSession is ignored.
 */
using System.Collections.Generic;

namespace TerritoryMessage
{
    /// <summary>
    /// Every alliance of the territory, replacing the territory's alliance list.
    /// </summary>
    public class RPC_GS2C_LoadAllianceList : ZalviTix.MessageHandler
    {
        public List<Data_Alliance> listAlliance;

        public void Handle(object context)
        {
            BrowseSession session = context as BrowseSession;
            if (null == session)
            {
                return;
            }

            // Cleared before the null check, so a null list leaves no alliances at all rather than
            // the old ones.
            session.Territory.AllianceList.Clear();
            if (null != listAlliance)
            {
                session.Territory.AllianceList.AddRange(listAlliance);
            }
            GameData.GameLogic.updatePlayerUI();
        }
    }
}
