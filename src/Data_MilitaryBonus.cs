/*
 * Holds three bonus values for one unit type in a fixed three-slot array. Bonus1 to Bonus3 are
 * named views onto slots 0 to 2.
 */
using org.vxwo.csharp.json;
using System.Xml.Serialization;

    /// <summary>
    /// MilitaryBonus data from config file.
    /// </summary>
    public class Data_MilitaryBonus
    {
        public int[] MilitaryBonus = new int[3];

        #region Properties
        public Enum_MilitaryType ID { get; set; }
        /// <summary>
        /// Each Bonus property is marked JsonIgnore, so the JSON library skips it and the values
        /// live only in the array. Assigning a shorter array makes the higher Bonus properties
        /// throw IndexOutOfRangeException.
        /// </summary>
        [JsonIgnore]
        public int Bonus1
        {
            get { return MilitaryBonus[0]; }
            set { MilitaryBonus[0] = value; }
        }
        [JsonIgnore]
        public int Bonus2
        {
            get { return MilitaryBonus[1]; }
            set { MilitaryBonus[1] = value; }
        }
        [JsonIgnore]
        public int Bonus3
        {
            get { return MilitaryBonus[2]; }
            set { MilitaryBonus[2] = value; }
        }
        public override string ToString()
        {

            string result = string.Format("ID={0} , {1} , {2} , {3}", ID, MilitaryBonus[0], MilitaryBonus[1], MilitaryBonus[2]);
            return result;
        }
        #endregion
    }
