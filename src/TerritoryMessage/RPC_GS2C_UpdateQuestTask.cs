namespace TerritoryMessage
{
    /// <summary>
    /// The progress count of one task of a quest.
    /// </summary>
    public class RPC_GS2C_UpdateQuestTask : ZalviTix.MessageHandler
    {
        public string questKey;
        public int taskIndex;
        public int didCount;

        public void Handle(object context)
        {
            BrowseSession session = context as BrowseSession;
            if (null == session)
            {
                return;
            }

            QuestManager.Singleton.UpdateQuestTask(questKey, taskIndex, didCount);
        }
    }
}
