namespace TerritoryMessage
{
    /// <summary>
    /// New state of one troop production, copied into the territory's record, which a barracks
    /// on screen also takes.
    /// </summary>
    public class RPC_GS2C_UpdateMilitaryProduction : ZalviTix.MessageHandler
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
            Data_MilitaryProduct product = territory.UpdateMilitaryProduction(militaryProduct);
            if (NewBuildingMgr.Mgr != null && GameData.GameLogic.CurrentTerritory == territory)
            {
                NewBuildingMgr.Mgr.ProductMilitary(product.Building, product.MilitaryType, product.Number);
            }
            GameData.GameLogic.updatePlayerUI();
        }
    }
}
