using System.Collections.Generic;

namespace TerritoryMessage
{
    /// <summary>
    /// Every troop production of the territory, one entry per building and troop type. Each is
    /// copied into the territory's record, which a barracks on screen also takes.
    /// </summary>
    public class RPC_GS2C_LoadMilitaryProduction : ZalviTix.MessageHandler
    {
        public List<Data_MilitaryProduct> listMilitaryProduct;

        public void Handle(object context)
        {
            BrowseSession session = context as BrowseSession;
            if (null == session || null == listMilitaryProduct)
            {
                return;
            }

            Territory territory = session.Territory;
            foreach (Data_MilitaryProduct militaryProduct in listMilitaryProduct)
            {
                Data_MilitaryProduct product = territory.UpdateMilitaryProduction(militaryProduct);
                if (NewBuildingMgr.Mgr != null && GameData.GameLogic.CurrentTerritory == territory)
                {
                    NewBuildingMgr.Mgr.SetMilitaryProduct(product);
                }
            }
            GameData.GameLogic.updatePlayerUI();
        }
    }
}
