using System;
using System.Collections.Generic;
using org.vxwo.csharp.json;

namespace JsonSyn
{
    /// <summary>
    /// Reply of the "AllianceMemberList" request.
    /// </summary>
    public class AllianceMemberListResult
    {
        [JsonName("MS")]
        public List<AllianceMember> Members { get; set; }

        /// <summary>
        /// One member; Title is an AllianceMemberTitle value (0 squire, 1 knight, 2 lord).
        /// </summary>
        public class AllianceMember
        {
            [JsonName("ID")]
            public int PlayerID { get; set; }

            [JsonName("N")]
            public string Name { get; set; }

            [JsonName("T")]
            public int Title { get; set; }

            [JsonName("VP")]
            public float VictoryPointTotal { get; set; }

            [JsonName("D")]
            public int Donation { get; set; }

            [JsonName("JT")]
            public DateTime JoinTime { get; set; }
        }
    }
}
