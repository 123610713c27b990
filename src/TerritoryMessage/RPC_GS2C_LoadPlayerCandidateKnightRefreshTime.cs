using UnityEngine;

namespace TerritoryMessage
{
    /// <summary>
    /// Seconds until the tavern offers new candidates. The count starts now, on the
    /// realtimeSinceStartup clock the tavern window reads.
    /// </summary>
    public class RPC_GS2C_LoadPlayerCandidateKnightRefreshTime : ZalviTix.MessageHandler
    {
        public int refreshTime;

        public void Handle(object context)
        {
            BrowseSession session = context as BrowseSession;
            if (null == session)
            {
                return;
            }

            session.Territory.mTavernRefreshTime = refreshTime;
            session.Territory.mTavernRefreshBeginTime = Time.realtimeSinceStartup;
            GameData.GameLogic.updatePlayerUI();
        }
    }
}
