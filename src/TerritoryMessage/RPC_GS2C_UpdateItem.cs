using Network;

namespace TerritoryMessage
{
    /// <summary>
    /// The quantity of one item the player now holds. The inventory entry takes it; a new item
    /// gets its entry from the item table, and a quantity of zero or less removes the entry.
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
            if (quantity <= 0)
            {
                if (inventory != null)
                {
                    account.mInventorys.Remove(inventory);
                }
            }
            else if (inventory != null)
            {
                inventory.Quantity = quantity;
            }
            else
            {
                WSRItem item = account.mItems.Find(i => i.ItemID == itemID);
                // An item missing from the item table cannot be shown, so it is not added.
                if (item != null)
                {
                    account.mInventorys.Add(new WSRInventory()
                    {
                        Bundle = item.Bundle,
                        Category = item.Category,
                        EffectID = item.EffectID,
                        ItemID = item.ItemID,
                        ItemKey = item.ItemKey,
                        OrderNum = item.OrderNum,
                        Quantity = quantity,
                        SubCategory = item.SubCategory,
                    });
                }
            }
            GameData.GameLogic.updatePlayerUI();
        }
    }
}
