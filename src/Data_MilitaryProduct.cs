/*
 * Records one batch of units being produced in a building: its unit type, its counts, its start
 * time and its duration.
 */
using System;
using org.vxwo.csharp.json;

    public class Data_MilitaryProduct
    {
        #region Properties
        public int Territory { get; set; }
        public int Building { get; set; }
        public Enum_MilitaryType MilitaryType { get; set; }
        public int Number { get; set; }
        public int ProductingNumber { get; set; }

        public System.DateTime BeginTime { get; set; }

        /// <summary>
        /// Recomputed on every read through TerritoryTime.GetClientTime from this record's
        /// Territory and BeginTime. It is marked JsonIgnore, so the JSON library skips it.
        /// </summary>
        [JsonIgnore]
        public float floatBeginTime { get { return TerritoryTime.GetClientTime(Territory, BeginTime); } }

        public float Duration { get; set; }
        [JsonIgnore]
        public bool IsCompleteRequestSended { get; set; }
        #endregion

        public override string ToString()
        {
            return "Data_MilitaryProduct: Building=" + Building + " MilitaryType=" + MilitaryType + " Number=" + Number + " ProductingNumber=" + ProductingNumber + " BeginTime=" + BeginTime + " Duration=" + Duration;
        }
    }
