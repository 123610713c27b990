namespace TerritoryMessage
{
    /// <summary>
    /// A quest opened for the player, named by its key.
    /// </summary>
    public class RPC_GS2C_NewQuest : ZalviTix.MessageHandler
    {
        public string questKey;

        public void Handle(object context)
        {
            BrowseSession session = context as BrowseSession;
            if (null == session)
            {
                return;
            }

            QuestManager.Singleton.AddCurQuest(questKey);
        }
    }
}
