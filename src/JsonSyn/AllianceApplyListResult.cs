using System;
using System.Collections.Generic;
using org.vxwo.csharp.json;

namespace JsonSyn
{
    /// <summary>
    /// Reply of the "AllianceApplyList" request: the players asking to join.
    /// </summary>
    public class AllianceApplyListResult
    {
        [JsonName("AL")]
        public List<ApplyMember> AllianceApplyList { get; set; }

        /// <summary>
        /// One applicant, with the member who sponsored the application.
        /// </summary>
        public class ApplyMember
        {
            [JsonName("ID")]
            public int PlayerID { get; set; }

            [JsonName("N")]
            public string PlayerName { get; set; }

            [JsonName("AT")]
            public DateTime ApplyTime { get; set; }

            [JsonName("SN")]
            public string SponserName { get; set; }
        }
    }
}
