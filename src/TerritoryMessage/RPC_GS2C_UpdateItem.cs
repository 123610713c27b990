using Network;

namespace TerritoryMessage
{
    /// <summary>
    /// The quantity of one item the player now holds, through PlayerSession.UpdateInventory; a
    /// quantity of zero or less removes the entry.
    /// </summary>
    public class RPC_GS2C_UpdateItem : ZalviTix.MessageHandler
    {
        public int itemID;
        public int quantity;

        public void Handle(object context)
        {
            BrowseSession session = context as BrowseSession;
            if (null == session)
            {
                return;
            }

            PlayerSession account = GameData.GameLogic.mUser.mSession;
            WSRInventory inventory = account.mInventorys.Find(i => i.ItemID == itemID);
            if (quantity <= 0 && inventory != null)
            {
                account.mInventorys.Remove(inventory);
                GameData.GameLogic.updatePlayerUI();
            }
            else if (quantity > 0)
            {
                account.UpdateInventory(itemID, quantity);
            }
        }
    }
}
