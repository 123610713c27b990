/*
 * Defines two records in the Report namespace. One is a title with a result, a score, the attacker
 * and defender IDs and the target building. The other is a knight's portrait, level and name. Each
 * property is mapped onto a one-letter JSON key through JsonName.
 */
using org.vxwo.csharp.json;

namespace Report
{
    public class Data_BSTitle
    {
        [JsonName("R")]
        public int Result { get; set; }
        [JsonName("S")]
        public int Score { get; set; }
        [JsonName("A")]
        public int AttackPlayerID { get; set; }
        [JsonName("D")]
        public int DefencePlayerID { get; set; }
        [JsonName("P")]
        public int Position { get; set; }
        [JsonName("I")]
        public int Building { get; set; }
        [JsonName("T")]
        public int BuildingType { get; set; }
        [JsonName("L")]
        public int BuildingLevel { get; set; }
        [JsonName("N")]
        public string BuildingName { get; set; }
    }

    public class Data_BSKnightInfo
    {
        [JsonName("P")]
        public int Portrait { get; set; }

        [JsonName("L")]
        public int Level { get; set; }

        [JsonName("N")]
        public string Name { get; set; }
    }
}
