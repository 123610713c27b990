/*
 * Defines two small records: a reward item with an ID, a count and a key, and a mapping from an
 * item ID to a key string.
 */
using org.vxwo.csharp.json;
using System.Xml.Serialization;
    public class RewardItem
    {
        public int ItemID { get; set; }
        public int Count { get; set; }
        public string Key { get; set; }
    }
    public class Data_ItemKeys
    {
        public int ItemID { get; set; }
        public string ItemKey { get; set; }
    }
