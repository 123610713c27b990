using System.Collections.Generic;

namespace TerritoryMessage
{
    /// <summary>
    /// The player's current quests, the keys of finished quests and the triggers already met
    /// ("questKey,triggerKey"), handed to the quest manager as a whole.
    /// </summary>
    public class RPC_GS2C_SendQuest : ZalviTix.MessageHandler
    {
        public List<Data_Quest> questList;
        public List<string> finishedQuest;
        public List<string> currentTriggers;

        public void Handle(object context)
        {
            BrowseSession session = context as BrowseSession;
            if (null == session)
            {
                return;
            }

            QuestManager.Singleton.UpdateQuestList(
                null != questList ? questList : new List<Data_Quest>(),
                null != finishedQuest ? finishedQuest : new List<string>(),
                currentTriggers);
        }
    }
}
