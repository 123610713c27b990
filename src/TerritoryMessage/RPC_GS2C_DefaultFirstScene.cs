namespace TerritoryMessage
{
    /// <summary>
    /// The scene (an Enum_Scene value) the territory opens in; it starts the game on this
    /// session.
    /// </summary>
    public class RPC_GS2C_DefaultFirstScene : ZalviTix.MessageHandler
    {
        public int scene;

        public void Handle(object context)
        {
            BrowseSession session = context as BrowseSession;
            if (null == session)
            {
                return;
            }

            session.OnGameStart(scene);
        }
    }
}
