/*
 * Describes a bundle made of a knight, its troops, five equipment slots and six resource amounts,
 * each mapped onto a short JSON key.
 */
using org.vxwo.csharp.json;

    public class Data_Resource
    {
        #region Properties
        /// <summary>
        /// Each JsonName gives the short key used in JSON in place of the property name. Renaming a
        /// property does not change its key, but changing a key breaks reading data written with
        /// the old one. Keys must stay distinct within the class, for example K for KnightID and KN
        /// for Knights.
        /// </summary>
        [JsonName("K")]
        public int KnightID { get; set; }
        [JsonName("P")]
        public int Portrait { get; set; }
        [JsonName("E")]
        public int Experience { get; set; }
        [JsonName("N")]
        public string Name { get; set; }
        /// <summary>
        /// UpKeep is a double here while Data_Knight.Upkeep is a float, so moving this value into a
        /// knight needs an explicit narrowing cast.
        /// </summary>
        [JsonName("UK")]
        public double UpKeep { get; set; }
        [JsonName("L")]
        public int Loyalty { get; set; }
        [JsonName("S")]
        public int Swordsmen { get; set; }
        [JsonName("A")]
        public int Archers { get; set; }
        [JsonName("C")]
        public int Crossbow { get; set; }
        [JsonName("CA")]
        public int Cavalry { get; set; }
        [JsonName("H")]
        public int Halbert { get; set; }
        [JsonName("KN")]
        public int Knights { get; set; }
        [JsonName("CAN")]
        public int Cannons { get; set; }
        [JsonName("B")]
        public int Barbarians { get; set; }
        [JsonName("E1")]
        public int Equipment1 { get; set; }
        [JsonName("E2")]
        public int Equipment2 { get; set; }
        [JsonName("E3")]
        public int Equipment3 { get; set; }
        [JsonName("E4")]
        public int Equipment4 { get; set; }
        [JsonName("E5")]
        public int Equipment5 { get; set; }
        /// <summary>
        /// Food
        /// </summary>
        [JsonName("F")]
        public int Food { get; set; }
        /// <summary>
        /// Wood
        /// </summary>
        [JsonName("W")]
        public int Wood { get; set; }
        /// <summary>
        /// Ore
        /// </summary>
        [JsonName("O")]
        public int Ore { get; set; }
        /// <summary>
        /// Precious stone
        /// </summary>
        [JsonName("PS")]
        public int PreciousStone { get; set; }
        /// <summary>
        /// Gold
        /// </summary>
        [JsonName("G")]
        public int Gold { get; set; }
        /// <summary>
        /// Population
        /// </summary>
        [JsonName("PO")]
        public int Population { get; set; }
        #endregion
    }
