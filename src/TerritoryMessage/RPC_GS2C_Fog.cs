namespace TerritoryMessage
{
    /// <summary>
    /// The whole fog mask of one scene (an Enum_Scene value): one byte a cell, 0 while fogged.
    /// </summary>
    public class RPC_GS2C_Fog : ZalviTix.MessageHandler
    {
        public int scene;
        public Data_Fog fog;

        public void Handle(object context)
        {
            BrowseSession session = context as BrowseSession;
            if (null == session)
            {
                return;
            }

            session.Territory.SetFog(scene, fog);
            GameData.GameLogic.updatePlayerUI();
        }
    }
}
