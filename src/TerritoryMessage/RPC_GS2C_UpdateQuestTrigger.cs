/*
 * Handles a message that a quest trigger was met by passing its quest and trigger keys to the
 * quest manager.
 */
namespace TerritoryMessage
{
    /// <summary>
    /// A quest trigger that has been met.
    /// </summary>
    public class RPC_GS2C_UpdateQuestTrigger : ZalviTix.MessageHandler
    {
        public string questKey;
        public string triggerKey;

        public void Handle(object context)
        {
            BrowseSession session = context as BrowseSession;
            // Any context other than a browse session, null included, drops the message.
            if (null == session)
            {
                return;
            }

            QuestManager.Singleton.AddTrigger(questKey, triggerKey);
        }
    }
}
