namespace TerritoryMessage
{
    /// <summary>
    /// Training has started: the production of that building and troop type, with the number
    /// being trained. The barracks on screen shows it from the territory's record.
    /// </summary>
    public class RPC_GS2C_ProductMilitary : ZalviTix.MessageHandler
    {
        public Data_MilitaryProduct militaryProduct;

        public void Handle(object context)
        {
            BrowseSession session = context as BrowseSession;
            if (null == session)
            {
                return;
            }

            Territory territory = session.Territory;
            territory.UpdateMilitaryProduction(militaryProduct);

            if (NewBuildingMgr.Mgr != null && GameData.GameLogic.CurrentTerritory == territory)
            {
                NewBuildingMgr.Mgr.ProductMilitary(militaryProduct.Building, militaryProduct.MilitaryType, militaryProduct.Number);
            }
            GameData.GameLogic.updatePlayerUI();
        }
    }
}
