using System.Collections.Generic;

namespace TerritoryMessage
{
    /// <summary>
    /// The knights the tavern offers for recruiting. The list replaces the candidate list.
    /// </summary>
    public class RPC_GS2C_LoadPlayerCandidateKnightList : ZalviTix.MessageHandler
    {
        public List<Data_Knight> listCandidateKnight;

        public void Handle(object context)
        {
            BrowseSession session = context as BrowseSession;
            if (null == session)
            {
                return;
            }

            session.Territory.CandidateKnightList.Clear();
            if (null != listCandidateKnight)
            {
                session.Territory.CandidateKnightList.AddRange(listCandidateKnight);
            }
            GameData.GameLogic.updatePlayerUI();
        }
    }
}
