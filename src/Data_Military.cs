/*
 * Holds one building's troop pool: its bed capacity and usage, the total count of each of eight
 * unit types, and how many of each are assigned. Paired Get and Set methods map an
 * Enum_MilitaryType onto the matching total or _Assigned property. GetFreeMilitaryNumber combines
 * the two as total minus assigned. Every property has a plain setter, so keeping the assigned
 * count at or below the total is up to the code that writes them.
 */
using org.vxwo.csharp.json;

    public class Data_Military
    {
        #region Properties
        /// <summary>
        /// Lists seven unit types, Swordsmen through Cannons. Barbarians is not in the list, so a
        /// loop over this array never visits the Barbarians counts, even though every accessor
        /// below handles that type. The array is readonly only as a reference, so its elements can
        /// still be reassigned.
        /// </summary>
        public static readonly Enum_MilitaryType[] KnigthMilitary = new Enum_MilitaryType[]{
            Enum_MilitaryType.Swordsmen,
Enum_MilitaryType.Archers,
Enum_MilitaryType.Crossbow,
Enum_MilitaryType.Cavalry,
Enum_MilitaryType.Halbert,
Enum_MilitaryType.Knights,
Enum_MilitaryType.Cannons
        };

        public int Territory { get; set; }
        public int Owner { get; set; }
        public int BuildingID { get; set; }
        /// <summary>
        /// BedNumber and UsedBedNumber are the overall figures. They are followed by per-type pairs
        /// for Swordsmen, Archers and Cavalry only. Nothing in this class checks that the used
        /// figure stays within the bed count or that the per-type figures add up to the overall
        /// one.
        /// </summary>
        public int BedNumber { get; set; }
        public int UsedBedNumber { get; set; }
        public int SwordsmenBedNumber { get; set; }
        public int SwordsmenUsedBedNumber { get; set; }
        public int ArchersBedNumber { get; set; }
        public int ArchersUsedBedNumber { get; set; }
        public int CavalryBedNumber { get; set; }
        public int CavalryUsedBedNumber { get; set; }
        public int Swordsmen { get; set; }
        public int Archers { get; set; }
        public int Crossbow { get; set; }
        public int Cavalry { get; set; }
        public int Halbert { get; set; }
        public int Knights { get; set; }
        public int Cannons { get; set; }
        public int Barbarians { get; set; }
        /// <summary>
        /// The _Assigned properties hold the part of each total that counts as assigned.
        /// GetFreeMilitaryNumber subtracts each one from the matching total.
        /// </summary>
        public int Swordsmen_Assigned { get; set; }
        public int Archers_Assigned { get; set; }
        public int Crossbow_Assigned { get; set; }
        public int Cavalry_Assigned { get; set; }
        public int Halbert_Assigned { get; set; }
        public int Knights_Assigned { get; set; }
        public int Cannons_Assigned { get; set; }
        public int Barbarians_Assigned { get; set; }


        /// <summary>
        /// Reads the total count for a unit type, including any assigned part. An enum value
        /// outside the eight cases returns zero.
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
            return 0;
        }

        /// <summary>
        /// Returns the unassigned part of a unit type's total. For example, Archers 20 with
        /// Archers_Assigned 8 gives 12. Nothing clamps the result, so it is negative when the
        /// assigned count exceeds the total. An unlisted type gives zero.
        /// </summary>
        public int GetFreeMilitaryNumber(Enum_MilitaryType militrayType)
        {
            switch (militrayType)
            {
                case Enum_MilitaryType.Swordsmen:
                    return Swordsmen - Swordsmen_Assigned;
                case Enum_MilitaryType.Archers:
                    return Archers - Archers_Assigned;
                case Enum_MilitaryType.Crossbow:
                    return Crossbow - Crossbow_Assigned;
                case Enum_MilitaryType.Cavalry:
                    return Cavalry - Cavalry_Assigned;
                case Enum_MilitaryType.Halbert:
                    return Halbert - Halbert_Assigned;
                case Enum_MilitaryType.Knights:
                    return Knights - Knights_Assigned;
                case Enum_MilitaryType.Cannons:
                    return Cannons - Cannons_Assigned;
                case Enum_MilitaryType.Barbarians:
                    return Barbarians - Barbarians_Assigned;
            }
            return 0;
        }

        /// <summary>
        /// Overwrites the total for a unit type without touching its assigned count, so lowering a
        /// total below its assigned figure makes the free count negative. An unlisted type changes
        /// nothing.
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

        /// <summary>
        /// Reads the assigned count for a unit type, with the same eight cases and zero fallback as
        /// GetMilitaryNumber.
        /// </summary>
        public int GetAssignedMilitaryNumber(Enum_MilitaryType militrayType)
        {
            switch (militrayType)
            {
                case Enum_MilitaryType.Swordsmen:
                    return Swordsmen_Assigned;
                case Enum_MilitaryType.Archers:
                    return Archers_Assigned;
                case Enum_MilitaryType.Crossbow:
                    return Crossbow_Assigned;
                case Enum_MilitaryType.Cavalry:
                    return Cavalry_Assigned;
                case Enum_MilitaryType.Halbert:
                    return Halbert_Assigned;
                case Enum_MilitaryType.Knights:
                    return Knights_Assigned;
                case Enum_MilitaryType.Cannons:
                    return Cannons_Assigned;
                case Enum_MilitaryType.Barbarians:
                    return Barbarians_Assigned;
            }
            return 0;
        }

        /// <summary>
        /// Stores the assigned count as given, with no check against the total. An enum value
        /// outside the eight cases leaves every property unchanged.
        /// </summary>
        public void SetAssignedMilitaryNumber(Enum_MilitaryType militrayType, int militaryNumber)
        {
            switch (militrayType)
            {
                case Enum_MilitaryType.Swordsmen:
                    Swordsmen_Assigned = militaryNumber;
                    break;
                case Enum_MilitaryType.Archers:
                    Archers_Assigned = militaryNumber;
                    break;
                case Enum_MilitaryType.Crossbow:
                    Crossbow_Assigned = militaryNumber;
                    break;
                case Enum_MilitaryType.Cavalry:
                    Cavalry_Assigned = militaryNumber;
                    break;
                case Enum_MilitaryType.Halbert:
                    Halbert_Assigned = militaryNumber;
                    break;
                case Enum_MilitaryType.Knights:
                    Knights_Assigned = militaryNumber;
                    break;
                case Enum_MilitaryType.Cannons:
                    Cannons_Assigned = militaryNumber;
                    break;
                case Enum_MilitaryType.Barbarians:
                    Barbarians_Assigned = militaryNumber;
                    break;
            }
        }
        /// <summary>
        /// Builds a one-line summary of the eight totals only, with Halbert listed second. Bed
        /// numbers, ownership and assigned counts are left out of the text.
        /// </summary>
        public override string ToString()
        {
            string result = "Data_Military=" + ",Swordsmen=" + Swordsmen + ",Halbert=" + Halbert + ",Archers=" + Archers + ",Crossbow=" + Crossbow + ",Cavalry=" + Cavalry + ",Knights=" + Knights + ",Cannons=" + Cannons + ",Barbarians=" + Barbarians;
            return result;
        }
        #endregion
    }
