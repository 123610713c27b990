/*
 * Gives, for each temple level, the morale bonus, its duration in seconds and its gold cost.
 */
using org.vxwo.csharp.json;
using System.Xml.Serialization;

    public class Table_MoraleBonus
    {
        public int TempleLevel { get; set; }
        public double MoraleBonus { get; set; }
        public double BonusDurationSeconds { get; set; }
        public int GoldCost { get; set; }
    }
