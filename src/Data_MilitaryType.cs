/*
 * Holds the configuration of one unit type. This covers the building type and level that produce
 * it, its one-off resource and population costs, and its production time. It also covers its
 * per-unit upkeep costs, its move speed and its combat figures.
 */
using org.vxwo.csharp.json;
using System.Xml.Serialization;

    /// <summary>
    /// Military type data from config file.
    /// </summary>
    public class Data_MilitaryType
    {
        #region Properties
        public int NumericalModel { get; set; }
        public Enum_MilitaryType ID { get; set; }
        public string Name { get; set; }
        public string PropertyName { get; set; }
        public BuildingType ProductBuildingType { get; set; }
        public int ProductBuildingLevel { get; set; }
        public int GoldCost { get; set; }
        public int FoodCost { get; set; }
        public int WoodCost { get; set; }
        public int OreCost { get; set; }
        public int PreciousStoneCost { get; set; }
        public int PopulationCost { get; set; }
        public int ProductTime { get; set; }
        /// <summary>
        /// The upkeep costs are float while the one-off costs are int, so upkeep for a single unit
        /// can be a fraction of a resource.
        /// </summary>
        public float KeepUp_FoodCost { get; set; }
        public float KeepUp_WoodCost { get; set; }
        public float KeepUp_OreCost { get; set; }
        public float KeepUp_PreciousStoneCost { get; set; }
        public float KeepUp_GoldCost { get; set; }
        /// <summary>
        /// Unit move speed on the map, in pixel/second.
        /// </summary>
        public float MoveSpeed { get; set; }
        public int HP { get; set; }
        public int CPCost { get; set; }
        public int Attack { get; set; }
        public int Defence { get; set; }
        #endregion
    }
