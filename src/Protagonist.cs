/*
 * Serves the player's resource and army figures by projecting stored values forward to the current
 * server time. Each resource getter takes the seconds since mData's balance time, adds growth at
 * the stored rate, subtracts consumption from GetConsume, and clamps the result to zero and,
 * except for gold, to the stored limit. Gold grows instead from tax on the average population.
 * GetMilitary picks the army that matches the current scene, and GetCurrentResourcesByName maps a
 * resource name to the matching getter or army count.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
/// <summary>
/// 主角实现
/// </summary>
public class Protagonist
{
    //控制面板数据
    public Data_Player mData;
    //消耗计算类
    public Data_ResConsumeSpeed mConsumeSpeed;
    // 当前选中的武将
    public Data_Knight mSelectedKnight;
    public Territory mTerritory;
    private int exchangeNumber;

    public Protagonist(GameData gameData)
    {
        
    }

    /// <summary>
    /// Reads through mData, so mData must be set before any ID is requested.
    /// </summary>
    public int mID
    {
        get
        {
            return mData.PlayerID;
        }
    }

    /// <summary>
    /// 玩家所有军队信息
    /// 未计入城守军,仅外派部队
    /// </summary>
    public List<Data_Military> mMilitaryList
    {
        get
        {
            return GameData.GameLogic.CurrentTerritory.MilitaryList;
        }
    }


    public Data_Military mMilitary
    {
        get
        {
            return GetMilitary();
        }
    }

    /// <summary>
    /// 扣分计数器
    /// </summary>
    public int ExchangeNumber
    {
        get { return exchangeNumber; }
        set { exchangeNumber = value; }
    }
    /// <summary>
    ///     获取金币
    /// </summary>
    /// <returns></returns>
    public int GetGold()
    {
        float nSec = SafeTime.ServerElapseTime - mData.floatBalanceDate;
        // Population grows to nAdult, capped at the limit, and tax is charged on the mean of the
        // start and end population.
        int nAdult = mData.Population + (int)Mathf.Floor(nSec * mData.PopulationGrowSpeed);
        if (nAdult > mData.MaxLimitPopulation)
            nAdult = mData.MaxLimitPopulation;
        int nAverPupulation = (mData.Population + nAdult) / 2;
        // Example: population growing from 1000 to 1200 averages 1100; with TaxRate 10 over 3600 s
        // this adds 1100 × 10 × 0.0008333333 × 3600, about 33000 gold, before consumption is taken
        // off.
        int retGold = mData.Gold + (int)(nAverPupulation * mData.TaxRate * 0.0008333333f * nSec);
        float fConsume = GetConsume(nSec, Protagonist.ConsumeResourceType.Gold);
        retGold -= (int)fConsume;
        // Gold is floored at zero but has no upper limit, unlike the other resources.
        if (retGold <= 0)
            retGold = 0;
        return retGold;
    }

    /// <summary>
    ///     获取成年人口
    /// </summary>
    /// <returns></returns>
    public int GetPopulation()
    {
        float nSec = SafeTime.ServerElapseTime - mData.floatBalanceDate;
        // Negative elapsed time, as when the balance time is ahead of server time, counts as zero.
        nSec = nSec > 0 ? nSec : 0f;
        int nAdult = mData.Population + (int)Mathf.Floor(nSec * mData.PopulationGrowSpeed);
        // A negative result returns 0; otherwise the value is capped at MaxLimitPopulation.
        if (nAdult < 0)
            return 0;
        else if (mData.MaxLimitPopulation < nAdult)
            nAdult = mData.MaxLimitPopulation;
        return nAdult;
    }

    /// <summary>
    ///     获取木材
    /// </summary>
    /// <returns></returns>
    public int GetWood()
    {
        float nSec = SafeTime.ServerElapseTime - mData.floatBalanceDate;
        nSec = nSec > 0 ? nSec : 0f;
        int nWood = mData.Wood + (int)Mathf.Floor(nSec * mData.WoodGrowSpeed);
        float fConsume = GetConsume(nSec, Protagonist.ConsumeResourceType.Wood);
        // Consumption is taken off before clamping, so the result is the net amount bounded by 0
        // and MaxLimitWood.
        nWood -= (int)fConsume;
        if (nWood < 0)
            nWood = 0;
        // A value equal to the limit takes the else branch and returns the limit, which is the
        // same number.
        if (mData.MaxLimitWood > nWood)
            return nWood;
        else
            return mData.MaxLimitWood;
    }

    /// <summary>
    ///     获取食物
    /// </summary>
    /// <returns></returns>
    public int GetFood()
    {
        float nSec = SafeTime.ServerElapseTime - mData.floatBalanceDate;
        nSec = nSec > 0 ? nSec : 0f;
        int nFood = mData.Food + (int)Mathf.Floor(nSec * mData.FoodGrowSpeed);
        float fConsume = GetConsume(nSec, Protagonist.ConsumeResourceType.Food);
        // Same net-then-clamp order as wood, bounded by 0 and MaxLimitFood.
        nFood -= (int)fConsume;
        if (nFood < 0)
            nFood = 0;
        if (mData.MaxLimitFood > nFood)
            return nFood;
        else
            return mData.MaxLimitFood;
    }

    /// <summary>
    ///     获取矿石
    /// </summary>
    /// <returns></returns>
    public int GetOre()
    {
        float nSec = SafeTime.ServerElapseTime - mData.floatBalanceDate;
        nSec = nSec > 0 ? nSec : 0f;
        int nOre = mData.Ore + (int)Mathf.Floor(nSec * mData.OreGrowSpeed);
        float fConsume = GetConsume(nSec, Protagonist.ConsumeResourceType.Ore);
        // Same net-then-clamp order as wood, bounded by 0 and MaxLimitOre.
        nOre -= (int)fConsume;
        if (nOre < 0)
            nOre = 0;
        if (mData.MaxLimitOre > nOre)
            return nOre < 0 ? 0 : nOre;
        else
            return mData.MaxLimitOre;
    }

    /// <summary>
    ///     获取宝石
    /// </summary>
    /// <returns></returns>
    public int GetPreciousStone()
    {
        float nSec = SafeTime.ServerElapseTime - mData.floatBalanceDate;
        nSec = nSec > 0 ? nSec : 0f;
        int nPreciousStone = mData.PreciousStone + (int)Mathf.Floor(nSec * mData.PreciousStoneGrowSpeed);
        float fConsume = GetConsume(nSec, Protagonist.ConsumeResourceType.PreciousStone);
        // Same net-then-clamp order as wood, bounded by 0 and MaxLimitPreciousStone.
        nPreciousStone -= (int)fConsume;
        if (nPreciousStone < 0)
            nPreciousStone = 0;
        if (mData.MaxLimitPreciousStone > nPreciousStone)
            return nPreciousStone;
        else
            return mData.MaxLimitPreciousStone;
    }

    #region 预估资源
    /// <summary>
    ///     预估生长出来的金币
    /// </summary>
    /// <param name="time">(s) 指定时间长度</param>
    /// <returns>time时间长度内可生长出来的金币数目</returns>
    public float GetGoldGrow(float time)
    {
        // Uses the same growth formula as GetGold for a given span, without consumption and
        // without the stored gold.
        time = time > 0 ? time : 0f;
        int nAdult = mData.Population + (int)Mathf.Floor(time * mData.PopulationGrowSpeed);
        if (nAdult > mData.MaxLimitPopulation)
            nAdult = mData.MaxLimitPopulation;
        int nAverPupulation = (mData.Population + nAdult) / 2;
        float ret = nAverPupulation * mData.TaxRate * 0.0008333333f * time;
        return ret;
    }
    #endregion

    /// <summary>
    ///     消耗公式
    /// </summary>
    /// <param name="duration">(s)持续时间</param>
    /// <returns></returns>
    public float[] GetConsume(float duration)
    {
        float[] ret = new float[5];
        // If mData or mConsumeSpeed is missing, every entry stays 0 and the getters see no
        // consumption.
        if (null != mData && null != mConsumeSpeed)
        {
            // 粮草消耗
            ret[0] += duration * mConsumeSpeed.FoodExpenseSpeed;
            // 木材消耗
            ret[1] += duration * mConsumeSpeed.WoodExpenseSpeed;
            // 铁矿消耗
            ret[2] += duration * mConsumeSpeed.OreExpenseSpeed;
            // 宝石消耗
            ret[3] += duration * mConsumeSpeed.PreciousStoneExpenseSpeed;
            // 金币消耗
            ret[4] += duration * mConsumeSpeed.GoldExpenseSpeed;
        }
        return ret;
    }

    public enum ConsumeResourceType
    {
        Food,
        Wood,
        Ore,
        PreciousStone,
        Gold
    }

    public float GetConsume(float duration, ConsumeResourceType resourceType)
    {
        return GetConsume(duration)[(int)resourceType];
    }

    /// <summary>
    /// 根据玩家当前所处场景获取相对应的军队
    /// </summary>
    /// <returns></returns>
    public Data_Military GetMilitary()
    {
        if (mMilitaryList.Count > 0)
        {
            // In a castle or province the first army in the list is used.
            if (Global_Func.isCastle()||Global_Func.isProvince()) //城池或城内
            {
                return mMilitaryList[0];
            }
            else if (Global_Func.isWorld())//大世界
            {
                return mMilitaryList.Find(
                                         delegate(Data_Military i)
                                         {
                                             // In the world scene the army is the one whose
                                             // BuildingID equals the selected knight's
                                             // BelongScene, so mSelectedKnight must be set.
                                             return i != null && i.BuildingID == (int)mSelectedKnight.BelongScene;
                                         });
            }
            else if (Global_Func.isFortress())//要塞
            {
                return mMilitaryList.Find(
                                         delegate(Data_Military i)
                                         {
                                             // In a fortress the army is the one whose BuildingID
                                             // equals the current scene's value.
                                             return i != null && i.BuildingID == (int)GameData.GameLogic.CurrentScene;
                                         });
            }
        }
        // Returns null for an empty list, for a scene that none of the checks match, or when Find
        // finds no match.
        return null;
    }

    public int GetCurrentResourcesByName(string name)
    {
        // The name is parsed case-insensitively; Enum.Parse throws for a name that is not a
        // member.
        Enum_ConveyResourcesName r_name = (Enum_ConveyResourcesName)Enum.Parse(typeof(Enum_ConveyResourcesName), name,true);
        switch (r_name)
        {
            case Enum_ConveyResourcesName.Population:
                return this.GetPopulation();
            case Enum_ConveyResourcesName.Gold:
                return this.GetGold();
            case Enum_ConveyResourcesName.Food:
                return this.GetFood();
            case Enum_ConveyResourcesName.Wood:
                return this.GetWood();
            case Enum_ConveyResourcesName.Ore:
                return this.GetOre();
            case Enum_ConveyResourcesName.PreciousStone:
                return this.GetPreciousStone();
            case Enum_ConveyResourcesName.Archers:
                // The army cases read mMilitary, which runs GetMilitary again on each access.
                return this.mMilitary.Archers;
            case Enum_ConveyResourcesName.Cannons:
                return this.mMilitary.Cannons;
            case Enum_ConveyResourcesName.Swordsmen:
                return this.mMilitary.Swordsmen;
            case Enum_ConveyResourcesName.Cavalry:
                return this.mMilitary.Cavalry;
            case Enum_ConveyResourcesName.Crossbows:
                return this.mMilitary.Crossbow;
            case Enum_ConveyResourcesName.Halbertmen:
                return this.mMilitary.Halbert;
            case Enum_ConveyResourcesName.Knights:
                return this.mMilitary.Knights;
            default:
                return 0;
        }
    }
}
