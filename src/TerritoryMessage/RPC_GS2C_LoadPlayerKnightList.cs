using System.Collections.Generic;

namespace TerritoryMessage
{
    /// <summary>
    /// The player's knights in this territory. The list replaces the territory's knight list.
    /// </summary>
    public class RPC_GS2C_LoadPlayerKnightList : ZalviTix.MessageHandler
    {
        public List<Data_Knight> listKnight;

        public void Handle(object context)
        {
            BrowseSession session = context as BrowseSession;
            if (null == session)
            {
                return;
            }

            session.Territory.KnightList.Clear();
            if (null != listKnight)
            {
                session.Territory.KnightList.AddRange(listKnight);
            }
            GameData.GameLogic.updatePlayerUI();
        }
    }
}
