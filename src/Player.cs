/*
 * Holds a player's state in one territory. This covers gold and morale, four growing resources
 * plus population, and alliance and peace-period data; each growing resource and population has a
 * stored amount, a maximum and a growth speed. GetResource, GetResourceGrowSpeed and
 * GetResourceMaxLimit map an Enum_ResourceType to these fields, with gold given no growth and no
 * cap. Two parallel static arrays pair quest reward name keys with resource types by index.
 * Data_PlayerSimple carries a smaller set of fields for a player.
 */
using System;
using org.vxwo.csharp.json;

    /// <summary>
    /// Player data get from the server.
    /// </summary>
    public class Data_Player
    {
        #region Properties
        /// <summary>
        /// ResourceName and ResourceType are matched by index, so entry i of one belongs with entry
        /// i of the other. For example, index 1 pairs Quest_Reward_Gold with Gold. Reordering or
        /// extending one array without the other breaks the pairing.
        /// </summary>
        public static readonly string[] ResourceName = new string[]{"Quest_Reward_Population","Quest_Reward_Gold","Quest_Reward_Food","Quest_Reward_Wood","Quest_Reward_Ore","Quest_Reward_PreciousStone"};
        public static readonly Enum_ResourceType[] ResourceType = new Enum_ResourceType[]{Enum_ResourceType.Population,Enum_ResourceType.Gold,Enum_ResourceType.Food,Enum_ResourceType.Wood,Enum_ResourceType.Ore,Enum_ResourceType.PreciousStone};

        public int Territory { get; set; }
        public int PlayerID { get; set; }
        public string PlayerName { get; set; }
        public int Gold { get; set; }
        public int Morale { get; set; }
        public float TaxRate { get; set; }
        public int Wood { get; set; }
        public int MaxLimitWood { get; set; }
        public float WoodGrowSpeed { get; set; }
        public int Food { get; set; }
        public int MaxLimitFood { get; set; }
        public float FoodGrowSpeed { get; set; }
        public int Ore { get; set; }
        public int MaxLimitOre { get; set; }
        public float OreGrowSpeed { get; set; }
        public int PreciousStone { get; set; }
        public int MaxLimitPreciousStone { get; set; }
        public float PreciousStoneGrowSpeed { get; set; }
        public int Population { get; set; }
        public int MaxLimitPopulation { get; set; }
        public float PopulationGrowSpeed { get; set; }
        public int UsedPopulation { get; set; }
        public System.DateTime BalanceDate { get; set; }
        /// <summary>
        /// Player food state. Food is used to consume for beds. See Enum_PlayerFoodState.
        /// </summary>
        public int State { get; set; }
        /// <summary>
        /// Recomputed on each read from Territory and BalanceDate through
        /// TerritoryTime.GetClientTime, so it follows any change to either property. It is marked
        /// JsonIgnore, so the JSON library skips it.
        /// </summary>
        [JsonIgnore]
        public float floatBalanceDate { get { return TerritoryTime.GetClientTime(Territory, BalanceDate); } }
        public System.DateTime LastStarvedTime { get; set; }

        /// <summary>
        /// Alliance ID, -1 means not in any alliance.
        /// </summary>
        public int AllianceID { get; set; }

        public float TerritoryPoint { get; set; }
        public System.DateTime PeacePeriodTime { get; set; }

        #region methods
        public override string ToString()
        {
            return "Data_Player PlayerID=" + PlayerID +" Territory="+Territory+ " PlayerName=" + PlayerName + "\n Gold=" + Gold + " Morale=" + Morale + " TaxRate=" + TaxRate
                    + "\n Wood=" + Wood + " MaxLimitWood=" + MaxLimitWood + " WoodGrowSpeed=" + WoodGrowSpeed
                    + "\n Food=" + Food + " MaxLimitFood=" + MaxLimitFood + " FoodGrowSpeed=" + FoodGrowSpeed
                    + "\n Ore=" + Ore + " MaxLimitOre=" + MaxLimitOre + " OreGrowSpeed=" + OreGrowSpeed
                    + "\n PreciousStone=" + PreciousStone + " MaxLimitPreciousStone=" + MaxLimitPreciousStone + " PreciousStoneGrowSpeed=" + PreciousStoneGrowSpeed
                    + "\n Population=" + Population + " MaxLimitPopulation=" + MaxLimitPopulation + " PopulationGrowSpeed=" + PopulationGrowSpeed
                    + "\n UsedPopulation=" + UsedPopulation + " BalanceDate=" + BalanceDate + " Alliance ID=" + AllianceID;
        }

        /// <summary>
        /// Returns the stored amount for a resource type. An enum value outside the six cases
        /// returns -1, which differs from a real amount of 0.
        /// </summary>
        public int GetResource(Enum_ResourceType resourceType)
        {
            switch (resourceType)
            {
                case Enum_ResourceType.Gold:
                    return Gold;
                case Enum_ResourceType.Food:
                    return Food;
                case Enum_ResourceType.Wood:
                    return Wood;
                case Enum_ResourceType.Ore:
                    return Ore;
                case Enum_ResourceType.PreciousStone:
                    return PreciousStone;
                case Enum_ResourceType.Population:
                    return Population;
            }
            return -1;
        }

        /// <summary>
        /// Gold has a fixed growth speed of 0. Food through Population return their own grow speed
        /// fields, and an unknown type returns -1.
        /// </summary>
        public float GetResourceGrowSpeed(Enum_ResourceType resourceType)
        {
            switch (resourceType)
            {
                case Enum_ResourceType.Gold:
                    return 0;
                case Enum_ResourceType.Food:
                    return FoodGrowSpeed;
                case Enum_ResourceType.Wood:
                    return WoodGrowSpeed;
                case Enum_ResourceType.Ore:
                    return OreGrowSpeed;
                case Enum_ResourceType.PreciousStone:
                    return PreciousStoneGrowSpeed;
                case Enum_ResourceType.Population:
                    return PopulationGrowSpeed;
            }
            return -1;
        }

        /// <summary>
        /// Gold has no cap: it reports int.MaxValue. Any type outside the six cases also gets
        /// int.MaxValue, unlike the -1 fallback of the two methods above.
        /// </summary>
        public int GetResourceMaxLimit(Enum_ResourceType resourceType)
        {
            switch (resourceType)
            {
                case Enum_ResourceType.Gold:
                    return int.MaxValue;
                case Enum_ResourceType.Food:
                    return MaxLimitFood;
                case Enum_ResourceType.Wood:
                    return MaxLimitWood;
                case Enum_ResourceType.Ore:
                    return MaxLimitOre;
                case Enum_ResourceType.PreciousStone:
                    return MaxLimitPreciousStone;
                case Enum_ResourceType.Population:
                    return MaxLimitPopulation;
            }
            return int.MaxValue;
        }
        #endregion
        #endregion
    }

    /// <summary>
    /// Holds only identity, victory points, alliance and peace period, without any of the resource
    /// fields of Data_Player.
    /// </summary>
    public class Data_PlayerSimple
    {
        public int PlayerID { get; set; }

        public string PlayerName { get; set; }

        public float VictoryPoint { get; set; }

        /// <summary>
        /// -1 means player not in any alliance.
        /// </summary>
        public int AllianceID { get; set; }

        /// <summary>
        /// If this time is later than now, the player is in the peace period.
        /// </summary>
        public System.DateTime PeacePeriodTime { get; set; }
    }
