/*
 * Receives the static game tables in one message and installs them into GameData.Instance, then
 * hands the campaign setup list to the session's territory. The three building-effect lists arrive
 * with separate types and are merged into one Data_BuildingEffect list. Every other list is stored
 * as received, replacing what GameData held before.
 */
using System.Collections.Generic;


namespace TerritoryMessage
{
    public class RPC_GS2C_MetadataData : ZalviTix.MessageHandler
    {
        /// <summary>
        /// Only the three effect lists are null-checked. The rest are passed on or stored as they
        /// arrive, null included.
        /// </summary>
        public List<Data_BuildingType> listBuildingType;
        public List<Data_BuildingLevelUp> listBuildingLevelUp;
        public List<Data_BuildingEffectMilitary> listBuildingEffectMilitary;
        public List<Data_BuildingEffectResourceGrow> listBuildingEffectResourceGrow;
        public List<Data_BuildingEffectResourceLimit> listBuildingEffectResourceLimit;
        public List<Data_MilitaryType> listMilitaryType;
        public List<Data_MilitaryBonus> listMilitaryBonus;
        public List<Data_SceneModel> listSceneModel;
        public List<Data_ExchangePrice> listExchangePrice;
        public List<Data_ExchangeLimit> listExchangeLimit;
        public List<Data_ItemKeys> listItemKeys;
        public List<Data_ItemEffect> listItemEffect;
        public List<Data_Building_Workers> listBuildingWorkers;
        public List<Data_WarInstituteConvoyLimit> listWarInstituteConvoyLimit;
        public List<Data_ConveyResourcesLimit> listConveyResourcesLimit;
        public List<Data_KnightLevelUp> listKnightLevelUp;
        public List<Data_TavernLimit> listTavernLimit;
        public List<Data_EmbassyLimit> listEmbassyLimit;
        public List<Data_KnightsHallLimit> listKnightsHallLimit;
        public List<Table_MoraleBonus> listMoraleBonus;
        public List<Data_BuildingDependent> listBuildingDependent;
        public List<Data_BuildingNumberLimit> listBuildingNumberLimit;
        public List<Data_CampaignInitialize> listCampaignInitialize;

        public void Handle(object context)
        {
            BrowseSession session = context as BrowseSession;
            if (null == session)
            {
                return;
            }

            // Building types go through UpdateBuildingTypeInfo, while the other tables are plain
            // assignments.
            GameData.Instance.UpdateBuildingTypeInfo(listBuildingType);
            GameData.Instance.mBuildingLevelUpList = listBuildingLevelUp;

            // The merge order is military, then resource growth, then resource limit. A null part
            // adds nothing, and if all three are null the result is an empty list, not null. For
            // example, 2 military, 0 growth and 3 limit effects give 5 entries, with the military
            // ones at indexes 0 and 1.
            List<Data_BuildingEffect> listBuildingEffect = new List<Data_BuildingEffect>();
            if(null != listBuildingEffectMilitary)
            {
                foreach(Data_BuildingEffectMilitary effect in listBuildingEffectMilitary)
                {
                    listBuildingEffect.Add(effect);
                }
            }

            if (null != listBuildingEffectResourceGrow)
            {
                foreach (Data_BuildingEffectResourceGrow effect in listBuildingEffectResourceGrow)
                {
                    listBuildingEffect.Add(effect);
                }
            }

            if (null != listBuildingEffectResourceLimit)
            {
                foreach (Data_BuildingEffectResourceLimit effect in listBuildingEffectResourceLimit)
                {
                    listBuildingEffect.Add(effect);
                }
            }
            // The merged list is stored only after all three parts are added, replacing the
            // previous list in one assignment.
            GameData.Instance.mBuildingEffectList = listBuildingEffect;
            GameData.Instance.mMilitaryTypeList = listMilitaryType;
            GameData.Instance.mMilitaryBonusList = listMilitaryBonus;
            GameData.Instance.mSceneModelList = listSceneModel;
            GameData.Instance.mBuildingDependentList = listBuildingDependent;
            GameData.Instance.mBuildingNumberLimitList = listBuildingNumberLimit;

            GameData.Instance.mExchangePriceList = listExchangePrice;
            GameData.Instance.mExchangeLimitList = listExchangeLimit;

            GameData.Instance.mItemKeys = listItemKeys;
            GameData.Instance.mItemEffect = listItemEffect;

            GameData.Instance.mBuildingWorkers = listBuildingWorkers;

            GameData.Instance.mWarInstituteConvoyLimit = listWarInstituteConvoyLimit;

            GameData.Instance.ConveyResourcesLimit = listConveyResourcesLimit;

            GameData.Instance.mKnightLevelUp = listKnightLevelUp;

            GameData.Instance.mTavernLimit = listTavernLimit;

            GameData.Instance.mEmbassyLimit = listEmbassyLimit;

            GameData.Instance.mKnightsHallLimit = listKnightsHallLimit;

            GameData.Instance.mMoraleBonusList = listMoraleBonus;

            // The campaign setup list is handed over last, so every table above is already in
            // GameData when the territory handles it.
            session.Territory.OnLoadCampaignInitialize(listCampaignInitialize);
        }
    }
}
