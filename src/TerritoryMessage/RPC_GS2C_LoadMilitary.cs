using System.Collections.Generic;

namespace TerritoryMessage
{
    /// <summary>
    /// The troops held by each military building of the territory. The list replaces the
    /// territory's military list.
    /// </summary>
    public class RPC_GS2C_LoadMilitary : ZalviTix.MessageHandler
    {
        public List<Data_Military> listMilitary;

        public void Handle(object context)
        {
            BrowseSession session = context as BrowseSession;
            if (null == session)
            {
                return;
            }

            session.Territory.MilitaryList.Clear();
            if (null != listMilitary)
            {
                session.Territory.MilitaryList.AddRange(listMilitary);
            }
            GameData.GameLogic.updatePlayerUI();
        }
    }
}
