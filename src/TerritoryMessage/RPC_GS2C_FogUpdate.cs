/*
 * Hands one scene's changed fog cells to the session's territory, then refreshes the player UI.
 */
using System.Collections.Generic;

namespace TerritoryMessage
{
    /// <summary>
    /// Changed cells of one scene's fog mask.
    /// </summary>
    public class RPC_GS2C_FogUpdate : ZalviTix.MessageHandler
    {
        public int scene;
        public List<Data_FogUpdate> listFogUpdate;

        public void Handle(object context)
        {
            BrowseSession session = context as BrowseSession;
            // A null list is dropped here rather than passed to UpdateFog.
            if (null == session || null == listFogUpdate)
            {
                return;
            }

            session.Territory.UpdateFog(scene, listFogUpdate);
            GameData.GameLogic.updatePlayerUI();
        }
    }
}
