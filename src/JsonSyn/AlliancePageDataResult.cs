using org.vxwo.csharp.json;

namespace JsonSyn
{
    /// <summary>
    /// Reply of the "AllianceMainPage" request: the alliance's page as the player sees it, with
    /// the player's own Title (an AllianceMemberTitle value) and the contribution record.
    /// </summary>
    public class AlliancePageDataResult
    {
        [JsonName("ID")]
        public int ID { get; set; }

        [JsonName("N")]
        public string Name { get; set; }

        [JsonName("MO")]
        public string Moto { get; set; }

        [JsonName("L")]
        public int Level { get; set; }

        [JsonName("LM")]
        public int MaxLevel { get; set; }

        [JsonName("M")]
        public int Members { get; set; }

        [JsonName("MM")]
        public int MemberMax { get; set; }

        [JsonName("NM")]
        public int NextMember { get; set; }

        [JsonName("P")]
        public int Pool { get; set; }

        [JsonName("NG")]
        public int NextGold { get; set; }

        [JsonName("PR")]
        public int PendingRequest { get; set; }

        [JsonName("R")]
        public int Rank { get; set; }

        [JsonName("RC")]
        public int RankCount { get; set; }

        [JsonName("T")]
        public int Title { get; set; }

        [JsonName("VP")]
        public float VictoryPoint { get; set; }

        [JsonName("RE")]
        public AllianceContribute Record { get; set; }
    }
}
