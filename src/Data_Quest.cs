/*
 * Holds one quest's task records, its name key, its numeric state and its browsed flag.
 */
using System.Collections.Generic;

    public class Data_Quest
    {
        public List<TaskRecord> taskRecordList = new List<TaskRecord>();
        public string nameKey { get; set; }
        public int state { get; set; }
        public bool isBrowsed { get; set; }
    }
