namespace TerritoryMessage
{
    /// <summary>
    /// Training has finished: the building's troops with the new ones, the production now idle,
    /// and how many troops were trained.
    /// </summary>
    public class RPC_GS2C_ProductMilitaryComplete : ZalviTix.MessageHandler
    {
        public Data_Military military;
        public Data_MilitaryProduct militaryProduct;
        public int processedNumber;

        public void Handle(object context)
        {
            BrowseSession session = context as BrowseSession;
            if (null == session)
            {
                return;
            }

            Territory territory = session.Territory;
            territory.UpdateMilitary(military);
            territory.UpdateMilitaryProduction(militaryProduct);

            if (NewBuildingMgr.Mgr != null && GameData.GameLogic.CurrentTerritory == territory)
            {
                NewBuildingMgr.Mgr.ProductMilitaryComplete(militaryProduct.Building, militaryProduct.MilitaryType, processedNumber);
            }
            GameData.GameLogic.updatePlayerUI();
        }
    }
}
