using System.Collections.Generic;

namespace TerritoryMessage
{
    /// <summary>
    /// Every player of the territory in short form, replacing the territory's player list.
    /// </summary>
    public class RPC_GS2C_LoadAllPlayerList : ZalviTix.MessageHandler
    {
        public List<Data_PlayerSimple> listPlayer;

        public void Handle(object context)
        {
            BrowseSession session = context as BrowseSession;
            if (null == session)
            {
                return;
            }

            session.Territory.PlayerList.Clear();
            if (null != listPlayer)
            {
                session.Territory.PlayerList.AddRange(listPlayer);
            }
            GameData.GameLogic.updatePlayerUI();
        }
    }
}
