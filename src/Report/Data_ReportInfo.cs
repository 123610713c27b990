/*
 * Defines the report payloads for battles, scouting, army and convoy arrival, collection, lost
 * buildings, victory point changes and PvP combat end, plus report header and record types and
 * item entries. Almost every property carries a short JsonName key, which is its name in report
 * JSON. A key only has to be unique within its own class, so the same letter means different
 * fields in different classes. Battle and scout reports are built by nesting the resource, force
 * and town blocks, and the combat-end report nests a list of Data_PvpCombatData rows.
 * Data_ReportTitle and Data_ReportData carry no keys.
 */
using System;
using System.Collections.Generic;
using org.vxwo.csharp.json;

namespace Report
{
    /// <summary>
    /// Resources, population, troop counts and items for one side. A battle report holds one of
    /// these for each side, and a scout report holds one. The troop keys S, A, C, CY, H, K and CS
    /// match those in the force and arrival classes.
    /// </summary>
    public class Data_BSResTroInfo
    {
        [JsonName("E")]
        public int Experience { get; set; }
        [JsonName("G")]
        public int Gold { get; set; }
        [JsonName("W")]
        public int Wood { get; set; }
        [JsonName("F")]
        public int Food { get; set; }
        [JsonName("O")]
        public int Ore { get; set; }
        [JsonName("PS")]
        public int PreciousStone { get; set; }
        /// <summary>
        /// Here P is Population, while Data_ReportArmyArrived and Data_ReportCollect use P for
        /// Position, so read each key within its own class.
        /// </summary>
        [JsonName("P")]
        public int Population { get; set; }
        [JsonName("S")]
        public int Swordsmen { get; set; }
        [JsonName("A")]
        public int Archers { get; set; }
        [JsonName("C")]
        public int Crossbow { get; set; }
        [JsonName("CY")]
        public int Cavalry { get; set; }
        [JsonName("H")]
        public int Halbert { get; set; }
        [JsonName("K")]
        public int Knights { get; set; }
        [JsonName("CS")]
        public int Cannons { get; set; }
        [JsonName("B")]
        public int Barbarians { get; set; }
        /// <summary>
        /// The item list sits under key IS, and each entry is a Data_ReportItem with an item ID and
        /// a count.
        /// </summary>
        [JsonName("IS")]
        public List<Data_ReportItem> Items { get; set; }
	}
	
	/// <summary>
	/// Troop count per unit type, each followed by its losses under the same key with L appended,
	/// for example S and SL, CY and CYL, CS and CSL.
	/// </summary>
	public class Data_BSBattleForce
    {
        [JsonName("S")]
        public int Swordsmen { get; set; }
        [JsonName("SL")]
        public int SwordsmenLose { get; set; }
        [JsonName("A")]
        public int Archers { get; set; }
        [JsonName("AL")]
        public int ArchersLose { get; set; }
        [JsonName("C")]
        public int Crossbow { get; set; }
        [JsonName("CL")]
        public int CrossbowLose { get; set; }
        [JsonName("CY")]
        public int Cavalry { get; set; }
        [JsonName("CYL")]
        public int CavalryLose { get; set; }
        [JsonName("H")]
        public int Halbert { get; set; }
        [JsonName("HL")]
        public int HalbertLose { get; set; }
        [JsonName("K")]
        public int Knights { get; set; }
        [JsonName("KL")]
        public int KnightsLose { get; set; }
        [JsonName("CS")]
        public int Cannons { get; set; }
        [JsonName("CSL")]
        public int CannonsLose { get; set; }
        [JsonName("B")]
        public int Barbarians { get; set; }
        [JsonName("BL")]
        public int BarbariansLose { get; set; }
	}
	
	/// <summary>
	/// Building counts for a scouted town: houses, three military buildings and the four resource
	/// warehouses.
	/// </summary>
	public class Data_BSScoutTown
    {
        [JsonName("H")]
        public int House { get; set; }
        [JsonName("B")]
        public int Barracks { get; set; }
        [JsonName("A")]
        public int ArcheryRange { get; set; }
        [JsonName("S")]
        public int Stables { get; set; }
        [JsonName("F")]
        public int Food_Warehouse { get; set; }
        [JsonName("W")]
        public int Wood_Warehouse { get; set; }
        [JsonName("O")]
        public int Ore_Warehouse { get; set; }
        [JsonName("P")]
        public int Preciousstone_Warehouse { get; set; }
	}
	
	/// <summary>
	/// Each block is given for both sides: the A-prefixed keys AK, AR and AF hold the attacker, and
	/// the D-prefixed keys hold the defender.
	/// </summary>
	public class Data_ReportBattle
    {
        [JsonName("T")]
        public Data_BSTitle Title { get; set; }
        [JsonName("AK")]
        public Data_BSKnightInfo AttackKnight { get; set; }
        [JsonName("DK")]
        public Data_BSKnightInfo DefenceKnight { get; set; }
        [JsonName("AR")]
        public Data_BSResTroInfo AttackResTro { get; set; }
        [JsonName("DR")]
        public Data_BSResTroInfo DefenceResTro { get; set; }
        [JsonName("AF")]
        public Data_BSBattleForce AttackForce { get; set; }
        [JsonName("DF")]
        public Data_BSBattleForce DefenceForce { get; set; }
        /// <summary>
        /// In this class C and CS are the capture flags, unlike inside the nested troop classes,
        /// where the same keys mean Crossbow and Cannons.
        /// </summary>
        [JsonName("C")]
        public bool Captured { get; set; }
        [JsonName("CS")]
        public bool CaptureSuccess { get; set; }
    }

    /// <summary>
    /// Scout report made of a title, the town's building counts, knight info and one resource and
    /// troop block.
    /// </summary>
    public class Data_ReportScout
    {
        [JsonName("T")]
        public Data_BSTitle Title { get; set; }
        [JsonName("TN")]
        public Data_BSScoutTown Town { get; set; }
        [JsonName("K")]
        public Data_BSKnightInfo Knight { get; set; }
        [JsonName("R")]
        public Data_BSResTroInfo ResTro { get; set; }
	}
	
	/// <summary>
	/// Building type, position and knight details, plus counts for seven troop types. Barbarians
	/// are not included here.
	/// </summary>
	public class Data_ReportArmyArrived
    {
        [JsonName("BT")]
        public int BuildType { get; set; }
        [JsonName("KL")]
        public int KnightLevel { get; set; }
        [JsonName("KN")]
        public string KnightName { get; set; }
        [JsonName("PE")]
        public int Profire { get; set; }
        [JsonName("L")]
        public int Level { get; set; }
        [JsonName("P")]
        public int Position { get; set; }
        [JsonName("S")]
        public int Swordsmen { get; set; }
        [JsonName("A")]
        public int Archers { get; set; }
        [JsonName("C")]
        public int Crossbow { get; set; }
        [JsonName("CY")]
        public int Cavalry { get; set; }
        [JsonName("H")]
        public int Halbert { get; set; }
        [JsonName("K")]
        public int Knights { get; set; }
        [JsonName("CS")]
        public int Cannons { get; set; }
	}
	
	/// <summary>
	/// Knight details, map name, troop and resource counts, and an L-prefixed lost amount for each
	/// resource except gold.
	/// </summary>
	public class Data_ReportConvoyArrival
    {
        [JsonName("PE")]
        public int Profire { get; set; }
        [JsonName("KL")]
        public int KnightLevel { get; set; }
        [JsonName("IF")]
        public bool IsFirst { get; set; }
        [JsonName("TA")]
        public float TimeAfter { get; set; }
        [JsonName("MN")]
        public string MapName { get; set; }
        [JsonName("KN")]
        public string KnightName { get; set; }
        [JsonName("S")]
        public int Swordsmen { get; set; }
        [JsonName("A")]
        public int Archers { get; set; }
        [JsonName("C")]
        public int Crossbow { get; set; }
        [JsonName("CY")]
        public int Cavalry { get; set; }
        [JsonName("H")]
        public int Halbert { get; set; }
        [JsonName("K")]
        public int Knights { get; set; }
        [JsonName("CS")]
        public int Cannons { get; set; }
        [JsonName("G")]
        public int Gold { get; set; }
        [JsonName("F")]
        public int Food { get; set; }
        [JsonName("W")]
        public int Wood { get; set; }
        /// <summary>
        /// P is Population here, matching the resource block rather than Data_ReportArmyArrived,
        /// where P is Position.
        /// </summary>
        [JsonName("P")]
        public int Population { get; set; }
        [JsonName("O")]
        public int Ore { get; set; }
        [JsonName("PS")]
        public int PreciousStone { get; set; }
        [JsonName("LO")]
        public int LostOre { get; set; }
        [JsonName("LW")]
        public int LostWood { get; set; }
        [JsonName("LP")]
        public int LostPopulation { get; set; }
        [JsonName("LF")]
        public int LostFood { get; set; }
        [JsonName("LPS")]
        public int LostPreciousStone { get; set; }
	}
	
	public class Data_ReportCollect
    {
		/// <summary>
		/// Numbering starts at 1, so CollectGold is 1, CollectResource 2, CollectEquipment 3 and
		/// HiddenVillage 4. A value of 0 matches no member.
		/// </summary>
		public enum CollectBuildType { 
			CollectGold = 1,
			CollectResource,
			CollectEquipment,
			HiddenVillage
		}
		
        [JsonName("T")]
        public CollectBuildType Type { get; set; }
        [JsonName("P")]
        public int Position { get; set; }
        [JsonName("G")]
        public int Gold { get; set; }
        [JsonName("F")]
        public int Food { get; set; }
        [JsonName("W")]
        public int Wood { get; set; }
        /// <summary>
        /// Population uses PN because P already holds Position in this class.
        /// </summary>
        [JsonName("PN")]
        public int Population { get; set; }
        [JsonName("O")]
        public int Ore { get; set; }
        [JsonName("PS")]
        public int PreciousStone { get; set; }
        /// <summary>
        /// This uses the shared BuildingType enum, while Type under T holds the nested
        /// CollectBuildType.
        /// </summary>
        [JsonName("BT")]
        public BuildingType BuildingType { get; set; }
	}

    /// <summary>
    /// Position, build ID, type, level, a player name, time, victory points and the IsLoss flag for
    /// one building.
    /// </summary>
    public class Data_ReportLostBuild
    {
        [JsonName("P")]
        public int Position { get; set; }
        [JsonName("B")]
        public int BuildID { get; set; }
        [JsonName("T")]
        public int Type { get; set; }
        [JsonName("N")]
        public string PlayerName { get; set; }
        [JsonName("TE")]
        public DateTime Time { get; set; }
        [JsonName("I")]
        public bool IsLoss { get; set; }
        [JsonName("L")]
        public int Level { get; set; }
        [JsonName("V")]
        public float VictoryPoint { get; set; }
	}
	
	public class Data_ReportVictoryPointChange
    {
        [JsonName("E")]
        public int Event { get; set; }
        /// <summary>
        /// Point and TerritoryPoint are doubles, while the other victory point fields in this file
        /// are floats.
        /// </summary>
        [JsonName("P")]
        public double Point { get; set; }
        [JsonName("T")]
        public double TerritoryPoint { get; set; }
        [JsonName("N")]
        public string PlayerName { get; set; }
	}

    /// <summary>
    /// One per-player row in Data_ReportPlayerCombatEnd.Data: player, territory and alliance IDs,
    /// fortress and harvester totals, points and place.
    /// </summary>
    public class Data_PvpCombatData
    {
        [JsonName("I")]
        public int ID { get; set; }
        [JsonName("N")]
        public string PlayerName { get; set; }
        [JsonName("TI")]
        public int TerritoryID { get; set; }
        [JsonName("PI")]
        public int PlayerID { get; set; }
        [JsonName("F")]
        public int FortressTotal { get; set; }
        [JsonName("H")]
        public int HarvesterTotal { get; set; }
        [JsonName("PT")]
        public float Point { get; set; }
        [JsonName("PP")]
        public int PlayerPlace { get; set; }
        [JsonName("AI")]
        public int AllianceID { get; set; }
        [JsonName("TY")]
        public int Type { get; set; }
	}
	
	/// <summary>
	/// The player's place, points and fortress and harvester counts, the winner's name, end time
	/// and duration, with a Data list of per-player rows.
	/// </summary>
	public class Data_ReportPlayerCombatEnd
    {
        [JsonName("T")]
        public string TerritoryName { get; set; }
        [JsonName("P")]
        public int PlayerPlace { get; set; }
        [JsonName("PT")]
        public float Point { get; set; }
        [JsonName("FN")]
        public int FortressNumber { get; set; }
        [JsonName("HN")]
        public int HarvesterNumber { get; set; }
        [JsonName("D")]
        public List<Data_PvpCombatData> Data { get; set; }
        [JsonName("DT")]
        public long DurationTime { get; set; }
        [JsonName("WN")]
        public string WinnerName { get; set; }
        [JsonName("ET")]
        public DateTime EndTime { get; set; }
	}
	
	/// <summary>
	/// Report header with no JSON keys: Index identifies the report, alongside its type, status,
	/// location, target and creation time, with no body.
	/// </summary>
	public class Data_ReportTitle
    {
        public long Index { get; set; }
		public ReportType Type { get; set; }
		public ReportStatus Status { get; set; }
		public int Location { get; set; }
		public int TargetID { get; set; }
		public DateTime CreateTime { get; set; }
	}
	
	/// <summary>
	/// Holds the same identifying fields as Data_ReportTitle without Status, and keeps the body as
	/// a string in Content.
	/// </summary>
	public class Data_ReportData
    {
        public long Index { get; set; }
        public ReportType Type { get; set; }
        public int Location { get; set; }
        public int TargetID { get; set; }
        public string Content { get; set; }
        public DateTime CreateTime { get; set; }
	}	
	
	/// <summary>
	/// Item entry in a resource block: key ID keeps the full name, while Count is shortened to C.
	/// </summary>
	public class Data_ReportItem
    {
        [JsonName("ID")]
        public int ItemID { get; set; }
        [JsonName("C")]
        public int Count { get; set; }
	}
}
