/*
 * Describes one knight level row: its experience and CP figures, plus cost and hour ranges given
 * as minimum and maximum pairs.
 */
using org.vxwo.csharp.json;
using System.Xml.Serialization;

    public class Data_KnightLevelUp
    {
        public int Level { get; set; }
        public int EXP { get; set; }
        public int CP { get; set; }
        public int MinCost { get; set; }
        public int MaxCost { get; set; }
        public int MinHour { get; set; }
        public int MaxHour { get; set; }
    }
