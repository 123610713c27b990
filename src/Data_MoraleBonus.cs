/*
 * Holds one player's morale and morale bonus in a territory, the bonus's remaining time, and the
 * gold figure for getting the bonus.
 */
using org.vxwo.csharp.json;
using System.Xml.Serialization;

    public class Data_MoraleBonus
    {
        public int Territory { get; set; }
        public int PlayerID { get; set; }
        public int GoldForGetBonus { get; set; }
        public double Morale { get; set; }
        public double MoraleBonus { get; set; }
        public double MoraleBonusRemainingTime { get; set; }
    }
