using org.vxwo.csharp.json;

namespace JsonSyn
{
    /// <summary>
    /// One donation of gold to the alliance pool.
    /// </summary>
    public class AllianceContributeItem
    {
        [JsonName("ID")]
        public int PlayerId { get; set; }

        [JsonName("G")]
        public int Gold { get; set; }
    }
}
