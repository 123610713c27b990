using System.Collections.Generic;
using org.vxwo.csharp.json;

namespace JsonSyn
{
    /// <summary>
    /// Reply of the "AllianceList" request: the alliances of the territory.
    /// </summary>
    public class AllianceListResult
    {
        [JsonName("AS")]
        public List<AllianceData> Alliances { get; set; }

        /// <summary>
        /// One alliance; IsApply tells whether the player has already asked to join it.
        /// </summary>
        public class AllianceData
        {
            [JsonName("ID")]
            public int AllianceID { get; set; }

            [JsonName("N")]
            public string Name { get; set; }

            [JsonName("LN")]
            public string LordName { get; set; }

            [JsonName("M")]
            public int Member { get; set; }

            [JsonName("MM")]
            public int MemberMax { get; set; }

            [JsonName("VP")]
            public float VPTotal { get; set; }

            [JsonName("IA")]
            public bool IsApply { get; set; }
        }
    }
}
