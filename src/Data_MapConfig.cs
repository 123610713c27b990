/*
 * Gives the map width and height for one territory model.
 */
using org.vxwo.csharp.json;
using System.Xml.Serialization;

    /// <summary>
    /// Map config data.
    /// </summary>
    public class Data_MapConfig
    {
        public int TerritoryModel { get; set; }
        public int Width { get; set; }
        public int Height { get; set; }
    }
