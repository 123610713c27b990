/*
 * Carries one message between a sending and a receiving territory and player, with its type, its
 * text content and a begin and end time.
 */
using System;
using org.vxwo.csharp.json;

    public class Data_Message
    {
        public int OutTerritory { get; set; }
        public int OutPlayer { get; set; }
        public int InTerritory { get; set; }
        public int InPlayer { get; set; }
        public DateTime BeginTime { get; set; }
        public DateTime EndTime { get; set; }
        public Enum_Message Type { get; set; }
        public string Content { get; set; }
    }
