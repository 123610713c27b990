using org.vxwo.csharp.json;
using System.Xml.Serialization;

    /// <summary>
    /// Config row giving a territory model its starting scene, its starting quartered position and
    /// a candidate count.
    /// </summary>
    public class Data_KnightInitial
    {
        /// <summary>
        /// The territory model.
        /// </summary>
        public int TerritoryModel { get; set; }

        public int InitialScene { get; set; }

        /// <summary>
        /// Default knight quartered position.
        /// </summary>
        public int InitialPosition { get; set; }
        public int CandidateNumber { get; set; }
    }
