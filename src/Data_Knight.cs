/*
 * Holds one knight's state and the troop counts it leads, one integer per unit type.
 * GetMilitaryNumber and SetMilitaryNumber map an Enum_MilitaryType to the matching count property,
 * so callers can loop over unit types instead of naming each property. getAllArmyNumber adds up
 * the same eight counts. Copy overwrites an existing instance with another's values, so the
 * destination object stays the same object.
 */
using org.vxwo.csharp.json;
    /// <summary>
    /// Knight data class.
    /// </summary>
    public class Data_Knight
    {
        #region Properties
        public int Territory { get; set; }
        public int ID { get; set; }
        public int Master { get; set; }
        public string Name { get; set; }
        public int Level { get; set; }
        public int Experience { get; set; }
        public float Upkeep { get; set; }
        public int Loyalty { get; set; }
        public Enum_KnightStatus Status { get; set; }
        public int CommandPoint { get; set; }
        public int Medal { get; set; }
        public int QuarteredPosition { get; set; }
        public int QuarteredScene { get; set; }
        public int Swordsmen { get; set; }
        public int Archers { get; set; }
        public int Crossbow { get; set; }
        public int Cavalry { get; set; }
        public int Halbert { get; set; }
        public int Knights { get; set; }
        public int Cannons { get; set; }
        public int Barbarians { get; set; }
        public int Portrait { get; set; }
        public TerritoryMessage.Enum_Scene BelongScene { get; set; }
        public int OriginalKnightID { get; set; }
        public int OriginalTerritory { get; set; }
        /// <summary>
        /// The prise set by the player.
        /// </summary>
        public int Pay { get; set; }
        public double Speed { get; set; }

        /// <summary>
        /// Reads the count property that matches the given unit type. The eight cases cover
        /// Swordsmen through Barbarians, the same properties that SetMilitaryNumber writes.
        /// </summary>
        public int GetMilitaryNumber(Enum_MilitaryType militrayType)
        {
            switch (militrayType)
            {
                case Enum_MilitaryType.Swordsmen:
                    return Swordsmen;
                case Enum_MilitaryType.Archers:
                    return Archers;
                case Enum_MilitaryType.Crossbow:
                    return Crossbow;
                case Enum_MilitaryType.Cavalry:
                    return Cavalry;
                case Enum_MilitaryType.Halbert:
                    return Halbert;
                case Enum_MilitaryType.Knights:
                    return Knights;
                case Enum_MilitaryType.Cannons:
                    return Cannons;
                case Enum_MilitaryType.Barbarians:
                    return Barbarians;
            }
            // Any enum value outside the eight cases falls through to here, so an unlisted type
            // reads as zero troops instead of raising an error.
            return 0;
        }

        /// <summary>
        /// Writes the count for the given unit type with no range check, so a negative value is
        /// stored as given. An enum value outside the eight cases leaves every property unchanged.
        /// </summary>
        public void SetMilitaryNumber(Enum_MilitaryType militrayType, int militaryNumber)
        {
            switch (militrayType)
            {
                case Enum_MilitaryType.Swordsmen:
                    Swordsmen = militaryNumber;
                    break;
                case Enum_MilitaryType.Archers:
                    Archers = militaryNumber;
                    break;
                case Enum_MilitaryType.Crossbow:
                    Crossbow = militaryNumber;
                    break;
                case Enum_MilitaryType.Cavalry:
                    Cavalry = militaryNumber;
                    break;
                case Enum_MilitaryType.Halbert:
                    Halbert = militaryNumber;
                    break;
                case Enum_MilitaryType.Knights:
                    Knights = militaryNumber;
                    break;
                case Enum_MilitaryType.Cannons:
                    Cannons = militaryNumber;
                    break;
                case Enum_MilitaryType.Barbarians:
                    Barbarians = militaryNumber;
                    break;
            }
        }
        #endregion
        /// <summary>
        /// Assigns all 27 properties of src onto dest one by one, so any code holding a reference
        /// to dest sees the new values. A null dest or src throws NullReferenceException at the
        /// first assignment. A property added to the class is not copied until a matching line is
        /// added here.
        /// </summary>
        public static void Copy(Data_Knight dest, Data_Knight src)
        {
            dest.Territory = src.Territory;
            dest.ID = src.ID;
            dest.Master = src.Master;
            // Name is a string reference, and strings are immutable, so sharing it between dest
            // and src has no side effects.
            dest.Name = src.Name;
            dest.Level = src.Level;
            dest.Experience = src.Experience;
            dest.Upkeep = src.Upkeep;
            dest.Loyalty = src.Loyalty;
            dest.Status = src.Status;
            dest.CommandPoint = src.CommandPoint;
            dest.Medal = src.Medal;
            dest.QuarteredPosition = src.QuarteredPosition;
            dest.QuarteredScene = src.QuarteredScene;
            dest.Swordsmen = src.Swordsmen;
            dest.Archers = src.Archers;
            dest.Crossbow = src.Crossbow;
            dest.Cavalry = src.Cavalry;
            dest.Halbert = src.Halbert;
            dest.Knights = src.Knights;
            dest.Cannons = src.Cannons;
            dest.Barbarians = src.Barbarians;
            dest.Portrait = src.Portrait;
            dest.BelongScene = src.BelongScene;
            dest.OriginalKnightID = src.OriginalKnightID;
            dest.OriginalTerritory = src.OriginalTerritory;
            dest.Pay = src.Pay;
            dest.Speed = src.Speed;
        }

        /// <summary>
        /// Adds the eight troop counts. For example, 10 Swordsmen, 5 Archers and 3 Cavalry with
        /// every other count at zero give 18. The sum is plain int arithmetic, so in the default
        /// unchecked context very large counts wrap around instead of throwing.
        /// </summary>
        public int getAllArmyNumber()
        {
            return Swordsmen + Archers + Crossbow + Cavalry + Halbert + Knights + Cannons + Barbarians;
        }
    }
