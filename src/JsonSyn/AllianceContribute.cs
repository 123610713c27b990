using System.Collections.Generic;
using org.vxwo.csharp.json;

namespace JsonSyn
{
    /// <summary>
    /// The alliance's contribution record: one entry per donation.
    /// </summary>
    public class AllianceContribute
    {
        [JsonName("RS")]
        public List<AllianceContributeItem> Records { get; set; }
    }
}
