namespace TerritoryMessage
{
    /// <summary>
    /// The conquest standings of the territory (victory points, win condition, times), asked for
    /// with RPC_C2GS_GetRankVictory. They become the territory's map state, which the rank
    /// window and the player info read.
    /// </summary>
    public class RPC_GS2C_SendRank : ZalviTix.MessageHandler
    {
        public PvpMapState mapState;

        public void Handle(object context)
        {
            BrowseSession session = context as BrowseSession;
            if (null == session)
            {
                return;
            }

            session.Territory.MapState = mapState;

            UI_PVPRank form = UIWindowManager.Singleton.GetUIWindow<UI_PVPRank>();
            if (form != null && mapState != null && mapState.list != null)
            {
                form.SetData(mapState.list);
            }
            GameData.GameLogic.updatePlayerUI();
        }
    }
}
