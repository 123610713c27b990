/*
 * Describes one building placed on a map: its owner, type, scene and position, its orientation in
 * radians, its level, status and noble count, and its integer coordinates.
 */
using System;
using org.vxwo.csharp.json;
using System.Xml.Serialization;

    public class Data_MapBuilding
    {
        public int TerritoryModel { get; set; }
        public int ID { get; set; }
        public int Owner { get; set; }
        public int Type { get; set; }
        public int Scene { get; set; }
        public int Position { get; set; }

        /// <summary>
        /// Building orientation in radian.
        /// </summary>
        public float Orientation { get; set; }
        public int Level { get; set; }
        public int Status { get; set; }

        /// <summary>
        /// Noble Count for the building.
        /// </summary>
        public int Noble { get; set; }

        /// <summary>
        /// CoordX and CoordY are stored separately from Position, and nothing here derives one from
        /// the other.
        /// </summary>
        public int CoordX { get; set; }
        public int CoordY { get; set; }
    }
