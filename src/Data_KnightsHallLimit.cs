using org.vxwo.csharp.json;
using System.Xml.Serialization;

    /// <summary>
    /// The knights hall upperlimit.
    /// </summary>
    public class Data_KnightsHallLimit
    {
        /// <summary>
        /// Each row is keyed by numerical model and hall level together.
        /// </summary>
        public int NumericalModel { get; set; }
        public int Level { get; set; }

        /// <summary>
        /// The empty beds.
        /// </summary>
        public int EmptyBeds { get; set; }

        /// <summary>
        /// The harvesters allowed.
        /// </summary>
        public int HarvestersAllowed { get; set; }
    }
